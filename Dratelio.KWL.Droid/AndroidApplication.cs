using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Com.OneSignal;
using Com.OneSignal.Abstractions;

using Java.Lang;

using Dratelio.KWL.Core;

using System.Net.Http.Headers;

using System.Threading;
using System.Threading.Tasks;
using Android.Net;

using TinyIoC;

namespace Dratelio.KWL.Droid {
    [Application(Debuggable = false)]
    public class AndroidApplication : Application {

        #region IWarnings implementation

        private IWarnings _warnings;
        private System.Threading.Timer _warningsLoadTimer;
        bool _observingWarnings = false;
        // The read mark of the warning shown last; the next one is shown once it is done.
        Task<bool> _markingAsRead = Task.FromResult ( false );
        // The warning dialog on the screen; a poll shows no other one over it.
        Dialog _warningDialog;

        #endregion

        /** Defines if the application is used with productive data.
         */
        public static bool ProductiveMode { get; private set; }

        public static Activity CurrentActivity { get; set; }

        /// <summary>
        /// Android creates the application object and passes in its Java handle here.
        /// </summary>
        public AndroidApplication ( IntPtr handle, JniHandleOwnership transer ) : base ( handle, transer ) {
        }

        public override void OnCreate () {
            base.OnCreate ();
            // Init OneSignal
            OneSignal.Current.StartInit ( "ONESIGNAL_APP_ID" )
                .HandleNotificationOpened ( HandleNotificationOpened ).EndInit ();

            // set the application to productive mode, since this should be the default option...
            ProductiveMode = true;

            RegisterIoCClasses ();

            // Handle push registration
            ISettings _settings = TinyIoCContainer.Current.Resolve<ISettings> ();
            // Each change of the push id is sent to OneSignal as the "pushId" tag.
            _settings.PushId.ValueChanged += (sender, e) => {
                // register on server for push notifications
                OneSignal.Current.SendTag ( "pushId", e.Data );
            };

            // Self stays null until OnCreate has finished the setup above.
            Self = this;
        }

        static void HandleNotificationOpened ( OSNotificationOpenedResult result ) {
            OSNotificationPayload payload = result.notification.payload;

            var additionalData = payload.additionalData;
            var body = payload.body;
            var actionId = result.action.actionID;

            if (additionalData != null) {
                additionalData.ContainsKey("discount");
            }

        }

        public static AndroidApplication Self { get; private set; }

        /// <summary>
        /// Deactivate resolves from the container, so it must run before the container is disposed.
        /// </summary>
        public static void logout () {
            // logout previous user
            TinyIoCContainer.Current.Resolve<IActivationManager> ().Deactivate ();

            // dispose old container
            TinyIoCContainer.Current.Dispose ();
            // The disposed container is refilled before anything resolves from it again, and demo
            // mode is left.
            RegisterIoCClasses ();
            ProductiveMode = true;
        }

        public static async void AuthenticateApp () {
            // the app has not been authenticated, but it has been activated...try to authenticate it...
            IActivationManager _activationMgr = TinyIoCContainer.Current.Resolve<IActivationManager> ();
            // Authentication only runs for an activated app; otherwise nothing happens.
            if ( _activationMgr.Activated ) {
                IAuthenticationManager authManager = TinyIoCContainer.Current.Resolve<IAuthenticationManager> ();
                await authManager.AuthenticateAsync ();
            }
        }

        public bool isProductive () {
            return ProductiveMode;
        }

        public void RunOnProduction () {
            ProductiveMode = true;

            // start a new instance of activity here
            Intent intent = new Intent ( this, typeof ( MainActivity ) );
            // Starting an activity from the application context needs NewTask.
            intent.AddFlags ( ActivityFlags.NewTask );
            StartActivity ( intent );
        }

        public static void RegisterIoCClasses () {
            CoreLoader.Load ( container => {
                // register device platform stuff
                container.Register<IPlatformConfiguration, MonoTouchPlatformConfiguration> ();

                // register device natwork stuff
                container.Register<Prinemex.PCL.Core.Network.INetworkConnection, MonoTouchNetworkConnection> ();

                // register database connection class...
                container.Register<SQLite.Net.Interop.ISQLitePlatform, SQLite.Net.Platform.XamarinAndroid.SQLitePlatformAndroidN> ();

                // Customize the communication client
                IPlatformConfiguration platform = container.Resolve<IPlatformConfiguration> ();
                Prinemex.PCL.Core.Network.CommunicationClient client = container.Resolve<Prinemex.PCL.Core.Network.CommunicationClient> ();
                // Every request from the shared client carries the device language.
                client.DefaultRequestHeaders.Add ( "DeviceLanguage", platform.Language );
            } );
        }

        private void initDependencies () {
        }

        /** Authorization stuff
         * 
         */
        public static UserRole CurrentUserRole {
            // In demo mode the role is always Administrator, and the activation manager is not consulted.
            get {
                // can't work with the core library because uri is defined in android...
                if ( !ProductiveMode )
                    return UserRole.Administrator;

                IActivationManager _activationMgr = TinyIoCContainer.Current.Resolve<IActivationManager> ();
                return _activationMgr.UserRole;
            }
        }


        public async Task EnableDemoMode ( DeviceType type ) {
            // The flag is cleared before the demo data loads, so role checks already see demo
            // mode.
            ProductiveMode = false;
            await Dratelio.KWL.Droid.CoreHelper.Backend.LoadDemoData ( type );
        }

        async void LoadWarnings ( object sender ) {
            IActivationManager _activationMgr = TinyIoCContainer.Current.Resolve<IActivationManager> ();
            if ( _activationMgr.Activated ) {
                await TinyIoCContainer.Current.Resolve<IRemoteManager> ().LoadAsync ( Scope.Settings );
                await TinyIoCContainer.Current.Resolve<IRemoteManager> ().LoadAsync ( Scope.Warnings );
                // This runs only after both loads have finished, so the unread list reflects the
                // data just fetched.
                PresentMostRecentWarning ();
            }
        }

        internal void StartObservingWarnings () {
            if ( _warnings == null )
                _warnings = TinyIoCContainer.Current.Resolve<IWarnings> ();

            // The flag keeps a second call from starting another timer, and polling only starts in
            // productive mode, so demo mode never polls the server.
            if ( !_observingWarnings ) {
                if ( ProductiveMode ) {
                    _observingWarnings = true;
                    if ( _warningsLoadTimer == null ) {
                        // The first callback is due immediately and then repeats every 20000 ms,
                        // which is 20 seconds.
                        _warningsLoadTimer = new System.Threading.Timer ( LoadWarnings, null, 0, 20000 );
                    }
                }
            }
        }

        internal void StopObservingWarnings () {
            if ( _observingWarnings ) {
                // Clearing the flag and the timer lets a later StartObservingWarnings create a
                // fresh timer.
                _observingWarnings = false;
                if ( _warningsLoadTimer != null ) {
                    _warningsLoadTimer.Dispose ();
                    _warningsLoadTimer = null;
                }
            }
        }

        void PresentMostRecentWarning () {
            // do we have to show a warning message for a new push message?
            var unreadWarnings = _warnings.GetUnreadWarnings ();
            // A null list counts as no warnings; only the first unread one is shown at a time.
            var warning = unreadWarnings?.FirstOrDefault ();
            if ( warning != null ) {
                ShowAlertDialog ( warning.Title, warning.Text, warning );
            }
        }

        async void WarningViewController_Finished ( object sender, EventArgs e ) {
            Dialog dialog = sender as Dialog;
            // Each dialog is subscribed once, so the handler is removed before the next warning is
            // shown. The chain ends when no unread warning remains.
            dialog.DismissEvent -= WarningViewController_Finished;
            _warningDialog = null;

            // try to present next warning, once the one just confirmed is marked as read
            await _markingAsRead;
            PresentMostRecentWarning ();
        }

        Dialog ShowAlertDialog ( string title, string message, Warning _warning ) {
            Dialog d = null;
            CurrentActivity.RunOnUiThread ( () => {
                if ( _warningDialog != null )
                    return;
                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder ( CurrentActivity );
                alert.SetTitle ( title );
                alert.SetMessage ( message );
                // The warning is marked as read only when OK is pressed, which alone closes it.
                alert.SetPositiveButton ( "OK", async ( senderAlert, args ) => {
                    _markingAsRead = TinyIoCContainer.Current.Resolve<IWarnings> ().TryMarkAsReadAsync ( _warning );
                    await _markingAsRead;
                } );
                //run the alert in UI thread to display in the screen
                _warningDialog = d = alert.Create ();
                d.SetCancelable ( false );
                d.DismissEvent += WarningViewController_Finished;
                d.Show ();
            } );
            return d;
        }
    }
}
