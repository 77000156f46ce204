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

        public partial class Array
        {
            // aapt resource value: 0x7f050000
            public const int ventilation_stages = 2131034112;
        }

        public partial class Color
        {
            // aapt resource value: 0x7f060004
            public const int borderColor = 2131099652;
            // aapt resource value: 0x7f060007
            public const int chartLine = 2131099655;
            // aapt resource value: 0x7f060000
            public const int colorPrimary = 2131099648;
            // aapt resource value: 0x7f060001
            public const int colorPrimaryDark = 2131099649;
            // aapt resource value: 0x7f060008
            public const int dratelioHighlightRed = 2131099656;
            // aapt resource value: 0x7f060005
            public const int errorRed = 2131099653;
            // aapt resource value: 0x7f060006
            public const int gridColor = 2131099654;
            // aapt resource value: 0x7f060003
            public const int textColor = 2131099651;
            // aapt resource value: 0x7f060002
            public const int whiteTwo = 2131099650;
        }

        public partial class Drawable
        {
            // aapt resource value: 0x7f020000
            public const int border = 2130837504;
            // aapt resource value: 0x7f020001
            public const int border_error = 2130837505;
            // aapt resource value: 0x7f020002
            public const int ic_chevron_right = 2130837506;
            // aapt resource value: 0x7f020003
            public const int ic_info = 2130837507;
            // aapt resource value: 0x7f020004
            public const int ic_more_horiz_24px = 2130837508;
            // aapt resource value: 0x7f020005
            public const int ic_no_connection = 2130837509;
        }

        public partial class Id
        {
            // aapt resource value: 0x7f070025
            public const int bt_logout = 2131165221;
            // aapt resource value: 0x7f07002b
            public const int bt_order = 2131165227;
            // aapt resource value: 0x7f07004b
            public const int btnNoConnection = 2131165259;
            // aapt resource value: 0x7f07001a
            public const int buttonSend = 2131165210;
            // aapt resource value: 0x7f070018
            public const int cb_privacy = 2131165208;
            // aapt resource value: 0x7f070050
            public const int code = 2131165264;
            // aapt resource value: 0x7f070012
            public const int contact_editTextCity = 2131165202;
            // aapt resource value: 0x7f070017
            public const int contact_editTextComment = 2131165207;
            // aapt resource value: 0x7f070013
            public const int contact_editTextEmail = 2131165203;
            // aapt resource value: 0x7f07000e
            public const int contact_editTextFirstName = 2131165198;
            // aapt resource value: 0x7f070014
            public const int contact_editTextPhone = 2131165204;
            // aapt resource value: 0x7f070015
            public const int contact_editTextSerial = 2131165205;
            // aapt resource value: 0x7f07000f
            public const int contact_editTextStreet = 2131165199;
            // aapt resource value: 0x7f070010
            public const int contact_editTextStreetNr = 2131165200;
            // aapt resource value: 0x7f07000d
            public const int contact_editTextSurname = 2131165197;
            // aapt resource value: 0x7f070011
            public const int contact_editTextZip = 2131165201;
            // aapt resource value: 0x7f070016
            public const int contact_texViewInfo = 2131165206;
            // aapt resource value: 0x7f07002d
            public const int container = 2131165229;
            // aapt resource value: 0x7f070032
            public const int ferienContainer = 2131165234;
            // aapt resource value: 0x7f07002e
            public const int ferienROOTContainer = 2131165230;
            // aapt resource value: 0x7f070002
            public const int fragment_container = 2131165186;
            // aapt resource value: 0x7f07002f
            public const int fromListItem = 2131165231;
            // aapt resource value: 0x7f070055
            public const int graphValue = 2131165269;
            // aapt resource value: 0x7f070043
            public const int gsxSeekbar = 2131165251;
            // aapt resource value: 0x7f070026
            public const int gv_graph = 2131165222;
            // aapt resource value: 0x7f070054
            public const int helpLabel = 2131165268;
            // aapt resource value: 0x7f07004f
            public const int identification = 2131165263;
            // aapt resource value: 0x7f070031
            public const int individualFerienSwitch = 2131165233;
            // aapt resource value: 0x7f070019
            public const int info_privacy = 2131165209;
            // aapt resource value: 0x7f070005
            public const int iv_controlModeHelp = 2131165189;
            // aapt resource value: 0x7f070038
            public const int iv_sommerinfo = 2131165240;
            // aapt resource value: 0x7f07003c
            public const int iv_winterinfo = 2131165244;
            // aapt resource value: 0x7f07004e
            public const int lineChart = 2131165262;
            // aapt resource value: 0x7f070048
            public const int listView = 2131165256;
            // aapt resource value: 0x7f070061
            public const int liv_abuft = 2131165281;
            // aapt resource value: 0x7f07001b
            public const int liv_bedienungsanleitung = 2131165211;
            // aapt resource value: 0x7f070062
            public const int liv_fortuft = 2131165282;
            // aapt resource value: 0x7f07005f
            public const int liv_lufteintritt = 2131165279;
            // aapt resource value: 0x7f070028
            public const int liv_max = 2131165224;
            // aapt resource value: 0x7f070027
            public const int liv_min = 2131165223;
            // aapt resource value: 0x7f07005e
            public const int liv_raummax = 2131165278;
            // aapt resource value: 0x7f07005d
            public const int liv_raumsoll = 2131165277;
            // aapt resource value: 0x7f070046
            public const int liv_summary = 2131165254;
            // aapt resource value: 0x7f070060
            public const int liv_zuluft = 2131165280;
            // aapt resource value: 0x7f070045
            public const int lj_energy = 2131165253;
            // aapt resource value: 0x7f070047
            public const int ll_container = 2131165255;
            // aapt resource value: 0x7f07000a
            public const int ll_order_email = 2131165194;
            // aapt resource value: 0x7f070009
            public const int ll_order_online = 2131165193;
            // aapt resource value: 0x7f07003f
            public const int ll_sensoren_container = 2131165247;
            // aapt resource value: 0x7f070067
            public const int menu_humidity = 2131165287;
            // aapt resource value: 0x7f070064
            public const int menu_mi_accept = 2131165284;
            // aapt resource value: 0x7f070068
            public const int menu_sensors = 2131165288;
            // aapt resource value: 0x7f070069
            public const int menu_settings = 2131165289;
            // aapt resource value: 0x7f070066
            public const int menu_temperature = 2131165286;
            // aapt resource value: 0x7f070065
            public const int menu_ventilation = 2131165285;
            // aapt resource value: 0x7f070051
            public const int openKWLButton = 2131165265;
            // aapt resource value: 0x7f070052
            public const int progressBar1 = 2131165266;
            // aapt resource value: 0x7f07000c
            public const int radioButtonFemale = 2131165196;
            // aapt resource value: 0x7f07000b
            public const int radioButtonMale = 2131165195;
            // aapt resource value: 0x7f070003
            public const int rb_controlMode = 2131165187;
            // aapt resource value: 0x7f070036
            public const int rb_sommer = 2131165238;
            // aapt resource value: 0x7f07003a
            public const int rb_winter = 2131165242;
            // aapt resource value: 0x7f07003e
            public const int rl_antifreeze = 2131165246;
            // aapt resource value: 0x7f07003d
            public const int rl_bypass = 2131165245;
            // aapt resource value: 0x7f070057
            public const int rl_controlMode = 2131165271;
            // aapt resource value: 0x7f07005a
            public const int rl_deviceFilter = 2131165274;
            // aapt resource value: 0x7f070059
            public const int rl_energy = 2131165273;
            // aapt resource value: 0x7f070022
            public const int rl_facebook = 2131165218;
            // aapt resource value: 0x7f070020
            public const int rl_mail = 2131165216;
            // aapt resource value: 0x7f07005c
            public const int rl_outsideFilter = 2131165276;
            // aapt resource value: 0x7f070024
            public const int rl_privacy = 2131165220;
            // aapt resource value: 0x7f07005b
            public const int rl_roomFilter = 2131165275;
            // aapt resource value: 0x7f070058
            public const int rl_season = 2131165272;
            // aapt resource value: 0x7f07001f
            public const int rl_serviceHotline = 2131165215;
            // aapt resource value: 0x7f070035
            public const int rl_sommer = 2131165237;
            // aapt resource value: 0x7f070021
            public const int rl_website = 2131165217;
            // aapt resource value: 0x7f070023
            public const int rl_whatsapp = 2131165219;
            // aapt resource value: 0x7f070039
            public const int rl_winter = 2131165241;
            // aapt resource value: 0x7f070056
            public const int seekbar = 2131165270;
            // aapt resource value: 0x7f070042
            public const int seekbarUnit = 2131165250;
            // aapt resource value: 0x7f070044
            public const int spinner = 2131165252;
            // aapt resource value: 0x7f07004a
            public const int spinnerZone = 2131165258;
            // aapt resource value: 0x7f07002c
            public const int switch1 = 2131165228;
            // aapt resource value: 0x7f070053
            public const int textView1 = 2131165267;
            // aapt resource value: 0x7f070000
            public const int timeSlotItem = 2131165184;
            // aapt resource value: 0x7f070030
            public const int toListItem = 2131165232;
            // aapt resource value: 0x7f070001
            public const int toolbar = 2131165185;
            // aapt resource value: 0x7f07001c
            public const int tv_app_version = 2131165212;
            // aapt resource value: 0x7f070029
            public const int tv_content_text = 2131165225;
            // aapt resource value: 0x7f070004
            public const int tv_controlModeTitle = 2131165188;
            // aapt resource value: 0x7f070007
            public const int tv_description = 2131165191;
            // aapt resource value: 0x7f07001e
            public const int tv_device_name = 2131165214;
            // aapt resource value: 0x7f07001d
            public const int tv_device_serial = 2131165213;
            // aapt resource value: 0x7f070063
            public const int tv_filterTipp = 2131165283;
            // aapt resource value: 0x7f070008
            public const int tv_footer = 2131165192;
            // aapt resource value: 0x7f070037
            public const int tv_label = 2131165239;
            // aapt resource value: 0x7f07003b
            public const int tv_label2 = 2131165243;
            // aapt resource value: 0x7f070006
            public const int tv_name = 2131165190;
            // aapt resource value: 0x7f07004c
            public const int tv_volume_label = 2131165260;
            // aapt resource value: 0x7f07004d
            public const int tv_volume_value = 2131165261;
            // aapt resource value: 0x7f07002a
            public const int tv_year = 2131165226;
            // aapt resource value: 0x7f070034
            public const int wp_humidity = 2131165236;
            // aapt resource value: 0x7f070041
            public const int wp_temp_high = 2131165249;
            // aapt resource value: 0x7f070040
            public const int wp_temp_low = 2131165248;
            // aapt resource value: 0x7f070033
            public const int wp_temperature = 2131165235;
            // aapt resource value: 0x7f070049
            public const int wv_picker = 2131165257;
        }

        public partial class Layout
        {
            // aapt resource value: 0x7f040000
            public const int activity_main = 2130968576;
            // aapt resource value: 0x7f040001
            public const int control_mode_list_item = 2130968577;
            // aapt resource value: 0x7f040002
            public const int controlmode_detail_fragment = 2130968578;
            // aapt resource value: 0x7f040003
            public const int dialog_filter_order = 2130968579;
            // aapt resource value: 0x7f040004
            public const int fragment_contact = 2130968580;
            // aapt resource value: 0x7f040005
            public const int fragment_einstellungen = 2130968581;
            // aapt resource value: 0x7f040006
            public const int fragment_feuchte = 2130968582;
            // aapt resource value: 0x7f040007
            public const int fragment_filter = 2130968583;
            // aapt resource value: 0x7f040008
            public const int fragment_info = 2130968584;
            // aapt resource value: 0x7f040009
            public const int fragment_programmsettings = 2130968585;
            // aapt resource value: 0x7f04000a
            public const int fragment_season = 2130968586;
            // aapt resource value: 0x7f04000b
            public const int fragment_sensoren = 2130968587;
            // aapt resource value: 0x7f04000c
            public const int fragment_timeslotsettings = 2130968588;
            // aapt resource value: 0x7f04000d
            public const int fragment_ventilation_energie = 2130968589;
            // aapt resource value: 0x7f04000e
            public const int fragment_ventilation_mode = 2130968590;
            // aapt resource value: 0x7f04000f
            public const int fragment_wheelpicker = 2130968591;
            // aapt resource value: 0x7f040010
            public const int graph_layout = 2130968592;
            // aapt resource value: 0x7f040011
            public const int LoginPage = 2130968593;
            // aapt resource value: 0x7f040012
            public const int Lueftung = 2130968594;
            // aapt resource value: 0x7f040013
            public const int member_list_footer = 2130968595;
            // aapt resource value: 0x7f040014
            public const int spinner = 2130968596;
            // aapt resource value: 0x7f040015
            public const int Temperatur = 2130968597;
            // aapt resource value: 0x7f040016
            public const int view_loader = 2130968598;
        }

        public partial class Menu
        {
            // aapt resource value: 0x7f0a0000
            public const int menu_accept = 2131361792;
            // aapt resource value: 0x7f0a0001
            public const int menu_main = 2131361793;
        }

        public partial class Mipmap
        {
            // aapt resource value: 0x7f030000
            public const int icon = 2130903040;
        }

        public partial class String
        {
            // aapt resource value: 0x7f080064
            public const int Humidity_max = 2131230820;
            // aapt resource value: 0x7f080063
            public const int Humidity_min = 2131230819;
            // aapt resource value: 0x7f0800c6
            public const int IDS_SETTINGS_DAY_FRIDAY = 2131230918;
            // aapt resource value: 0x7f0800c2
            public const int IDS_SETTINGS_DAY_MONDAY = 2131230914;
            // aapt resource value: 0x7f0800c7
            public const int IDS_SETTINGS_DAY_SATURDAY = 2131230919;
            // aapt resource value: 0x7f0800c8
            public const int IDS_SETTINGS_DAY_SUNDAY = 2131230920;
            // aapt resource value: 0x7f0800c5
            public const int IDS_SETTINGS_DAY_THURSDAY = 2131230917;
            // aapt resource value: 0x7f0800c3
            public const int IDS_SETTINGS_DAY_TUESDAY = 2131230915;
            // aapt resource value: 0x7f0800c4
            public const int IDS_SETTINGS_DAY_WEDNESDAY = 2131230916;
            // aapt resource value: 0x7f0800c0
            public const int IDS_SETTINGS_PROGRAM_AUTOMODE_FROM = 2131230912;
            // aapt resource value: 0x7f0800c1
            public const int IDS_SETTINGS_PROGRAM_AUTOMODE_TO = 2131230913;
            // aapt resource value: 0x7f0800be
            public const int IDS_SETTINGS_PROGRAM_INDIVIDUAL = 2131230910;
            // aapt resource value: 0x7f0800bf
            public const int IDS_SETTINGS_PROGRAM_INDIVIDUAL_FERIEN = 2131230911;
            // aapt resource value: 0x7f0800bd
            public const int IDS_SETTINGS_TIMEPROGRM = 2131230909;
            // aapt resource value: 0x7f0800bc
            public const int IDS_SETTINGS_TIMEPROGRM_TITLE = 2131230908;
            // aapt resource value: 0x7f080065
            public const int LONGTEXT__FEUCHTE = 2131230821;
            // aapt resource value: 0x7f080002
            public const int ProductName = 2131230722;
            // aapt resource value: 0x7f08006c
            public const int TOOLBARTITLE__EINSTELLUNGEN = 2131230828;
            // aapt resource value: 0x7f080062
            public const int TOOLBARTITLE__FEUCHTE = 2131230818;
            // aapt resource value: 0x7f08005c
            public const int abluft = 2131230812;
            // aapt resource value: 0x7f080038
            public const int antifreeze1 = 2131230776;
            // aapt resource value: 0x7f080039
            public const int antifreeze2 = 2131230777;
            // aapt resource value: 0x7f080000
            public const int app_name = 2131230720;
            // aapt resource value: 0x7f0800bb
            public const int button_go_back = 2131230907;
            // aapt resource value: 0x7f08003a
            public const int bypass_status_off = 2131230778;
            // aapt resource value: 0x7f08003b
            public const int bypass_status_on = 2131230779;
            // aapt resource value: 0x7f080022
            public const int contact_checkbox_privacy = 2131230754;
            // aapt resource value: 0x7f080016
            public const int contact_city = 2131230742;
            // aapt resource value: 0x7f08001a
            public const int contact_comment = 2131230746;
            // aapt resource value: 0x7f080017
            public const int contact_email = 2131230743;
            // aapt resource value: 0x7f080012
            public const int contact_firstname = 2131230738;
            // aapt resource value: 0x7f08000e
            public const int contact_heading = 2131230734;
            // aapt resource value: 0x7f080020
            public const int contact_info_message = 2131230752;
            // aapt resource value: 0x7f08001f
            public const int contact_info_title = 2131230751;
            // aapt resource value: 0x7f080018
            public const int contact_phone = 2131230744;
            // aapt resource value: 0x7f08001c
            public const int contact_privacy_accept = 2131230748;
            // aapt resource value: 0x7f08001d
            public const int contact_privacy_show = 2131230749;
            // aapt resource value: 0x7f080010
            public const int contact_salutation_female = 2131230736;
            // aapt resource value: 0x7f08000f
            public const int contact_salutation_male = 2131230735;
            // aapt resource value: 0x7f08001e
            public const int contact_send = 2131230750;
            // aapt resource value: 0x7f080026
            public const int contact_send_error_message = 2131230758;
            // aapt resource value: 0x7f080025
            public const int contact_send_error_title = 2131230757;
            // aapt resource value: 0x7f080024
            public const int contact_send_success_message = 2131230756;
            // aapt resource value: 0x7f080023
            public const int contact_send_success_title = 2131230755;
            // aapt resource value: 0x7f080019
            public const int contact_serial = 2131230745;
            // aapt resource value: 0x7f08001b
            public const int contact_serial_where = 2131230747;
            // aapt resource value: 0x7f080013
            public const int contact_street = 2131230739;
            // aapt resource value: 0x7f080014
            public const int contact_streetnr = 2131230740;
            // aapt resource value: 0x7f080011
            public const int contact_surname = 2131230737;
            // aapt resource value: 0x7f080015
            public const int contact_zip = 2131230741;
            // aapt resource value: 0x7f080090
            public const int control_mode_accident = 2131230864;
            // aapt resource value: 0x7f080099
            public const int control_mode_accident_info = 2131230873;
            // aapt resource value: 0x7f08008b
            public const int control_mode_auto_sensor = 2131230859;
            // aapt resource value: 0x7f080094
            public const int control_mode_auto_sensor_info = 2131230868;
            // aapt resource value: 0x7f08008a
            public const int control_mode_auto_time = 2131230858;
            // aapt resource value: 0x7f080093
            public const int control_mode_auto_time_info = 2131230867;
            // aapt resource value: 0x7f08008d
            public const int control_mode_eco_air_exhaust = 2131230861;
            // aapt resource value: 0x7f080096
            public const int control_mode_eco_air_exhaust_info = 2131230870;
            // aapt resource value: 0x7f08008c
            public const int control_mode_eco_air_intake = 2131230860;
            // aapt resource value: 0x7f080095
            public const int control_mode_eco_air_intake_info = 2131230869;
            // aapt resource value: 0x7f08008f
            public const int control_mode_holiday = 2131230863;
            // aapt resource value: 0x7f080098
            public const int control_mode_holiday_info = 2131230872;
            // aapt resource value: 0x7f080089
            public const int control_mode_manual = 2131230857;
            // aapt resource value: 0x7f080092
            public const int control_mode_manual_info = 2131230866;
            // aapt resource value: 0x7f080088
            public const int control_mode_off = 2131230856;
            // aapt resource value: 0x7f080091
            public const int control_mode_off_info = 2131230865;
            // aapt resource value: 0x7f08008e
            public const int control_mode_warm_water = 2131230862;
            // aapt resource value: 0x7f080097
            public const int control_mode_warm_water_info = 2131230871;
            // aapt resource value: 0x7f080079
            public const int day = 2131230841;
            // aapt resource value: 0x7f080054
            public const int device_filter = 2131230804;
            // aapt resource value: 0x7f08003e
            public const int device_info_season1 = 2131230782;
            // aapt resource value: 0x7f08003f
            public const int device_info_season2 = 2131230783;
            // aapt resource value: 0x7f080008
            public const int email_needed = 2131230728;
            // aapt resource value: 0x7f080009
            public const int email_needed_description = 2131230729;
            // aapt resource value: 0x7f08000d
            public const int error_login_message = 2131230733;
            // aapt resource value: 0x7f08000c
            public const int error_login_title = 2131230732;
            // aapt resource value: 0x7f080056
            public const int external_filter = 2131230806;
            // aapt resource value: 0x7f080041
            public const int filter_change_stage_level_1 = 2131230785;
            // aapt resource value: 0x7f08004a
            public const int filter_change_stage_level_10 = 2131230794;
            // aapt resource value: 0x7f08004b
            public const int filter_change_stage_level_11 = 2131230795;
            // aapt resource value: 0x7f080042
            public const int filter_change_stage_level_2 = 2131230786;
            // aapt resource value: 0x7f080043
            public const int filter_change_stage_level_3 = 2131230787;
            // aapt resource value: 0x7f080044
            public const int filter_change_stage_level_4 = 2131230788;
            // aapt resource value: 0x7f080045
            public const int filter_change_stage_level_5 = 2131230789;
            // aapt resource value: 0x7f080046
            public const int filter_change_stage_level_6 = 2131230790;
            // aapt resource value: 0x7f080047
            public const int filter_change_stage_level_7 = 2131230791;
            // aapt resource value: 0x7f080048
            public const int filter_change_stage_level_8 = 2131230792;
            // aapt resource value: 0x7f080049
            public const int filter_change_stage_level_9 = 2131230793;
            // aapt resource value: 0x7f080040
            public const int filter_change_stage_level_off = 2131230784;
            // aapt resource value: 0x7f080050
            public const int flow_rate = 2131230800;
            // aapt resource value: 0x7f08005d
            public const int fortuft = 2131230813;
            // aapt resource value: 0x7f08007d
            public const int hint_volume = 2131230845;
            // aapt resource value: 0x7f080083
            public const int home_core_does_not_communicate_message = 2131230851;
            // aapt resource value: 0x7f080082
            public const int home_core_does_not_communicate_title = 2131230850;
            // aapt resource value: 0x7f080084
            public const int home_internet_does_not_communicate_message = 2131230852;
            // aapt resource value: 0x7f080081
            public const int home_no_data_long = 2131230849;
            // aapt resource value: 0x7f08007f
            public const int humidity_reading = 2131230847;
            // aapt resource value: 0x7f080068
            public const int label_airQuality = 2131230824;
            // aapt resource value: 0x7f08009e
            public const int label_antifreeze = 2131230878;
            // aapt resource value: 0x7f08009d
            public const int label_bypass = 2131230877;
            // aapt resource value: 0x7f0800a7
            public const int label_menu_energy = 2131230887;
            // aapt resource value: 0x7f0800a8
            public const int label_menu_energy_details = 2131230888;
            // aapt resource value: 0x7f08006b
            public const int label_particleLoad = 2131230827;
            // aapt resource value: 0x7f08006a
            public const int label_rHumidity = 2131230826;
            // aapt resource value: 0x7f080069
            public const int label_smells = 2131230825;
            // aapt resource value: 0x7f08009a
            public const int label_state = 2131230874;
            // aapt resource value: 0x7f08009b
            public const int label_summer = 2131230875;
            // aapt resource value: 0x7f080086
            public const int label_ventilation_mode = 2131230854;
            // aapt resource value: 0x7f08009c
            public const int label_winter = 2131230876;
            // aapt resource value: 0x7f080001
            public const int languageCode = 2131230721;
            // aapt resource value: 0x7f08006d
            public const int lbl_bedienungsanleitung = 2131230829;
            // aapt resource value: 0x7f080066
            public const int lbl_overavlLoad = 2131230822;
            // aapt resource value: 0x7f080067
            public const int lbl_sensors = 2131230823;
            // aapt resource value: 0x7f080005
            public const int login_button = 2131230725;
            // aapt resource value: 0x7f080007
            public const int login_contact = 2131230727;
            // aapt resource value: 0x7f080006
            public const int login_demo = 2131230726;
            // aapt resource value: 0x7f080003
            public const int login_email_hint = 2131230723;
            // aapt resource value: 0x7f080004
            public const int login_token_hint = 2131230724;
            // aapt resource value: 0x7f080078
            public const int menu_accept = 2131230840;
            // aapt resource value: 0x7f080029
            public const int menu_humidity = 2131230761;
            // aapt resource value: 0x7f08002a
            public const int menu_sensors = 2131230762;
            // aapt resource value: 0x7f08002b
            public const int menu_settings = 2131230763;
            // aapt resource value: 0x7f080028
            public const int menu_temperature = 2131230760;
            // aapt resource value: 0x7f080027
            public const int menu_ventilation = 2131230759;
            // aapt resource value: 0x7f080021
            public const int missing_field = 2131230753;
            // aapt resource value: 0x7f08002c
            public const int mode_0 = 2131230764;
            // aapt resource value: 0x7f08002d
            public const int mode_1 = 2131230765;
            // aapt resource value: 0x7f080036
            public const int mode_10 = 2131230774;
            // aapt resource value: 0x7f080037
            public const int mode_11 = 2131230775;
            // aapt resource value: 0x7f08002e
            public const int mode_2 = 2131230766;
            // aapt resource value: 0x7f08002f
            public const int mode_3 = 2131230767;
            // aapt resource value: 0x7f080030
            public const int mode_4 = 2131230768;
            // aapt resource value: 0x7f080031
            public const int mode_5 = 2131230769;
            // aapt resource value: 0x7f080032
            public const int mode_6 = 2131230770;
            // aapt resource value: 0x7f080033
            public const int mode_7 = 2131230771;
            // aapt resource value: 0x7f080034
            public const int mode_8 = 2131230772;
            // aapt resource value: 0x7f080035
            public const int mode_9 = 2131230773;
            // aapt resource value: 0x7f0800a6
            public const int mode_antifreeze_info = 2131230886;
            // aapt resource value: 0x7f0800a5
            public const int mode_antifreeze_title = 2131230885;
            // aapt resource value: 0x7f0800a4
            public const int mode_bypass_info = 2131230884;
            // aapt resource value: 0x7f0800a3
            public const int mode_bypass_title = 2131230883;
            // aapt resource value: 0x7f0800a0
            public const int mode_summer_info = 2131230880;
            // aapt resource value: 0x7f08009f
            public const int mode_summer_title = 2131230879;
            // aapt resource value: 0x7f0800a2
            public const int mode_winter_info = 2131230882;
            // aapt resource value: 0x7f0800a1
            public const int mode_winter_title = 2131230881;
            // aapt resource value: 0x7f08007b
            public const int month = 2131230843;
            // aapt resource value: 0x7f08007e
            public const int override_reading = 2131230846;
            // aapt resource value: 0x7f080051
            public const int placeholder_controlMode = 2131230801;
            // aapt resource value: 0x7f080052
            public const int placeholder_season = 2131230802;
            // aapt resource value: 0x7f080059
            public const int raummax = 2131230809;
            // aapt resource value: 0x7f080058
            public const int raumsoll = 2131230808;
            // aapt resource value: 0x7f08003d
            public const int reald_quality_result_bad = 2131230781;
            // aapt resource value: 0x7f08003c
            public const int reald_quality_result_good = 2131230780;
            // aapt resource value: 0x7f080055
            public const int room_filter = 2131230805;
            // aapt resource value: 0x7f080061
            public const int room_max_temp_desc_detail = 2131230817;
            // aapt resource value: 0x7f08005f
            public const int room_reference = 2131230815;
            // aapt resource value: 0x7f080060
            public const int room_reference_desc_detail = 2131230816;
            // aapt resource value: 0x7f080057
            public const int room_temperature = 2131230807;
            // aapt resource value: 0x7f08006e
            public const int settings_app_version = 2131230830;
            // aapt resource value: 0x7f080070
            public const int settings_device_name = 2131230832;
            // aapt resource value: 0x7f08006f
            public const int settings_device_serial = 2131230831;
            // aapt resource value: 0x7f080074
            public const int settings_facebook = 2131230836;
            // aapt resource value: 0x7f080077
            public const int settings_logout = 2131230839;
            // aapt resource value: 0x7f080072
            public const int settings_mail = 2131230834;
            // aapt resource value: 0x7f080076
            public const int settings_privacy = 2131230838;
            // aapt resource value: 0x7f080071
            public const int settings_service_hotline = 2131230833;
            // aapt resource value: 0x7f080073
            public const int settings_website = 2131230835;
            // aapt resource value: 0x7f080075
            public const int settings_whatsapp = 2131230837;
            // aapt resource value: 0x7f08004d
            public const int statistics_chart_timespan_day = 2131230797;
            // aapt resource value: 0x7f08004e
            public const int statistics_chart_timespan_hour = 2131230798;
            // aapt resource value: 0x7f08004f
            public const int statistics_chart_timespan_minute = 2131230799;
            // aapt resource value: 0x7f08004c
            public const int statistics_chart_timespan_week = 2131230796;
            // aapt resource value: 0x7f08005a
            public const int temperatur_lufteintritt = 2131230810;
            // aapt resource value: 0x7f08005e
            public const int temperature_filter = 2131230814;
            // aapt resource value: 0x7f080080
            public const int temperature_reading = 2131230848;
            // aapt resource value: 0x7f080053
            public const int text_energy = 2131230803;
            // aapt resource value: 0x7f08000a
            public const int token_needed = 2131230730;
            // aapt resource value: 0x7f08000b
            public const int token_needed_description = 2131230731;
            // aapt resource value: 0x7f0800ae
            public const int ventilation_device = 2131230894;
            // aapt resource value: 0x7f0800b8
            public const int ventilation_filter_mail_body_info = 2131230904;
            // aapt resource value: 0x7f0800ba
            public const int ventilation_filter_mail_body_info_filter_select = 2131230906;
            // aapt resource value: 0x7f0800b9
            public const int ventilation_filter_mail_body_info_serial = 2131230905;
            // aapt resource value: 0x7f0800b7
            public const int ventilation_filter_mail_title = 2131230903;
            // aapt resource value: 0x7f0800b6
            public const int ventilation_filter_order_email = 2131230902;
            // aapt resource value: 0x7f0800b4
            public const int ventilation_filter_order_online = 2131230900;
            // aapt resource value: 0x7f0800b5
            public const int ventilation_filter_order_shop = 2131230901;
            // aapt resource value: 0x7f0800b1
            public const int ventilation_info_device = 2131230897;
            // aapt resource value: 0x7f0800b3
            public const int ventilation_info_remote_sensor = 2131230899;
            // aapt resource value: 0x7f0800b2
            public const int ventilation_info_room = 2131230898;
            // aapt resource value: 0x7f080087
            public const int ventilation_mode_info = 2131230855;
            // aapt resource value: 0x7f0800ab
            public const int ventilation_quarter_energie = 2131230891;
            // aapt resource value: 0x7f0800af
            public const int ventilation_room = 2131230895;
            // aapt resource value: 0x7f0800aa
            public const int ventilation_selectedday_energie = 2131230890;
            // aapt resource value: 0x7f0800ac
            public const int ventilation_selectedmonth_energie = 2131230892;
            // aapt resource value: 0x7f0800ad
            public const int ventilation_selectedyear_energie = 2131230893;
            // aapt resource value: 0x7f0800b0
            public const int ventilation_sensor = 2131230896;
            // aapt resource value: 0x7f0800a9
            public const int ventilation_today_energie = 2131230889;
            // aapt resource value: 0x7f08007a
            public const int week = 2131230842;
            // aapt resource value: 0x7f080085
            public const int wlan_communication_lost = 2131230853;
            // aapt resource value: 0x7f08007c
            public const int year = 2131230844;
            // aapt resource value: 0x7f08005b
            public const int zuluft = 2131230811;
        }

        public partial class Style
        {
            // aapt resource value: 0x7f090000
            public const int AppTheme = 2131296256;
            // aapt resource value: 0x7f090003
            public const int LabelTextStyle_Optimal = 2131296259;
            // aapt resource value: 0x7f090004
            public const int LabelTextStyle_Worse = 2131296260;
            // aapt resource value: 0x7f090001
            public const int Splash = 2131296257;
            // aapt resource value: 0x7f090002
            public const int ValueTextStyle = 2131296258;
        }
    }
}
