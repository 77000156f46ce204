/*
 * Settings screen that shows the app version, device serial and device name. It wires rows that
 * open a phone dialer, a mail app, web pages, a WhatsApp chat, a Facebook page and the operating
 * manual, plus a logout button. OnCreateView inflates the layout and attaches every click handler.
 * OnResume then shows the titled toolbar, resolves the ISettings service from the TinyIoC
 * container and fills the texts. This class's fillValues is declared without override, so the base
 * OnResume calls the empty base hook. Only this class's OnResume fills the texts, after _values is
 * set.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.OneSignal.Abstractions;
using Dratelio.KWL.Core;
using Dratelio.KWL.Droid.Components;
using static Dratelio.KWL.Droid.Extensions.IListLabelViewExtension;
using Xamarin.Essentials;
using static Android.Widget.AdapterView;
using static Android.Widget.Toast;
using TinyIoC;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Data;
using Dratelio.KWL.Droid.Extensions;
using Prinemex.PCL.Core.Utils;

namespace Dratelio.KWL.Droid.Fragments
{
    public class EinstellungenFragment : BaseFragment
    {
        /// <summary>
        /// Settings service, resolved again on each resume; the manual row reads it when clicked.
        /// </summary>
        ISettings _values;
        RelativeLayout _rl_serviceHotline;
        RelativeLayout _rl_mail;
        RelativeLayout _rl_website;
        RelativeLayout _rl_facebook;
        RelativeLayout _rl_whatsapp;
        RelativeLayout _rl_privacy;
        Button _bt_logout;
        ListIconView _liv_bedienungsanleitung;

        View _view;

        TextView tv_app_version;

        /// <summary>
        /// Copies of the settings values, taken by fillValues.
        /// </summary>
        string _serial;
        string _serviceHotline;
        string _externalManualURL;
        string _deviceDesignation;

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public static EinstellungenFragment NewInstance()
        {
            var fragment = new EinstellungenFragment { Arguments = new Bundle() };
            return fragment;
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated with no parent view; the fragment manager attaches it to the container
            // later.
            _view = inflater.Inflate(Resource.Layout.fragment_einstellungen, null);

            // Runs before the other lookups; it needs only _view and touches only the manual row.
            initView();
            _rl_serviceHotline = _view.FindViewById<RelativeLayout>(Resource.Id.rl_serviceHotline);
            _rl_mail = _view.FindViewById<RelativeLayout>(Resource.Id.rl_mail);
            _rl_website = _view.FindViewById<RelativeLayout>(Resource.Id.rl_website);
            _rl_facebook = _view.FindViewById<RelativeLayout>(Resource.Id.rl_facebook);
            _rl_whatsapp = _view.FindViewById<RelativeLayout>(Resource.Id.rl_whatsapp);
            _rl_privacy = _view.FindViewById<RelativeLayout>(Resource.Id.rl_privacy);
            tv_app_version = _view.FindViewById<TextView>(Resource.Id.tv_app_version);
            _bt_logout = _view.FindViewById<Button>(Resource.Id.bt_logout);


            _rl_serviceHotline.Click += (sender, e) => {
                Android.Net.Uri uri = Android.Net.Uri.Parse(@"tel:+490000000000");
                // ActionDial opens the dialer with the number filled in but does not place the
                // call.
                Intent intent = new Intent(Intent.ActionDial, uri);
                StartActivity(intent);
            };

            _rl_mail.Click += (sender, e) => {
                try
                {
                    Intent intent = new Intent(Intent.ActionSend);
                    intent.PutExtra(Intent.ExtraEmail, new string[] { "info@vendor.example" });
                    // The message/rfc822 type limits the handlers to mail apps; if none is
                    // installed, StartActivity throws ActivityNotFoundException, which the catch
                    // turns into a long toast.
                    intent.SetType("message/rfc822");
                    StartActivity(intent);
                }
                catch (ActivityNotFoundException)
                {
                    Toast.MakeText(Activity, "E-Mail-App konnte nicht geöffnet werden.", ToastLength.Long).Show();
                }
            };

            _rl_website.Click += (sender, e) => {
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://www.vendor.example/"));
                StartActivity(intent);
            };

            _rl_whatsapp.Click += (sender, e) => {
                // Opens the WhatsApp send link for a fixed number in whichever app handles the
                // URL.
                string whatsapp = "https://api.whatsapp.com/send?phone=" + "+490000000001";
                Intent browserIntent = new Intent(Intent.ActionView);
                browserIntent.SetData(Android.Net.Uri.Parse(whatsapp));
                StartActivity(browserIntent);


            };
            _rl_privacy.Click += (sender, e) => {
                string privacy = "https://www.portal.example/de-DE/Static/Privacy";
                Intent browserIntent = new Intent(Intent.ActionView);
                browserIntent.SetData(Android.Net.Uri.Parse(privacy));
                StartActivity(browserIntent);


            };

            _rl_facebook.Click += (sender, e) => {
                Intent intent = new Intent(Intent.ActionView);
                var uri = Android.Net.Uri.Parse("https://www.facebook.com/vendorpage");
                intent.SetData(uri);
                StartActivity(intent);
            };

            // Ends the session through AndroidApplication.logout, then starts LoginActivity with
            // NewTask and ClearTask. This removes every activity in the current task, so back
            // cannot return to this screen.
            _bt_logout.Click += (sender, e) =>
            {
                AndroidApplication.logout();
                Intent intent = new Intent(Activity, typeof(LoginActivity));
                intent.AddFlags(Android.Content.ActivityFlags.NewTask | Android.Content.ActivityFlags.ClearTask);
                StartActivity(intent);

            };
            return _view;
        }


        public override void OnResume()
        {
            base.OnResume();
            // Runs after base.OnResume, so it replaces the hidden, untitled toolbar the base set
            // with a visible one carrying the settings title.
            initToolbar(true, GetString(Resource.String.TOOLBARTITLE__EINSTELLUNGEN), false);
            // Resolved before fillValues, which reads four observable values from it.
            _values = TinyIoCContainer.Current.Resolve<ISettings>();
            fillValues();
        }

        void fillValues()
        {
            _serial = _values.SerialNumber.Value;
            _serviceHotline = _values.ServiceHotline.Value;
            _externalManualURL = _values.ExternalManualURL.Value;
            _deviceDesignation = _values.DeviceDesignation.Value;
            var manager = Context.PackageManager;
            // Flag 0 asks for basic package info, whose VersionName is shown as the app version.
            var info = manager.GetPackageInfo(Context.PackageName, 0);
            tv_app_version.Text = info.VersionName;
            _view.FindViewById<TextView>(Resource.Id.tv_device_serial).Text = _serial;
            _view.FindViewById<TextView>(Resource.Id.tv_device_name).Text = _deviceDesignation;
        }
        void initView()
        {
            _liv_bedienungsanleitung = _view.FindViewById<ListIconView>(Resource.Id.liv_bedienungsanleitung);
            _liv_bedienungsanleitung.ElementClicked += (sender, e) =>
            {
                // Without a manual URL the click does nothing.
                if (_values.ExternalManualURL.Value != null)
                {
                    Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(_values.ExternalManualURL.Value));
                    StartActivity(intent);
                }
            };
            _liv_bedienungsanleitung.Label = GetString(Resource.String.lbl_bedienungsanleitung);
            _liv_bedienungsanleitung.UseIcon = true;
            _liv_bedienungsanleitung.TextStyle = Resource.Style.ValueTextStyle;
            // An empty value leaves the row showing only its label and icon.
            _liv_bedienungsanleitung.Value = "";

        }
    }
}
