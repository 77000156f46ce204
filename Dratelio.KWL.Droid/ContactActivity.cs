/*
 * Shows a contact form, checks it and sends it to a remote service. OnCreate binds every field and
 * button from the layout and wires the click handlers. The send button first runs validateForm,
 * which marks blank required fields and checks privacy consent. Only when that passes does
 * SendContactInfo copy the field texts into a ContactInfo and send it through an
 * IContactInfoManager resolved from the TinyIoC container, with a spinner shown during the send
 * and a result dialog afterwards. Back and toolbar navigation lead to LoginActivity.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using TinyIoC;
using System.Text;
using Android.Text.Method;
using Android.Graphics.Drawables;
using Dratelio.KWL.Core;
using Android.Views.InputMethods;

namespace Dratelio.KWL.Droid
{
    /// <summary>
    /// NoHistory keeps this screen off the back stack once the user leaves it, and the screen is
    /// locked to portrait.
    /// </summary>
    [Activity (Label = "ContactActivity", MainLauncher = false, Icon = "@mipmap/icon", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true) ]
    public class ContactActivity : AppCompatActivity
    {
        int count = 1;
        private RadioButton _rb_gender_male;
        private RadioButton _rb_gender_female;
        private EditText _et_surname;
        private EditText _et_firstname;
        private EditText _et_street;
        private EditText _et_streetno;
        private EditText _et_zip;
        private EditText _et_city;

        private EditText _et_email;
        private EditText _et_phone;

        private EditText _et_serial;
        private EditText _et_comment;
        private Button _send_button;
        private TextView _info_button;
        private TextView info_privacy;
        private CheckBox cb_privacy;


        /// <summary>
        /// Binds views and wires handlers. The toolbar becomes the support action bar with the up
        /// arrow enabled, so taps on that arrow reach OnOptionsItemSelected.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout must be inflated before the FindViewById calls below, because those calls
            // search only the inflated view tree.
            SetContentView(Resource.Layout.fragment_contact);

            _rb_gender_male = FindViewById<RadioButton>(Resource.Id.radioButtonMale);
            _rb_gender_female = FindViewById<RadioButton>(Resource.Id.radioButtonFemale);
            _et_surname = FindViewById<EditText>(Resource.Id.contact_editTextSurname);
            _et_firstname = FindViewById<EditText>(Resource.Id.contact_editTextFirstName);
            _et_street = FindViewById<EditText>(Resource.Id.contact_editTextStreet);
            _et_streetno = FindViewById<EditText>(Resource.Id.contact_editTextStreetNr);
            _et_zip = FindViewById<EditText>(Resource.Id.contact_editTextZip);
            _et_city = FindViewById<EditText>(Resource.Id.contact_editTextCity);

            _et_email = FindViewById<EditText>(Resource.Id.contact_editTextEmail);
            _et_phone = FindViewById<EditText>(Resource.Id.contact_editTextPhone);

            _et_serial = FindViewById<EditText>(Resource.Id.contact_editTextSerial);
            _et_comment = FindViewById<EditText>(Resource.Id.contact_editTextComment);
            _send_button = FindViewById<Button>(Resource.Id.buttonSend);
            _info_button = FindViewById<TextView>(Resource.Id.contact_texViewInfo);
            info_privacy = FindViewById<TextView>(Resource.Id.info_privacy);
            cb_privacy = FindViewById<CheckBox>(Resource.Id.cb_privacy);

            // The handlers take no arguments; each tap simply calls the matching form method
            // below.
            _send_button.Click += delegate { onSendFormButtonTouched();  };
            _info_button.Click += delegate { onShowInfoButtonTouched(); };
            info_privacy.Click += delegate { onShowPrivacyButtonTouched(); };

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.contact_heading);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Show();
        }

        protected override void OnResume()
        {
            base.OnResume();

        }

        /// <summary>
        /// The base method is not called, so the default finish-on-back does not happen;
        /// LoginActivity is started instead, and NoHistory drops this screen once it is left.
        /// </summary>
        public override void OnBackPressed()
        {
            StartActivity(typeof(LoginActivity));
        }

        // this method will handle the toolbar's back-button
        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            // Any menu item, including the up arrow, starts LoginActivity; the base result is then
            // returned unchanged.
            StartActivity(typeof(LoginActivity));
            return base.OnOptionsItemSelected(item);
        }

        void onShowInfoButtonTouched()
        {  
            // The info dialog takes both its title and its message from string resources.
            showAlertDialog(GetString(Resource.String.contact_info_title), GetString(Resource.String.contact_info_message));
        }

        /// <summary>
        /// Hands the privacy page address to any app that handles ACTION_VIEW for that URI,
        /// typically a browser.
        /// </summary>
        void onShowPrivacyButtonTouched()
        {
            String url = "https://www.ventilation-app.example/de-DE/Static/Privacy";

            Intent intent = new Intent(Intent.ActionView);
            intent.SetData(Android.Net.Uri.Parse(url));
            StartActivity(intent);
        }



        /// <summary>
        /// Sending happens only after validation passes; validateForm shows its own dialog when it
        /// fails.
        /// </summary>
        void onSendFormButtonTouched()
        {
            if (validateForm())
            {
                SendContactInfo();
            }
        }


        /// <summary>
        /// Validates the form: all fields must be filled
        /// If a field is missing the user is informed about the missing field
        /// </summary>
        /// <returns><c>true</c>, if form was valid, <c>false</c> otherwise.</returns>
        private bool validateForm()
        {
            // Starts true and turns false if any required field is blank or whitespace, or if
            // consent is missing. Every field's border is then updated independently, so a field
            // corrected since the last tap loses its red border even if another field is still
            // empty. For example, a surname of "  " counts as blank: the missing_field dialog
            // appears, the surname gets border_error, and the privacy check is skipped.
            bool isValid = true;
            //exclude comments because it`s optional
            if (string.IsNullOrWhiteSpace(_et_surname.Text) 
                || string.IsNullOrWhiteSpace(_et_firstname.Text)
                || string.IsNullOrWhiteSpace(_et_email.Text)
                || string.IsNullOrWhiteSpace(_et_phone.Text)
                || string.IsNullOrWhiteSpace(_et_serial.Text)
                || string.IsNullOrWhiteSpace(_et_street.Text)
                || string.IsNullOrWhiteSpace(_et_streetno.Text)
                || string.IsNullOrWhiteSpace(_et_city.Text)
                || string.IsNullOrWhiteSpace(_et_zip.Text))
            {

                // A dialog with a title only; the message is null.
                showAlertDialog(GetString(Resource.String.missing_field), null);
                isValid = false;
            }

            // Mark the missing fields with red

            if (string.IsNullOrWhiteSpace(_et_surname.Text))
            {
                // Each required field is set to border_error when blank and back to border
                // otherwise.
                _et_surname.SetBackgroundDrawable(GetDrawable(Resource.Drawable.border_error));

            }
            else
            {
                _et_surname.SetBackgroundDrawable(GetDrawable(Resource.Drawable.border));
            }

            if (string.IsNullOrWhiteSpace(_et_firstname.Text))
            {
                _et_firstname.SetBackgroundDrawable(GetDrawable(Resource.Drawable.border_error));
            }
            else
            {
                _et_firstname.SetBackgroundDrawable(GetDrawable(Resource.Drawable.border));
            }

            if (string.IsNullOrWhiteSpace(_et_email.Text))
            {
                _et_email.SetBackgroundDrawable(GetDrawable (Resource.Drawable.border_error));
            }
            else
            {
                _et_email.SetBackgroundDrawable(GetDrawable(Resource.Drawable.border));
            }

            if (string.IsNullOrWhiteSpace(_et_phone.Text))
            {
                _et_phone.SetBackgroundDrawable(GetDrawable(Resource.Drawable.border_error));
            }
            else
            {
                _et_phone.SetBackgroundDrawable(GetDrawable(Resource.Drawable.border));
            }

            if (string.IsNullOrWhiteSpace(_et_serial.Text))
            {
                _et_serial.SetBackgroundDrawable(GetDrawable(Resource.Drawable.border_error));
            }
            else
            {
                _et_serial.SetBackgroundDrawable(GetDrawable(Resource.Drawable.border));

            }

            if (string.IsNullOrWhiteSpace(_et_street.Text))
            {
                _et_street.SetBackgroundDrawable(GetDrawable (Resource.Drawable.border_error));
            }
            else
            {
                _et_street.SetBackgroundDrawable(GetDrawable(Resource.Drawable.border));
            }
            if (string.IsNullOrWhiteSpace(_et_streetno.Text))
            {
                _et_streetno.SetBackgroundDrawable(GetDrawable(Resource.Drawable.border_error));
            }
            else
            {
                _et_streetno.SetBackgroundDrawable(GetDrawable(Resource.Drawable.border));
            }
            if (string.IsNullOrWhiteSpace(_et_city.Text))
            {
                _et_city.SetBackgroundDrawable(GetDrawable(Resource.Drawable.border_error));
            }
            else
            {
                _et_city.SetBackgroundDrawable(GetDrawable(Resource.Drawable.border));
            }
            if (string.IsNullOrWhiteSpace(_et_zip.Text))
            {
                _et_zip.SetBackgroundDrawable(GetDrawable(Resource.Drawable.border_error));
            }
            else
            {
                _et_zip.SetBackgroundDrawable(GetDrawable(Resource.Drawable.border));
            }

            // Consent is checked only when every field is filled, so a single tap shows at most
            // one dialog.
            if(isValid && !cb_privacy.Checked)
            { showAlertDialog(null, GetString(Resource.String.contact_checkbox_privacy));
                isValid = false;
            }
            return isValid;
        }


        /// <summary>
        /// Returns true only if the entire string matches Android's email pattern, because Matches
        /// requires a full match rather than a match of some part.
        /// </summary>
        private bool validateEmail(String email)
        {
          return  Android.Util.Patterns.EmailAddress.Matcher(email).Matches();

        }

        /// <summary>
        /// Shows alert dialog to inform the user
        /// </summary>
        private void showAlertDialog(string title, string message)
        {
            // Posts the dialog to the UI thread, so it can also be called from code running
            // elsewhere. A null title or message leaves that part of the dialog empty.
            RunOnUiThread(() =>
            {

                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                alert.SetTitle(title);
                alert.SetMessage(message);

                // The handler is empty, so OK only closes the dialog.
                alert.SetPositiveButton("OK", (senderAlert, args) =>
                {

                });

                Dialog dialog = alert.Create();
                dialog.Show();

            });


        }

        /// <summary>
        /// Sends the contact information
        /// </summary>
        async void SendContactInfo()
        {
            // Disabling the button stops a second submission while a send is running; the button
            // is enabled again after either a success or a failure result.
            _send_button.Enabled = false;

            Android.App.ProgressDialog progress = new Android.App.ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
            progress.SetMessage("Sending ... Please wait...");
            // The spinner cannot be dismissed by the user; it is dismissed once the send returns.
            progress.SetCancelable(false);
            progress.Show();
            // The platform's language is sent as Lang along with the form data.
            var _platform = TinyIoCContainer.Current.Resolve<Dratelio.KWL.Core.IPlatformConfiguration>();
            // Comment may be empty here, because validation does not check it.
            ContactInfo _ci =new ContactInfo()
            {
                Surname= _et_surname.Text,
                Name = _et_firstname.Text,
                Street = _et_street.Text,
                Streetnr = _et_streetno.Text,
                Postcode = _et_zip.Text,
                City = _et_city.Text,
                Phone = _et_phone.Text,
                Email = _et_email.Text,
                SerialNumber = _et_serial.Text,
                Comment = _et_comment.Text,
                Lang = _platform.Language
            };

            var _contactInfoManager = TinyIoCContainer.Current.Resolve<IContactInfoManager>();
            // The await resumes on the captured UI context, so Dismiss, the dialogs and the button
            // re-enable all run on the UI thread.
            var result = await _contactInfoManager.SendContactInfoAsync(_ci);
            // The spinner is dismissed before the result dialog appears, so the two never overlap.
            progress.Dismiss();
            // A true result selects the success strings; false selects the error strings.
            if (result)
            {
                showAlertDialog(this.GetString(Resource.String.contact_send_success_title), this.GetString(Resource.String.contact_send_success_message));
            }
            else

            {
                showAlertDialog(this.GetString(Resource.String.contact_send_error_title), this.GetString(Resource.String.contact_send_error_message));
            }
            _send_button.Enabled = true;
        }
    }
}
