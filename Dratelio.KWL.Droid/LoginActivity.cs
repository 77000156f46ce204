/*
 * Login screen that gathers an email and a token and enables the login button only while both are
 * filled. Login runs activation, authentication and a full remote data load in the background,
 * then switches the application to production mode. A demo link enables demo mode and opens
 * MainActivity instead, and a help link opens ContactActivity. Tapping the icon at the right end
 * of either field opens an info fragment, and push-notification tags record whether the user is
 * unauthorized, authorized or in demo mode.
 */
using System;
using Android.App;
using Android.Content;
using Android.Support.V7.App;
using System.Threading.Tasks;
using Dratelio.KWL.Core;
using TinyIoC;
using Android.Support.V4.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using static Android.Widget.TextView;
using static Android.Views.View;
using Com.OneSignal;

namespace Dratelio.KWL.Droid
{
    /// <summary>
    /// NoHistory drops this activity from the back stack once another screen covers it, so Back
    /// from the next screen does not return here.
    /// </summary>
    [Activity(Label = "LoginActivity", Icon = "@mipmap/icon", NoHistory = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class LoginActivity : AppCompatActivity
    {
        private const string V = "email\":\"demo-owner@sample.example\", \"token\":\"TOKEN_PLACEHOLDER\" }";
        private Android.Support.V7.App.AlertDialog _progress;
        private ProgressBar _progressBar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Marks the device as unauthorized on each creation; login and demo mode later replace
            // this tag.
            OneSignal.Current.SendTag("state", "unauthorized");

            SetContentView(Resource.Layout.LoginPage);

            AppCompatDelegate.CompatVectorFromResourcesEnabled = true;

            var demoLabel = FindViewById<TextView>(Resource.Id.textView1);
            var helpLabel = FindViewById<TextView>(Resource.Id.helpLabel);
            var email = FindViewById<EditText>(Resource.Id.identification);
            var token = FindViewById<EditText>(Resource.Id.code);
            var loginButton = FindViewById<Button>(Resource.Id.openKWLButton);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar1);

            // Index 2 is the right-hand drawable, so the layout must give both fields one. Mutate
            // lets the tint apply to this field's copy rather than to every user of the drawable.
            email.GetCompoundDrawables()[2].Mutate()
                .SetColorFilter(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.whiteTwo)), PorterDuff.Mode.SrcIn);

            token.GetCompoundDrawables()[2].Mutate()
                .SetColorFilter(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.whiteTwo)), PorterDuff.Mode.SrcIn);

            // This local function works on the captured views and runs once for the starting
            // state, then again on every text change of either field.
            void updateLoginButton()
            {
                loginButton.Enabled = !string.IsNullOrEmpty(email.Text) && !string.IsNullOrEmpty(token.Text);
            }

            updateLoginButton();

            email.TextChanged += (sender, e) => updateLoginButton();
            token.TextChanged += (sender, e) => updateLoginButton();

            email.Touch += (sender, e) =>
            {
                e.Handled = false;
                if (e.Event.Action == MotionEventActions.Up)
                {
                    // A lift counts as an icon tap when its screen x is at least the field's right
                    // edge minus the icon width, e.g. 940 or more for Right 1000 and a 60 px icon.
                    if (e.Event.RawX >= (email.Right - email.GetCompoundDrawables()[2].Bounds.Width()))
                    {
                        InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                        imm.HideSoftInputFromWindow(email.WindowToken, 0);
                        // Marking the touch handled stops the field's own touch handling, so the
                        // tap does not focus it.
                        e.Handled = true;
                        if (CurrentFocus != null)
                        {
                            CurrentFocus.ClearFocus();
                        }
                        showInfoFrag(GetString(Resource.String.email_needed), GetString(Resource.String.email_needed_description));
                    }
                }
            };

            token.Touch += (sender, e) =>
            {
                e.Handled = false;
                if (e.Event.Action == MotionEventActions.Up)
                {
                    if (e.Event.RawX >= (token.Right - token.GetCompoundDrawables()[2].Bounds.Width()))
                    {
                        InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                        imm.HideSoftInputFromWindow(email.WindowToken, 0);
                        e.Handled = true;
                        if (CurrentFocus != null)
                        {
                            CurrentFocus.ClearFocus();
                        }
                        showInfoFrag(GetString(Resource.String.token_needed), GetString(Resource.String.token_needed_description));
                    }
                }
            };

            loginButton.Click += (sender, eventArgs) =>
            {
                login(email.Text, token.Text);
            };

            demoLabel.Click += (e, arg) =>
            {
                startDemoMode();
            }; ;

            helpLabel.Click += (sender, e) =>
            {
                StartActivity(typeof(ContactActivity));
            };

        }

        /// <summary>
        /// The dialog is square, a quarter of the screen width on each side, e.g. 270 by 270 px on
        /// a 1080 px wide screen. It is shown before its layout and size are set because an
        /// AlertDialog installs its own content when first shown.
        /// </summary>
        public void showSpinner()
        {
            var width = Resources.DisplayMetrics.WidthPixels / 4;
            _progress = new Android.Support.V7.App.AlertDialog.Builder(this).Create();
            _progress.Show();
            _progress.Window.SetGravity(GravityFlags.Center);
            _progress.SetContentView(Resource.Layout.spinner);
            _progress.Window.SetLayout(width, width);

        }

        private void showInfoFrag(string title, string message)
        {
            // Replaces whatever fragment_container holds and adds the change to the back stack, so
            // Back removes the info fragment.
            FragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, Fragments.InfoFragment.NewInstance(title, message)).AddToBackStack("asd").Commit();
        }

        public void hideSpinner()
        {
            if (_progress != null)
            {
                // Dismiss releases the dialog's window; showSpinner creates a new dialog each time.
                _progress.Dismiss();
            }
        }

        private void login(string email, string token)
        {
            // Stops only when both are empty; the button is disabled unless both fields hold text,
            // so a click already supplies both.
            if (string.IsNullOrEmpty(email) && string.IsNullOrEmpty(token))
            {
                return;
            }

            showSpinner();

            // Resolved on the UI thread before the work starts. Everything inside the task runs
            // off the UI thread, so screen changes go through RunOnUiThread.
            IActivationManager manager = TinyIoCContainer.Current.Resolve<IActivationManager>();
            Task.Factory.StartNew(async () =>
            {
                var result = await manager.ActivateAsync(email, token);

                // A failed activation ends the chain before authentication, with the spinner
                // removed and a login error shown.
                if (result.IsFaulted)
                {
                    RunOnUiThread(() =>
                    {
                        hideSpinner();
                        showAlertDialog(GetString(Resource.String.error_login_title), GetString(Resource.String.error_login_message));
                    });
                    return;
                }

                IAuthenticationManager authenticationManager = TinyIoCContainer.Current.Resolve<IAuthenticationManager>();
                var authResult = await authenticationManager.AuthenticateAsync();

                // A failed authentication removes the spinner and shows the same message as a
                // failed activation.
                if (authResult.IsFaulted)
                {
                    RunOnUiThread(() =>
                    {
                        hideSpinner();
                        showAlertDialog(GetString(Resource.String.error_login_title), GetString(Resource.String.error_login_message));
                    });
                    return;
                }

                var remote = TinyIoCContainer.Current.Resolve<IRemoteManager>();
                // All data is loaded before production mode starts, so the following screens
                // have data.
                await remote.LoadAsync(Scope.All);

                // Runs only after activation, authentication and loading have all finished. The
                // push tags switch to authorized and the entered email before the application
                // enters production mode.
                RunOnUiThread(() =>
                {
                    hideSpinner();
                    OneSignal.Current.SendTag("state", "authorized");
                    OneSignal.Current.SendTag("email", email);
                    ((AndroidApplication)Application).RunOnProduction();
                });
            });
        }

        private void startDemoMode()
        {
            // Not cancelable, so the user cannot leave the spinner while demo mode is being set
            // up.
            var progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetCancelable(false);
            progress.Show();

            Task.Factory.StartNew(async () =>
            {
                // Demo mode is set up for the KWLEC270 device type.
                await ((AndroidApplication)Application).EnableDemoMode(DeviceType.KWLEC270);
                OneSignal.Current.SendTag("state", "demomode");
                // After the await this runs on a background thread, so StartActivity, Dismiss and
                // Finish go through RunOnUiThread as in login.
                RunOnUiThread(() =>
                {
                    // Finishing after MainActivity starts closes the login screen, so it does not
                    // stay under the demo screens.
                    this.StartActivity(typeof(MainActivity)); ;
                    progress.Dismiss();
                    this.Finish();
                });
            });
        }

        private void showAlertDialog(string title, string message)
        {
            // Posts to the UI thread itself, so it can be called from any thread; the OK button
            // only closes the dialog.
            RunOnUiThread(() =>
            {
                Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(this);
                dialog.SetTitle(title);
                dialog.SetMessage(message);
                dialog.SetPositiveButton("OK", delegate (object senderAlert, DialogClickEventArgs args) {
                    return;
                });
                Android.App.AlertDialog alertDialog = dialog.Create();
                alertDialog.Show();
            });
        }

        private int count = 1;

    }


}
