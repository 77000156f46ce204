/*
 * Shows information about one filter type and offers ways to order a replacement filter.
 * NewInstance packs the filter type and a year string into the arguments. OnCreateView reads them
 * back to fill the year and the footer text, and OnResume uses them for the toolbar title. The
 * order button opens a dialog with two rows. One opens the shop page; the other starts a mail
 * composed by sendEmail, whose body MailInfoBody builds from the stored settings.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Dratelio.KWL.Core;
using TinyIoC;

namespace Dratelio.KWL.Droid.Fragments.Ventilation
{
    public class FilterFragment : BaseFragment
    {
        FilterType _currentFilterType;
        TextView _tvYear;
        TextView _tvFooter;
        Button _btOrder;


        public static FilterFragment NewInstance(FilterType filterType, string year)
        {
            var frag = new FilterFragment();
            var arguments = new Bundle();
            // The enum is stored as its int value because a Bundle has no enum type; OnCreateView
            // converts it back with Enum.ToObject.
            arguments.PutInt("filterType", (int)filterType);
            arguments.PutString("year", year);

            frag.Arguments = arguments;
            return frag;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.fragment_filter, null);
            _tvYear = view.FindViewById<TextView>(Resource.Id.tv_year);
            _tvFooter = view.FindViewById<TextView>(Resource.Id.tv_footer);
            _btOrder = view.FindViewById<Button>(Resource.Id.bt_order);


            _tvYear.Text = Arguments.GetString("year");
            // An int that matches no case gives an empty title and footer through the default
            // branches below.
            _currentFilterType = (FilterType)Enum.ToObject(typeof(FilterType), Arguments.GetInt("filterType"));
            _tvFooter.Text = FooterForFilterType(_currentFilterType);

            _btOrder.Click += (sender, e) => showDialog();

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            initToolbar(true, NameForFilterType(_currentFilterType), true);
        }

        /// <summary>
        /// Maps a filter type to its localized display name; types without a case return an empty
        /// string, which MailInfoBody replaces with "–".
        /// </summary>
        private String NameForFilterType(FilterType type)
        {
            switch (type)
            {
                case FilterType.Device:
                    return this.Context.GetString(Resource.String.ventilation_device);

                case FilterType.Room:
                    return this.Context.GetString(Resource.String.ventilation_room);

                case FilterType.External:
                    return this.Context.GetString(Resource.String.ventilation_sensor);

                default:
                    return "";
            }
        }

        private String FooterForFilterType(FilterType type)
        {
            switch (type)
            {
                case FilterType.Device:
                    return this.Context.GetString(Resource.String.ventilation_info_device);

                case FilterType.Room:
                    return this.Context.GetString(Resource.String.ventilation_info_room);

                case FilterType.External:
                    return this.Context.GetString(Resource.String.ventilation_info_remote_sensor);

                default:
                    return "";
            }
        }

        void openShop()
        {
            var uri = Android.Net.Uri.Parse("http://shop.vendor.example");
            // ActionView hands the address to whichever installed app handles viewing it.
            var intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }

        void sendEmail()
        {
            var intent = new Intent(Android.Content.Intent.ActionSend);
            intent.PutExtra(Android.Content.Intent.ExtraEmail, new String[] { "sales@vendor.example" });
            intent.PutExtra(Android.Content.Intent.ExtraSubject, GetString(Resource.String.ventilation_filter_mail_title));
            intent.PutExtra(Android.Content.Intent.ExtraText, MailInfoBody());
            // The message/rfc822 type limits the chooser to apps that handle mail.
            intent.SetType("message/rfc822");
            StartActivity(intent);
        }

        String MailInfoBody()
        {
            var settings = TinyIoCContainer.Current.Resolve<ISettings>();
            // Without settings no body is built and null is returned.
            if (settings == null)
                return null;

            var sb = new System.Text.StringBuilder();
            // Three leading line breaks leave empty space at the top of the mail for the user's
            // own text above the device details.
            sb.Append("\n\n\n");
            sb.AppendLine(GetString(Resource.String.ventilation_filter_mail_body_info));

            if (settings.CustomerAddress != null && !String.IsNullOrWhiteSpace(settings.CustomerAddress.Value))
                sb.AppendLine(settings.CustomerAddress.Value);

            // A missing or blank serial number is written as "–", so the serial line is always
            // present.
            var serial = settings.SerialNumber != null && !String.IsNullOrWhiteSpace(settings.SerialNumber.Value) ? settings.SerialNumber.Value : "–";
            sb.AppendLine(GetString(Resource.String.ventilation_filter_mail_body_info_serial) + ": " + serial);

            var filterName = NameForFilterType(_currentFilterType);
            if (String.IsNullOrWhiteSpace(filterName))
                filterName = "–";
            sb.AppendLine(GetString(Resource.String.ventilation_filter_mail_body_info_filter_select) + ": " + filterName);

            return sb.ToString();
        }
        void showDialog()
        {
            // Declared before the UI-thread block so the row click handlers below, which run
            // later, can dismiss the dialog they belong to.
            AlertDialog adDialog = null;

            _activity.RunOnUiThread(() =>
            {
                adDialog = new AlertDialog.Builder(_activity).Create();


                var dialog = LayoutInflater.From(_activity).Inflate(Resource.Layout.dialog_filter_order, null);
                var tvInfo = dialog.FindViewById<TextView>(Resource.Id.tv_footer);
                var llShop = dialog.FindViewById<LinearLayout>(Resource.Id.ll_order_online);
                var llMail = dialog.FindViewById<LinearLayout>(Resource.Id.ll_order_email);

                llShop.Click += (sender, e) =>
                {
                    openShop();
                    adDialog.Dismiss();
                };

                llMail.Click += (sender, e) =>
                {
                    sendEmail();
                    adDialog.Dismiss();
                };

                adDialog.SetTitle(GetString(Resource.String.ventilation_filter_order_online));
                adDialog.SetView(dialog);

                // The dialog's second button only closes it; nothing is ordered.
                adDialog.SetButton2(Context.GetString(Resource.String.button_go_back), (s, args) =>
                {
                    _activity.RunOnUiThread(() =>
                    {
                        adDialog.Hide();
                        adDialog.Cancel();
                    });
                });

                adDialog.Show();

            });
        }
    }
}
