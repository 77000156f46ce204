/*
 * Tests the pages that the rows of the Ventilation screen open by tapping views by id and reading
 * the screen back as text lines. Open and AwayAndBack pair each tap, or each outside activity,
 * with a wait for a marker string, so every assertion runs only after the page is shown.
 * ControlModeAtService reads the control mode stored at the service, so a tap is checked both on
 * screen and at the service. Several tests end by leaving a page and expecting Handlers to report
 * zero for that page type on the shared ventilation values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using Android.Host;
using Android.Widget;
using Dratelio.KWL.Core;
using Dratelio.KWL.Droid;
using Dratelio.KWL.Droid.CoreHelper;
using Dratelio.KWL.Droid.Fragments;
using Dratelio.KWL.Droid.Fragments.Ventilation;
using TinyIoC;
using Xunit;

namespace KWL.Tests
{
    /// <summary>The pages that the rows of the Ventilation screen open.</summary>
    public partial class AppTests
    {
        /// <summary>
        /// Taps the row, waits for the expected text and then for 100 ms of idle, and returns the
        /// whole screen text.
        /// </summary>
        private static string Open(string row, string expected)
        {
            Screen.Tap(row);
            Screen.WaitFor(expected);
            Device.WaitIdle(100);
            return Screen.Text();
        }

        /// <summary>
        /// Reads the ControlModeData node of the service's ventilation data, so a test sees what a
        /// tap actually sent.
        /// </summary>
        private static JsonNode ControlModeAtService() => Service(HttpMethod.Get, "ventilation")["ControlModeData"];

        /// <summary>Another app's screen.</summary>
        private class OtherApp : Android.App.Activity
        {
        }

        /// <summary>Another app covers the main screen and is left with Back: the page shown
        /// resumes on its views.</summary>
        private static string AwayAndBack(string expected)
        {
            // Started from the current activity, so it covers the main screen.
            AndroidApplication.CurrentActivity.StartActivity(typeof(OtherApp));
            Screen.WaitFor("Activity: OtherApp");
            Screen.Back();
            Screen.WaitFor(expected);
            // Returns the text of the page that resumed.
            return Now();
        }

        [Fact]
        public void TheControlModeListShowsTheModesAndChoosingOneSetsIt()
        {
            LoginAs("owner@example.com", "PORTAL-1234");
            var screen = Open("rl_controlMode", "«OperatingFragment»");
            Assert.Contains("Toolbar toolbar: \"Betriebsart\" [up: menu home]", screen);
            // Keeps each title line from its first quote on, so the titles are compared with their
            // quotes.
            var titles = screen.Split('\n').Where(l => l.Contains("tv_controlModeTitle")).Select(l => l.Substring(l.IndexOf('"'))).ToArray();
            Assert.Equal(new[] { "\"Aus\"", "\"Manuell\"", "\"Zeitprogramm\"", "\"Automatik (Sensor)\"" }, titles);
            Assert.Contains("RadioButton rb_controlMode#2: [x]", screen);
            // A single footer line after resuming shows that the page's views were not added a
            // second time.
            Assert.Single(AwayAndBack("«OperatingFragment»").Split('\n'), l => l.Contains("tv_footer"));

            Screen.Tap("tv_controlModeTitle#4");
            Device.WaitIdle();
            // Choosing the fourth title stores value 3 at the service.
            Assert.Equal(3, (int)ControlModeAtService()["mode"]);
            Assert.Contains("RadioButton rb_controlMode#4: [x]", Screen.Text());

            // The help icon of the fourth row opens the detail page of that mode.
            Open("iv_controlModeHelp#4", "«ControlModeDetailFragment»");
            Assert.Contains("TextView tv_name: \"Automatik (Sensor)\"", Screen.Text());
            Screen.Tap("tv_description");
            Screen.WaitFor("«OperatingFragment»");
            Screen.Menu("home");
            // The main screen's row summary reflects the newly chosen mode.
            Assert.Contains("rl_controlMode: \"Betriebsart: Automatik (Sensor)\"", Screen.WaitFor("«LueftungFragment»"));
        }

        [Fact]
        public void TheTimeProgramEditsItsSlotsAndAcceptSetsTheTimeProgramMode()
        {
            LoginAs("owner@example.com", "PORTAL-1234");
            Open("rl_controlMode", "«OperatingFragment»");
            var screen = Open("tv_controlModeTitle#3", "«TimeProgramFragment»");
            Assert.DoesNotContain("fromListItem", screen);
            Assert.Equal(2, screen.Split('\n').Count(l => l.Contains("timeSlotItem")));

            // Switching to individual days raises the slot items from two to eight, and "Sonntag"
            // appears among them.
            Screen.Check("switch1");
            screen = Now();
            Assert.Contains("\"Sonntag\"", screen);
            Assert.Equal(8, screen.Split('\n').Count(l => l.Contains("timeSlotItem")));

            Open("timeSlotItem#1", "«TimeSlotManipulationFragment»");
            // The chosen level 2 is expected later as the period's level at the service.
            Screen.Select("seekbarUnit", 2);
            Screen.Tap("fromListItem");
            // The time picker refuses 07:10 with ScreenException and accepts 07:15.
            Assert.Throws<ScreenException>(() => Screen.Time("wp_temp_low", new TimeSpan(7, 10, 0)));
            Screen.Time("wp_temp_low", new TimeSpan(7, 15, 0));
            Screen.Tap("toListItem");
            Screen.Time("wp_temp_high", new TimeSpan(9, 30, 0));
            Screen.Menu("home");
            Assert.Contains("timeSlotItem#1: \"07:15 – 09:30: ", Screen.WaitFor("«TimeProgramFragment»"));
            // Accepting sends the edited configuration together with mode 2.
            Screen.Menu("menu_mi_accept");
            Device.WaitIdle();

            var data = ControlModeAtService();
            Assert.Equal(2, (int)data["mode"]);
            Assert.True((bool)data["configuration"]["individual"]);
            var period = data["configuration"]["times"][0]["periods"][0];
            Assert.Equal(2, (int)period["level"]);
            Assert.EndsWith("T07:15:00", (string)period["start"]);
            Assert.EndsWith("T09:30:00", (string)period["end"]);

            Screen.Menu("home");
            Screen.WaitFor("«OperatingFragment»");
            // After leaving the page, no TimeProgramFragment handler may remain on ControlMode.
            Assert.Equal(0, Handlers<TimeProgramFragment>(TinyIoCContainer.Current.Resolve<IVentilationValues>().ControlMode));
        }

        [Fact]
        public void ARecycledControlModeRowShowsAndSendsOnlyTheModeItNowShows()
        {
            LoginAs("owner@example.com", "PORTAL-1234");
            var activity = AndroidApplication.CurrentActivity;
            var data = TinyIoCContainer.Current.Resolve<IVentilationValues>().ControlMode;
            var sent = new List<ControlMode>();
            ((IInternalObservableProperty<ControlModeData>)data).ValueTriedToSet += (sender, e) => sent.Add(e.Data.ControlMode);
            // The adapter is built directly, with the list Manual, Off, AutoSensor, so that rows
            // can be rebound by hand.
            var adapter = new ControlModeAdapter(activity, new List<ControlMode> { ControlMode.Manual, ControlMode.Off, ControlMode.AutoSensor }, activity.FragmentManager, false);
            adapter.setControlModeData(data);
            Android.Views.View row = null;
            // GetView runs on the UI thread. Its row is reused for the later positions.
            activity.RunOnUiThread(() => row = adapter.GetView(0, null, null));
            var radio = row.FindViewById<RadioButton>(Resource.Id.rb_controlMode);
            // Position 0 (Manual) is checked, which matches the current mode.
            Assert.True(radio.Checked);

            // The list scrolls and hands the row of "Manuell" over to "Aus".
            activity.RunOnUiThread(() => adapter.GetView(1, row, null));
            // After the row is rebound to Off, the same radio button is unchecked, so the recycled
            // row does not keep the old check.
            Assert.False(radio.Checked);
            // The help icon now opens the page for Off. Exactly one back-stack entry is created.
            activity.RunOnUiThread(() => row.FindViewById<ImageView>(Resource.Id.iv_controlModeHelp).PerformClick());
            Screen.WaitFor("«ControlModeDetailFragment»");
            Assert.Contains("TextView tv_name: \"Aus\"", Now());
            Assert.Equal(1, activity.FragmentManager.BackStackEntryCount);
            Screen.Back();
            Screen.WaitFor("«LueftungFragment»");

            // Rebinding to AutoSensor and clicking happen in one UI-thread step.
            activity.RunOnUiThread(() => { adapter.GetView(2, row, null); row.PerformClick(); });
            Device.WaitIdle();
            // Only AutoSensor was tried: no value is left over from the row's earlier modes.
            Assert.Equal(new[] { ControlMode.AutoSensor }, sent);
            Assert.Equal(3, (int)ControlModeAtService()["mode"]);
        }

        [Fact]
        public void TheHolidaysOfAGsxUnitArePickedWithTheDatePicker()
        {
            Demo();
            Open("rl_controlMode", "«OperatingFragment»");
            Open("tv_controlModeTitle#3", "«TimeProgramFragment»");

            // On this unit the from item opens a date dialog instead of a time picker.
            Screen.Tap("fromListItem");
            Assert.Contains("Dialog:", Now());
            Screen.Date("any", new DateTime(2026, 12, 24));
            Screen.Menu("menu_mi_accept");
            Device.WaitIdle();

            // Checked in the core's own value rather than at the service.
            var data = TinyIoCContainer.Current.Resolve<IVentilationValues>().ControlMode.Value;
            Assert.Equal(ControlMode.AutoTime, data.ControlMode);
            Assert.Equal(new DateTime(2026, 12, 24), data.AutoTimeConfiguration.FerienStart);
        }

        [Fact]
        public void SeasonSetsSummerAndItsInfoIconsOpenTheirPages()
        {
            LoginAs("owner@example.com", "PORTAL-1234");
            var screen = Open("rl_season", "«SeasonFragment»");
            Assert.Contains("RadioButton rb_winter: [x]", screen);

            Screen.Tap("rl_sommer");
            Device.WaitIdle();
            // Summer is stored at the service as season 1.
            Assert.Equal(1, (int)Service(HttpMethod.Get, "ventilation")["Season"]["season"]);
            Assert.Contains("RadioButton rb_sommer: [x]", Screen.Text());

            AwayAndBack("«SeasonFragment»");
            Assert.Contains("TextView tv_name: \"Sommerbetrieb\"", Open("iv_sommerinfo", "«ControlModeDetailFragment»"));
            Screen.Tap("tv_description");
            Screen.WaitFor("«SeasonFragment»");
            // The bypass icon also opens a detail page. The wait is for its tv_name line.
            Assert.Contains("«ControlModeDetailFragment»", Open("rl_bypass:icon", "tv_name"));

            Screen.Back();
            Screen.WaitFor("«SeasonFragment»");
            Screen.Menu("home");
            Screen.WaitFor("«LueftungFragment»");
            // After leaving the page, no SeasonFragment handler may remain on Season.
            Assert.Equal(0, Handlers<SeasonFragment>(TinyIoCContainer.Current.Resolve<IVentilationValues>().Season));
        }

        [Fact]
        public void InDemoModeSeasonIsSetAndARefusedSetShowsTheUnitsSeasonAgain()
        {
            Demo();
            Open("rl_season", "«SeasonFragment»");
            var season = TinyIoCContainer.Current.Resolve<IVentilationValues>().Season;

            // The next set is refused. The value stays Winter and the radio button returns to
            // winter.
            Backend.Reject();
            Screen.Tap("rl_sommer");
            Device.WaitIdle();
            Assert.Equal(Season.Winter, season.Value.Season);
            Assert.Contains("RadioButton rb_winter: [x]", Screen.Text());

            // A second tap succeeds, so the refusal applied only once.
            Screen.Tap("rl_sommer");
            Device.WaitIdle();
            Assert.Equal(Season.Summer, season.Value.Season);
        }

        [Fact]
        public void EnergyListsThePeriodsAndTheResolutionSpinnerReloadsThem()
        {
            LoginAs("owner@example.com", "PORTAL-1234");
            var screen = Open("rl_energy", "liv_summary");
            Assert.Contains("Spinner spinner: [Tag] of Tag, Monat, Jahr", screen);
            // Commas become dots, so the check does not depend on a decimal comma.
            Assert.Contains("liv_summary: \"Summe des Tages: 3.5 kWh\"", screen.Replace(',', '.'));
            Assert.Contains("TextView tv_volume_value: \"42 Watt\"", screen);

            // Index 2 picks "Jahr", the third resolution.
            Screen.Select("spinner", 2);
            screen = Now().Replace(',', '.');

            Assert.Contains("liv_summary: \"Summe des Jahres: 1355.5 kWh\"", screen);
            // The year view lists four period rows with a kWh value.
            Assert.Equal(4, screen.Split('\n').Count(l => l.Contains("ListIconView -:") && l.Contains(" kWh\"")));

            Screen.Back();
            Screen.WaitFor("«LueftungFragment»");
            // Reloads after the page is gone. The test expects no crash from updates reaching it.
            TinyIoCContainer.Current.Resolve<IRemoteManager>().LoadAsync(Scope.Ventilation).Wait();
            Device.WaitIdle();
            Assert.Empty(Device.Crashes);
        }

        [Fact]
        public void TheFilterPageOrdersOnlineOrByMailWithTheSerialNumber()
        {
            LoginAs("owner@example.com", "PORTAL-1234");
            var screen = Open("rl_deviceFilter", "«FilterFragment»");
            Assert.Contains("Toolbar toolbar: \"Gerätefilter\" [up: menu home]", screen);
            Assert.Contains("Der Gerätefilter reinigt die Luft", screen);

            Screen.Tap("bt_order");
            Assert.Contains("Title: \"Filter bestellen\"", Now());
            Screen.Tap("ll_order_online");
            Screen.Tap("bt_order");
            Screen.Tap("ll_order_email");

            // The first outside intent opens the shop page, and the second sends the order mail.
            var intents = Device.OutsideIntents.Select(i => i.ToString()).ToArray();
            Assert.Equal("VIEW http://shop.vendor.example", intents[0]);
            Assert.StartsWith("SEND message/rfc822 EMAIL=sales@vendor.example SUBJECT=Filterbestellung TEXT=", intents[1]);
            // The mail text carries the unit's serial number.
            Assert.Contains("430-1237-1234", intents[1]);
        }

        [Fact]
        public void InWinterThePreventilationModesCannotBeChosen()
        {
            // The service value is set before login, so the app loads this list of available
            // modes.
            Service(HttpMethod.Put, "ventilation", "{\"ControlModeData\":{\"available\":[0,1,4,5],\"mode\":1,\"configuration\":null}}");
            LoginAs("owner@example.com", "PORTAL-1234");
            Open("rl_controlMode", "«OperatingFragment»");

            Screen.Tap("tv_controlModeTitle#3");
            Screen.Tap("tv_controlModeTitle#4");
            Device.WaitIdle();

            // Neither tap changed the value at the service or the checked row.
            Assert.Equal(1, (int)ControlModeAtService()["mode"]);
            Assert.Contains("RadioButton rb_controlMode#2: [x]", Screen.Text());
        }

        [Fact]
        public void OnA75UnitTheRowAndTheListShowTheSameShiftedMode()
        {
            // Set before login, so the app loads the designation together with the mode.
            Service(HttpMethod.Put, "settings", "{\"DeviceDesignation\":\"KWL 75\"}");
            Service(HttpMethod.Put, "ventilation", "{\"ControlModeData\":{\"available\":[0,1,2,3,4],\"mode\":2,\"configuration\":null}}");
            var screen = LoginAs("owner@example.com", "PORTAL-1234");
            // On this designation, service mode 2 is shown as "Automatik (Sensor)".
            Assert.Contains("rl_controlMode: \"Betriebsart: Automatik (Sensor)\"", screen);

            screen = Open("rl_controlMode", "«OperatingFragment»");
            // The list checks row 4, the same mode that the summary row names.
            Assert.Contains("RadioButton rb_controlMode#4: [x]", screen);
            Screen.Tap("tv_controlModeTitle#5");
            Device.WaitIdle();

            // Tapping row 5 stores value 3 at the service.
            Assert.Equal(3, (int)ControlModeAtService()["mode"]);
        }
    }
}
