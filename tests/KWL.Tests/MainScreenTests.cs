/*
 * Runs UI tests of the app's main screen and its top-level screens. Each test starts at the login
 * activity and either reaches the main screen through demo mode or logs in against the service at
 * KWL_SERVICE_URL. It then moves through menu entries, reads the whole screen as text and matches
 * fragments of it. Service seeds state with PUT before a login and reads it back with GET
 * afterwards, while the shared values resolved from TinyIoCContainer show what the app itself
 * holds. The helpers wait for an expected string and then for the device to go idle, so the text
 * read includes the screen's own loads.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using Android.Host;
using Dratelio.KWL.Core;
using Dratelio.KWL.Droid;
using Dratelio.KWL.Droid.Fragments;
using Microsoft.AspNetCore.Builder;
using TinyIoC;
using Xunit;

namespace KWL.Tests
{
    /// <summary>The main screen and its top-level screens, as MainActivity opens them.</summary>
    public partial class AppTests
    {
        /// <summary>
        /// Tapping textView1 on the login activity reaches the main screen without credentials, and
        /// the first screen shown is «LueftungFragment».
        /// </summary>
        private static string Demo()
        {
            Start("Activity: LoginActivity");
            Screen.Tap("textView1");
            Screen.WaitFor("«LueftungFragment»");
            Device.WaitIdle();
            return Screen.Text();
        }

        /// <summary>Logs in with no warnings at the service, so no warning dialog covers the screen.</summary>
        private static string LoginAs(string email, string token)
        {
            // Replaces the service's warning list with an empty one before the app starts.
            Service(HttpMethod.Put, "warnings", "{\"Warnings\":[]}");
            Start("Activity: LoginActivity");
            Login(email, token, "«LueftungFragment»");
            Device.WaitIdle();
            return Screen.Text();
        }

        /// <summary>A request to the service stand-in under the owner's session; the answer's data.</summary>
        private static JsonNode Service(HttpMethod method, string scope, string properties = null)
        {
            // The base address is read on every call, so a test that changes the variable
            // redirects all later requests.
            var url = Environment.GetEnvironmentVariable("KWL_SERVICE_URL") + "/api/mobile/";
            // A fresh client with its own cookie container carries the session cookie from
            // authenticate to the next request, and no session outlives the call.
            using (var client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }))
            {
                var login = new StringContent("{\"email\":\"owner@example.com\",\"token\":\"6f1c2b7e-3d4a-4b8e-9a51-2c7d8e9f0a1b\"}", Encoding.UTF8, "application/json");
                // A failed authentication throws here, not later as missing data.
                client.PostAsync(url + "authenticate", login).Result.EnsureSuccessStatusCode();
                var request = new HttpRequestMessage(method, url + scope);
                // With no properties the request has no body, as for a GET. Otherwise they go
                // wrapped as {"properties": ...}.
                if (properties != null)
                    request.Content = new StringContent("{\"properties\":" + properties + "}", Encoding.UTF8, "application/json");
                // Blocks on the result and returns only the answer's "data" member.
                return JsonNode.Parse(client.SendAsync(request).Result.Content.ReadAsStringAsync().Result)["data"];
            }
        }

        /// <summary>Chooses the menu entry; the screen once it shows and its own load is in.</summary>
        private static string Menu(string id, string expected)
        {
            Screen.Menu(id);
            Screen.WaitFor(expected);
            Device.WaitIdle();
            return Screen.Text();
        }

        [Fact]
        public void TheMainScreenShowsVentilationFirstAndEachMenuEntryItsScreen()
        {
            Demo();

            Menu("menu_temperature", "«TemperaturFragment»");
            Menu("menu_humidity", "«FeuchteFragment»");
            Menu("menu_sensors", "«SensorenFragment»");
            Menu("menu_settings", "Toolbar toolbar: \"Einstellungen\"");
            Menu("menu_ventilation", "«LueftungFragment»");

            // Back from the ventilation screen returns to the settings screen opened before it.
            Screen.Back();
            Assert.Contains("«EinstellungenFragment»", Now());
            Menu("menu_temperature", "«TemperaturFragment»");
            // The row opens a sub-page whose toolbar shows an up arrow, and the "home" menu item
            // goes back to the temperature screen.
            Screen.Tap("liv_raumsoll");
            Assert.Contains("Toolbar toolbar: \"Raumsolltemperatur\" [up: menu home]", Now());
            Screen.Menu("home");
            Assert.Contains("«TemperaturFragment»", Now());
        }

        [Fact]
        public void VentilationShowsTheValuesAndTheSliderSetsTheLevel()
        {
            var screen = LoginAs("owner@example.com", "PORTAL-1234");
            Assert.Contains("TextView tv_volume_value: \"92.5 m³/h\"", screen);
            // The chart shows today; the seed's four points lie six hours apart, the newest now.
            Assert.Contains($"LineChart lineChart: {Math.Min(4, DateTime.Now.Hour / 6 + 1)} points", screen);
            // The seekbar shows its value 3 within the range 0 to 4.
            Assert.Contains("SeekbarView seekbar: 3 of 0…4", screen);
            Assert.Contains("rl_controlMode: \"Betriebsart: Manuell\"", screen);
            Assert.Contains("rl_season: \"Jahreszeit: Winter\"", screen);
            // Commas become dots, so the check passes whichever decimal separator the culture
            // uses.
            Assert.Contains("rl_energy: \"Eingesparte Energie: 310.0 kWh\"", screen.Replace(',', '.'));
            Assert.Contains("ListIconView rl_outsideFilter: \"Außenfilter: ", screen);

            // Waiting for idle lets the level reach the service before it is read back.
            Screen.Select("seekbar", 4);
            Device.WaitIdle();

            // The new level shows both at the service and in the app's shared value.
            Assert.Equal(4, (int)Service(HttpMethod.Get, "ventilation")["VentilationLevel"]);
            Assert.Equal(VentilationLevel.Level4, TinyIoCContainer.Current.Resolve<IVentilationValues>().VentilationLevel.Value.Value);
        }

        [Fact]
        public void InDemoModeTheSliderSetsTheLevel()
        {
            Demo();

            // In demo mode no service is involved, so only the screen and the shared value change.
            Screen.Select("seekbar", 1);

            Assert.Contains("SeekbarView seekbar: 1 of 0…4", Now());
            Assert.Equal(VentilationLevel.Level1, TinyIoCContainer.Current.Resolve<IVentilationValues>().VentilationLevel.Value.Value);
        }

        [Fact]
        public void TheControlModeRowOpensItsPageBeforeTheSeasonIsKnown()
        {
            // The season is cleared before login, and the control-mode row must still open its
            // page with the radio button at index 2 checked.
            Service(HttpMethod.Put, "ventilation", "{\"Season\":null}");
            LoginAs("owner@example.com", "PORTAL-1234");

            Screen.Tap("rl_controlMode");

            Assert.Contains("rb_controlMode#2: [x]", Screen.WaitFor("«OperatingFragment»"));
        }

        [Fact]
        public void TheSliderIsLockedInTheAutomaticMode()
        {
            // Seeds control mode 3 with four modes available. The seekbar then shows disabled, and
            // selecting on it throws ScreenException.
            Service(HttpMethod.Put, "ventilation", "{\"ControlModeData\":{\"available\":[0,1,2,3],\"mode\":3,\"configuration\":null}}");

            var screen = LoginAs("owner@example.com", "PORTAL-1234");

            Assert.Contains("SeekbarView seekbar: 3 of 0…4 (disabled)", screen);
            Assert.Throws<ScreenException>(() => Screen.Select("seekbar", 1));
        }

        [Fact]
        public void TemperatureSetsTheRoomReferenceThroughThePicker()
        {
            LoginAs("owner@example.com", "PORTAL-1234");
            // Waits for the row's text, so the picker opens with the loaded value.
            Menu("menu_temperature", "liv_raumsoll: \"Raumsolltemperatur: 20°C\"");

            Screen.Tap("liv_raumsoll");
            var screen = Screen.WaitFor("WheelPicker wv_picker");
            // From 18 to 25 in steps of 0.5 gives (25 − 18) / 0.5 + 1 = 15 items. The accept entry
            // stays hidden until a selection is made.
            Assert.Contains("WheelPicker wv_picker: [20°C] of 15 (18°C … 25°C)", screen);
            Assert.DoesNotContain("menu_mi_accept", screen);
            // Index 6 is 18 + 6 × 0.5 = 21, which the row and the service show after accept.
            Screen.Select("wv_picker", 6);
            Screen.Menu("menu_mi_accept");
            screen = Screen.WaitFor("«TemperaturFragment»");

            Assert.Contains("liv_raumsoll: \"Raumsolltemperatur: 21°C\"", screen);
            Assert.Equal(21.0, (double)Service(HttpMethod.Get, "temperature")["RoomReference"]["actual"]);
            Assert.Equal(0.5, (double)Service(HttpMethod.Get, "temperature")["RoomReference"]["step"]);
        }

        [Fact]
        public void ThePickerWritesAndReadsItsItemsInTheUsersCulture()
        {
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            // German formatting writes decimals with a comma, so the picker must parse back the
            // text it wrote.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try
            {
                Demo();
                Menu("menu_temperature", "«TemperaturFragment»");
                Screen.Tap("liv_raumsoll");
                Assert.Contains("[20°C] of 15 (18°C … 25°C)", Now());

                // Index 7 is 18 + 7 × 0.5 = 21.5, which must arrive as 21.5 and not be misread
                // because of the comma.
                Screen.Select("wv_picker", 7);
                Screen.Menu("menu_mi_accept");
                Screen.WaitFor("«TemperaturFragment»");

                Assert.Equal(21.5f, TinyIoCContainer.Current.Resolve<ITemperatures>().RoomReference.Value.Actual);
            }
            finally
            {
                // The previous culture is restored even on failure, so later tests keep their
                // formatting.
                CultureInfo.DefaultThreadCurrentCulture = culture;
            }
        }

        [Fact]
        public void HumiditySetsItsMinimumAndMaximum()
        {
            Demo();
            Menu("menu_humidity", "«FeuchteFragment»");
            var humidity = TinyIoCContainer.Current.Resolve<IHumidity>();

            Screen.Tap("liv_min");
            // Index 0 is the range's minimum.
            Screen.Select("wv_picker", 0);
            Screen.Menu("menu_mi_accept");
            Screen.WaitFor("«FeuchteFragment»");
            Screen.Tap("liv_max");
            // Opens another screen while the max picker is showing. Back returns to the picker,
            // and accepting there must still write the maximum.
            Menu("menu_sensors", "«SensorenFragment»");
            Screen.Back();
            Screen.WaitFor("wv_picker");
            Screen.Select("wv_picker", 0);
            Screen.Menu("menu_mi_accept");
            Screen.WaitFor("«FeuchteFragment»");
            var screen = Now();

            // Both values now equal their minimum.
            Assert.Equal(humidity.Min.Value.Min, humidity.Min.Value.Actual);
            Assert.Equal(humidity.Max.Value.Min, humidity.Max.Value.Actual);
            Assert.Contains("liv_max: \"Maximale Luftfeuchte: " + humidity.Max.Value.Min + "%\"", screen);
        }

        [Fact]
        public void ThePickerFindsTheValueOnAFractionalStepAndKeepsTheLastOne()
        {
            // From 30 to 45 in steps of 0.1 gives 151 items. 40.4 lies at index (40.4 − 30) / 0.1
            // = 104, and the fractional step must still locate it.
            Service(HttpMethod.Put, "humidity", "{\"HumidityMin\":{\"min\":30.0,\"max\":45.0,\"step\":0.1,\"actual\":40.4}}");
            LoginAs("owner@example.com", "PORTAL-1234");
            Menu("menu_humidity", "liv_min: \"Minimale Luftfeuchte: 40.4%\"");

            Screen.Tap("liv_min");

            Assert.Contains("WheelPicker wv_picker: [40.4%] of 151 (30% … 45%)", Screen.WaitFor("WheelPicker wv_picker"));
        }

        /// <summary>How many handlers screens of type T hold on the shared value's ValueChanged.</summary>
        private static int Handlers<T>(object value)
        {
            // Reads the private field behind the ValueChanged event. It is null when no handler is
            // attached, and only handlers whose target is a T are counted.
            var handlers = (Delegate)value.GetType().GetField("ValueChanged", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(value);
            return handlers == null ? 0 : handlers.GetInvocationList().Count(d => d.Target is T);
        }

        [Fact]
        public void ScreensHoldOneHandlerOnTheSharedValuesWhileTheyShowAndNoneOnceLeft()
        {
            Demo();
            var level = TinyIoCContainer.Current.Resolve<IVentilationValues>().VentilationLevel;
            var humidity = TinyIoCContainer.Current.Resolve<IHumidity>().Min;
            var zones = TinyIoCContainer.Current.Resolve<ISensors>().Zones;

            // A visit to the season page and back must not add a second handler from
            // «LueftungFragment».
            Screen.Tap("rl_season");
            Screen.WaitFor("«SeasonFragment»");
            Screen.Menu("home");
            Screen.WaitFor("«LueftungFragment»");
            Assert.Equal(1, Handlers<LueftungFragment>(level));
            Menu("menu_humidity", "«FeuchteFragment»");
            Assert.Equal(1, Handlers<FeuchteFragment>(humidity));
            Menu("menu_sensors", "«SensorenFragment»");
            Assert.Equal(1, Handlers<SensorenFragment>(zones));
            Menu("menu_settings", "«EinstellungenFragment»");

            // Once the settings screen shows, none of the three screens keeps a handler.
            Assert.Equal(0, Handlers<LueftungFragment>(level) + Handlers<FeuchteFragment>(humidity) + Handlers<SensorenFragment>(zones));
        }

        [Fact]
        public void SensorsListTheZonesAndTheZoneSpinnerRedrawsTheChart()
        {
            // Zone 0 has no sensors, so the spinner lists zones 1 and 2 (whose types differ).
            Service(HttpMethod.Put, "sensors", "{\"Zones\":{\"sensors\":{\"1\":{\"co2\":null,\"smells\":0,\"rf\":null,\"pm\":null},\"2\":{\"co2\":1,\"smells\":null,\"rf\":null,\"pm\":null},\"3\":{\"co2\":null,\"smells\":null,\"rf\":0,\"pm\":null}}}}");
            LoginAs("owner@example.com", "PORTAL-1234");

            // The list fills after the screen appears, so the text is read again once the device
            // is idle.
            Screen.Menu("menu_sensors");
            var screen = Screen.WaitFor("ListLabelView");
            Device.WaitIdle();
            screen = Screen.Text();
            Assert.Contains("ListLabelView -: \"Bad\"\n        ListIconView -: \"Gerüche: Gut\"", screen);
            Assert.Contains("ListLabelView -: \"Kinderzimmer\"\n        ListIconView -: \"Luftqualität: Schlecht\"", screen);
            Assert.Contains("Spinner spinnerZone: [Bad] of Bad, Kinderzimmer", screen);
            Assert.Contains("TextView tv_volume_label: \"Zusatzsensor\"", screen);

            // Selecting index 1 switches the chart to the second zone, whose sensor type changes
            // the label and the unit.
            Screen.Select("spinnerZone", 1);
            screen = Now();

            Assert.Contains("TextView tv_volume_label: \"Luftqualität\"", screen);
            Assert.Contains("TextView tv_volume_value: \"1250 ppm\"", screen);
            // For example at 14:00 this gives 14 / 6 + 1 = 3 points, and it is capped at 3 for
            // this zone.
            Assert.Contains($"LineChart lineChart: {Math.Min(3, DateTime.Now.Hour / 6 + 1)} points", screen);

            // A zone with a particle sensor shows its particle load.
            Service(HttpMethod.Put, "settings", "{\"ZoneNames\":[{\"Id\":1,\"Name\":\"zone.2\",\"NameValue\":\"3\",\"Type\":1},{\"Id\":2,\"Name\":\"zone.3\",\"NameValue\":\"4\",\"Type\":3}]}");
            // Leaving and reopening the sensors screen makes it load the changed zone types.
            Menu("menu_ventilation", "«LueftungFragment»");
            Menu("menu_sensors", "ListLabelView");
            Screen.Select("spinnerZone", 1);
            Assert.Contains("TextView tv_volume_label: \"Partikelbelastung\"\n        TextView tv_volume_value: \"1250 µg/m³\"", Now());
        }

        [Fact]
        public void TheChartCardFlagsNoServerThatAnswersItsCheck()
        {
            LoginAs("owner@example.com", "PORTAL-1234");
            // A local server on a free port answers only the warnings request with an empty
            // object, and the app is pointed at it through the variable.
            var server = WebApplication.Create();
            server.Urls.Add("http://127.0.0.1:" + TestPlatform.FreePort());
            server.MapGet("/api/mobile/warnings", () => "{}");
            server.StartAsync().Wait();
            Environment.SetEnvironmentVariable("KWL_SERVICE_URL", server.Urls.First());

            var screen = Menu("menu_temperature", "«TemperaturFragment»");
            KwlService.Program.Stop(server);

            // Even so, the chart card shows its graph and no no-connection button.
            Assert.Contains("GraphView graphValue", screen);
            Assert.DoesNotContain("btnNoConnection", screen);
        }

        [Fact]
        public void SettingsShowTheDeviceAndOpenTheContactsAndLogoutDeactivates()
        {
            LoginAs("owner@example.com", "PORTAL-1234");
            var screen = Menu("menu_settings", "tv_device_name");
            Assert.Contains("TextView tv_device_name: \"WS 170\"", screen);
            Assert.Contains("TextView tv_device_serial: \"430-1237-1234\"", screen);
            Assert.Contains("TextView tv_app_version: \"1.0\"", screen);

            // Each tap starts an activity outside the app. Device.OutsideIntents records them in
            // order as action and data.
            Screen.Tap("rl_serviceHotline");
            Screen.Tap("rl_mail");
            Screen.Tap("liv_bedienungsanleitung");
            Assert.Equal(new[] { "DIAL tel:+490000000000", "SEND message/rfc822 EMAIL=info@vendor.example", "VIEW http://manual.example/ws170.pdf" },
                Device.OutsideIntents.Select(i => i.ToString()));

            // Logging out returns to the login activity and clears activation.
            Screen.Tap("bt_logout");
            Screen.WaitFor("Activity: LoginActivity");
            Assert.False(TinyIoCContainer.Current.Resolve<IActivationManager>().Activated);
        }

        [Fact]
        public void ResidentsAndTheServicePlatformSeeTheirRowsReadOnly()
        {
            // This user's filter row is tappable but disabled, and the energy row is absent.
            var screen = LoginAs("resident@example.com", "PORTAL-9012");
            Assert.Contains("ListIconView rl_deviceFilter: \"Gerätefilter: ", screen);
            // The substring starts at the device filter row, so the check applies to that row and
            // what follows it.
            Assert.Contains("(tap) (disabled)", screen.Substring(screen.IndexOf("rl_deviceFilter")));
            Assert.DoesNotContain("rl_energy", screen);
            screen = Menu("menu_temperature", "liv_raummax");
            Assert.Contains("liv_raummax: \"Max. Raumtemperatur: 26°C\" (tap) (disabled)", screen);
            Assert.Contains("liv_raumsoll: \"Raumsolltemperatur: 20°C\" [icon", screen);

            // Deactivates first, so the second login starts from the login screen.
            TinyIoCContainer.Current.Resolve<IActivationManager>().Deactivate();
            LoginAs("service@example.com", "PORTAL-3456");
            screen = Menu("menu_humidity", "liv_min");
            Assert.Contains("liv_min: \"Minimale Luftfeuchte: 40%\" (tap) (disabled)", screen);
            Assert.Contains("liv_max: \"Maximale Luftfeuchte: 55%\" (tap) (disabled)", screen);
        }

        [Fact]
        public void EachUnreadWarningShowsOverTheMainScreenAndOkMarksItRead()
        {
            Start("Activity: LoginActivity");
            // Login waits until the first unread warning's dialog title appears.
            var screen = Login("owner@example.com", "PORTAL-1234", "Title: \"Filter change due\"");
            Device.WaitIdle();
            // Exactly one line reads "Dialog:", so only one dialog is open.
            Assert.Single(Screen.Text().Split('\n'), l => l == "Dialog:");
            // The next poll, 20 s on, shows no second dialog over the open one.
            System.Threading.Thread.Sleep(20000);
            Device.WaitIdle();
            Assert.Single(Screen.Text().Split('\n'), l => l == "Dialog:");

            // The positive button marks the warning read, and the next unread one then shows.
            Screen.Dialog("positive");
            Screen.WaitFor("Title: \"Frost protection active\"");
            Device.WaitIdle();
            Assert.Single(Screen.Text().Split('\n'), l => l == "Dialog:");
            Screen.Dialog("positive");
            Device.WaitIdle();

            Assert.DoesNotContain("Dialog:", Screen.Text());
            // Both warnings are now read, so the service lists none.
            Assert.Empty(Service(HttpMethod.Get, "warnings")["Warnings"].AsArray());
        }
    }
}
