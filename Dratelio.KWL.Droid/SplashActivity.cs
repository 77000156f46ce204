/*
 * Launcher screen that chooses between the main screen and login. Each OnResume starts a
 * background task. If the app is activated, the task waits for the AppCenter install id,
 * authenticates, checks activation again and opens MainActivity after one second. Otherwise
 * StartLogin resets the IoC container, registers the classes again, starts loading version keys
 * and opens LoginActivity. NoHistory keeps the splash out of the back stack.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Microsoft.AppCenter;
using System;
using System.Threading.Tasks;
using TinyIoC;

namespace Dratelio.KWL.Droid
{
    [Activity(Theme = "@style/Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Android.Support.V7.App.AppCompatActivity
    {
        static readonly string TAG = "X:" + typeof(SplashActivity).Name;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            //Important for versions < android 5 
            Android.Support.V7.App.AppCompatDelegate.CompatVectorFromResourcesEnabled = true;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The task runs SimulateStartup off the UI thread. Because that method is async void,
            // the task finishes at its first await and does not wait for navigation.
            Task startupWork = new Task(() => { SimulateStartup(); });
            startupWork.Start();
        }

        async void SimulateStartup()
        {
            var _activationManager = TinyIoCContainer.Current.Resolve<Dratelio.KWL.Core.IActivationManager>();

            if (_activationManager.Activated)
            {
                await AppCenter.GetInstallIdAsync();

                AndroidApplication.AuthenticateApp();
                // The manager is resolved again and Activated is read again, so the choice
                // reflects the state after AuthenticateApp; if it is no longer activated, control
                // goes to login.
                _activationManager = TinyIoCContainer.Current.Resolve<Dratelio.KWL.Core.IActivationManager>();

                if (_activationManager.Activated)
                {
                    await Task.Delay(1000); //Simulate a bit of startup work.
                    Intent mainActivity = new Intent(this, typeof(MainActivity));
                    mainActivity.AddFlags(ActivityFlags.NewTask);
                    StartActivity(mainActivity);
                }
                else
                {
                    StartLogin();
                }
            }
            else
            {
                StartLogin();
            }
        }

        async void StartLogin()
        {
            await Task.Delay(1000); //Simulate a bit of startup work.

            await AppCenter.GetInstallIdAsync();

            // The container is disposed and the classes are registered again before any resolve,
            // so the remote manager comes from the fresh registrations.
            TinyIoCContainer.Current.Dispose();
            AndroidApplication.RegisterIoCClasses();
            var _remoteManager = TinyIoCContainer.Current.Resolve<Dratelio.KWL.Core.IRemoteManager>();
            // LoadAsync is not awaited, so LoginActivity starts without waiting for the version
            // keys to load.
            _remoteManager.LoadAsync(Dratelio.KWL.Core.Scope.VersionKeys);

            Intent loginActivity = new Intent(this, typeof(LoginActivity));
            loginActivity.AddFlags(ActivityFlags.NewTask);
            StartActivity(loginActivity);
        }
    }
}
