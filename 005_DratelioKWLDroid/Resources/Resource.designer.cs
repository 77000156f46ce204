// Resource ids of the app as aapt assigns them (Xamarin.Android commits this generated file);
// made from aapt's R.java, with the names spelled as the app's code spells them.
#pragma warning disable 1591

namespace Dratelio.KWL.Droid
{
    public partial class Resource
    {
        public partial class Attribute
        {
        }

        public partial class Color
        {
            // aapt resource value: 0x7f050004
            public const int borderColor = 2131034116;
            // aapt resource value: 0x7f050000
            public const int colorPrimary = 2131034112;
            // aapt resource value: 0x7f050001
            public const int colorPrimaryDark = 2131034113;
            // aapt resource value: 0x7f050005
            public const int errorRed = 2131034117;
            // aapt resource value: 0x7f050003
            public const int textColor = 2131034115;
            // aapt resource value: 0x7f050002
            public const int whiteTwo = 2131034114;
        }

        public partial class Drawable
        {
            // aapt resource value: 0x7f020000
            public const int border = 2130837504;
            // aapt resource value: 0x7f020001
            public const int border_error = 2130837505;
            // aapt resource value: 0x7f020002
            public const int ic_info = 2130837506;
        }

        public partial class Id
        {
            // aapt resource value: 0x7f090011
            public const int buttonSend = 2131296273;
            // aapt resource value: 0x7f09000f
            public const int cb_privacy = 2131296271;
            // aapt resource value: 0x7f090015
            public const int code = 2131296277;
            // aapt resource value: 0x7f090009
            public const int contact_editTextCity = 2131296265;
            // aapt resource value: 0x7f09000e
            public const int contact_editTextComment = 2131296270;
            // aapt resource value: 0x7f09000a
            public const int contact_editTextEmail = 2131296266;
            // aapt resource value: 0x7f090005
            public const int contact_editTextFirstName = 2131296261;
            // aapt resource value: 0x7f09000b
            public const int contact_editTextPhone = 2131296267;
            // aapt resource value: 0x7f09000c
            public const int contact_editTextSerial = 2131296268;
            // aapt resource value: 0x7f090006
            public const int contact_editTextStreet = 2131296262;
            // aapt resource value: 0x7f090007
            public const int contact_editTextStreetNr = 2131296263;
            // aapt resource value: 0x7f090004
            public const int contact_editTextSurname = 2131296260;
            // aapt resource value: 0x7f090008
            public const int contact_editTextZip = 2131296264;
            // aapt resource value: 0x7f09000d
            public const int contact_texViewInfo = 2131296269;
            // aapt resource value: 0x7f090001
            public const int fragment_container = 2131296257;
            // aapt resource value: 0x7f090019
            public const int helpLabel = 2131296281;
            // aapt resource value: 0x7f090014
            public const int identification = 2131296276;
            // aapt resource value: 0x7f090010
            public const int info_privacy = 2131296272;
            // aapt resource value: 0x7f09001c
            public const int menu_humidity = 2131296284;
            // aapt resource value: 0x7f09001d
            public const int menu_sensors = 2131296285;
            // aapt resource value: 0x7f09001e
            public const int menu_settings = 2131296286;
            // aapt resource value: 0x7f09001b
            public const int menu_temperature = 2131296283;
            // aapt resource value: 0x7f09001a
            public const int menu_ventilation = 2131296282;
            // aapt resource value: 0x7f090016
            public const int openKWLButton = 2131296278;
            // aapt resource value: 0x7f090017
            public const int progressBar1 = 2131296279;
            // aapt resource value: 0x7f090003
            public const int radioButtonFemale = 2131296259;
            // aapt resource value: 0x7f090002
            public const int radioButtonMale = 2131296258;
            // aapt resource value: 0x7f090018
            public const int textView1 = 2131296280;
            // aapt resource value: 0x7f090000
            public const int toolbar = 2131296256;
            // aapt resource value: 0x7f090013
            public const int tv_description = 2131296275;
            // aapt resource value: 0x7f090012
            public const int tv_name = 2131296274;
        }

        public partial class Layout
        {
            // aapt resource value: 0x7f040000
            public const int activity_main = 2130968576;
            // aapt resource value: 0x7f040001
            public const int fragment_contact = 2130968577;
            // aapt resource value: 0x7f040002
            public const int fragment_info = 2130968578;
            // aapt resource value: 0x7f040003
            public const int LoginPage = 2130968579;
            // aapt resource value: 0x7f040004
            public const int spinner = 2130968580;
            // aapt resource value: 0x7f040005
            public const int view_loader = 2130968581;
        }

        public partial class Menu
        {
            // aapt resource value: 0x7f080000
            public const int menu_main = 2131230720;
        }

        public partial class Mipmap
        {
            // aapt resource value: 0x7f030000
            public const int icon = 2130903040;
        }

        public partial class String
        {
            // aapt resource value: 0x7f060002
            public const int ProductName = 2131099650;
            // aapt resource value: 0x7f060038
            public const int antifreeze1 = 2131099704;
            // aapt resource value: 0x7f060039
            public const int antifreeze2 = 2131099705;
            // aapt resource value: 0x7f060000
            public const int app_name = 2131099648;
            // aapt resource value: 0x7f06003a
            public const int bypass_status_off = 2131099706;
            // aapt resource value: 0x7f06003b
            public const int bypass_status_on = 2131099707;
            // aapt resource value: 0x7f060022
            public const int contact_checkbox_privacy = 2131099682;
            // aapt resource value: 0x7f060016
            public const int contact_city = 2131099670;
            // aapt resource value: 0x7f06001a
            public const int contact_comment = 2131099674;
            // aapt resource value: 0x7f060017
            public const int contact_email = 2131099671;
            // aapt resource value: 0x7f060012
            public const int contact_firstname = 2131099666;
            // aapt resource value: 0x7f06000e
            public const int contact_heading = 2131099662;
            // aapt resource value: 0x7f060020
            public const int contact_info_message = 2131099680;
            // aapt resource value: 0x7f06001f
            public const int contact_info_title = 2131099679;
            // aapt resource value: 0x7f060018
            public const int contact_phone = 2131099672;
            // aapt resource value: 0x7f06001c
            public const int contact_privacy_accept = 2131099676;
            // aapt resource value: 0x7f06001d
            public const int contact_privacy_show = 2131099677;
            // aapt resource value: 0x7f060010
            public const int contact_salutation_female = 2131099664;
            // aapt resource value: 0x7f06000f
            public const int contact_salutation_male = 2131099663;
            // aapt resource value: 0x7f06001e
            public const int contact_send = 2131099678;
            // aapt resource value: 0x7f060026
            public const int contact_send_error_message = 2131099686;
            // aapt resource value: 0x7f060025
            public const int contact_send_error_title = 2131099685;
            // aapt resource value: 0x7f060024
            public const int contact_send_success_message = 2131099684;
            // aapt resource value: 0x7f060023
            public const int contact_send_success_title = 2131099683;
            // aapt resource value: 0x7f060019
            public const int contact_serial = 2131099673;
            // aapt resource value: 0x7f06001b
            public const int contact_serial_where = 2131099675;
            // aapt resource value: 0x7f060013
            public const int contact_street = 2131099667;
            // aapt resource value: 0x7f060014
            public const int contact_streetnr = 2131099668;
            // aapt resource value: 0x7f060011
            public const int contact_surname = 2131099665;
            // aapt resource value: 0x7f060015
            public const int contact_zip = 2131099669;
            // aapt resource value: 0x7f06003e
            public const int device_info_season1 = 2131099710;
            // aapt resource value: 0x7f06003f
            public const int device_info_season2 = 2131099711;
            // aapt resource value: 0x7f060008
            public const int email_needed = 2131099656;
            // aapt resource value: 0x7f060009
            public const int email_needed_description = 2131099657;
            // aapt resource value: 0x7f06000d
            public const int error_login_message = 2131099661;
            // aapt resource value: 0x7f06000c
            public const int error_login_title = 2131099660;
            // aapt resource value: 0x7f060041
            public const int filter_change_stage_level_1 = 2131099713;
            // aapt resource value: 0x7f06004a
            public const int filter_change_stage_level_10 = 2131099722;
            // aapt resource value: 0x7f06004b
            public const int filter_change_stage_level_11 = 2131099723;
            // aapt resource value: 0x7f060042
            public const int filter_change_stage_level_2 = 2131099714;
            // aapt resource value: 0x7f060043
            public const int filter_change_stage_level_3 = 2131099715;
            // aapt resource value: 0x7f060044
            public const int filter_change_stage_level_4 = 2131099716;
            // aapt resource value: 0x7f060045
            public const int filter_change_stage_level_5 = 2131099717;
            // aapt resource value: 0x7f060046
            public const int filter_change_stage_level_6 = 2131099718;
            // aapt resource value: 0x7f060047
            public const int filter_change_stage_level_7 = 2131099719;
            // aapt resource value: 0x7f060048
            public const int filter_change_stage_level_8 = 2131099720;
            // aapt resource value: 0x7f060049
            public const int filter_change_stage_level_9 = 2131099721;
            // aapt resource value: 0x7f060040
            public const int filter_change_stage_level_off = 2131099712;
            // aapt resource value: 0x7f060001
            public const int languageCode = 2131099649;
            // aapt resource value: 0x7f060005
            public const int login_button = 2131099653;
            // aapt resource value: 0x7f060007
            public const int login_contact = 2131099655;
            // aapt resource value: 0x7f060006
            public const int login_demo = 2131099654;
            // aapt resource value: 0x7f060003
            public const int login_email_hint = 2131099651;
            // aapt resource value: 0x7f060004
            public const int login_token_hint = 2131099652;
            // aapt resource value: 0x7f060029
            public const int menu_humidity = 2131099689;
            // aapt resource value: 0x7f06002a
            public const int menu_sensors = 2131099690;
            // aapt resource value: 0x7f06002b
            public const int menu_settings = 2131099691;
            // aapt resource value: 0x7f060028
            public const int menu_temperature = 2131099688;
            // aapt resource value: 0x7f060027
            public const int menu_ventilation = 2131099687;
            // aapt resource value: 0x7f060021
            public const int missing_field = 2131099681;
            // aapt resource value: 0x7f06002c
            public const int mode_0 = 2131099692;
            // aapt resource value: 0x7f06002d
            public const int mode_1 = 2131099693;
            // aapt resource value: 0x7f060036
            public const int mode_10 = 2131099702;
            // aapt resource value: 0x7f060037
            public const int mode_11 = 2131099703;
            // aapt resource value: 0x7f06002e
            public const int mode_2 = 2131099694;
            // aapt resource value: 0x7f06002f
            public const int mode_3 = 2131099695;
            // aapt resource value: 0x7f060030
            public const int mode_4 = 2131099696;
            // aapt resource value: 0x7f060031
            public const int mode_5 = 2131099697;
            // aapt resource value: 0x7f060032
            public const int mode_6 = 2131099698;
            // aapt resource value: 0x7f060033
            public const int mode_7 = 2131099699;
            // aapt resource value: 0x7f060034
            public const int mode_8 = 2131099700;
            // aapt resource value: 0x7f060035
            public const int mode_9 = 2131099701;
            // aapt resource value: 0x7f06003d
            public const int reald_quality_result_bad = 2131099709;
            // aapt resource value: 0x7f06003c
            public const int reald_quality_result_good = 2131099708;
            // aapt resource value: 0x7f06004d
            public const int statistics_chart_timespan_day = 2131099725;
            // aapt resource value: 0x7f06004e
            public const int statistics_chart_timespan_hour = 2131099726;
            // aapt resource value: 0x7f06004f
            public const int statistics_chart_timespan_minute = 2131099727;
            // aapt resource value: 0x7f06004c
            public const int statistics_chart_timespan_week = 2131099724;
            // aapt resource value: 0x7f06000a
            public const int token_needed = 2131099658;
            // aapt resource value: 0x7f06000b
            public const int token_needed_description = 2131099659;
        }

        public partial class Style
        {
            // aapt resource value: 0x7f070000
            public const int AppTheme = 2131165184;
            // aapt resource value: 0x7f070001
            public const int Splash = 2131165185;
        }
    }
}
