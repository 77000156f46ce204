/*
 * Drives the Android app end to end and checks the screen's text dump, the tags recorded by
 * OneSignal.Current and the objects the app left in TinyIoCContainer.Current. Each test starts the
 * app through Start and then acts on it with Screen taps, typing, checks and dialog buttons. xUnit
 * builds a new AppTests for every test, so the constructor and Dispose wrap each test with its own
 * service host and environment variable. Start stops the running app and empties the container
 * before each launch, so the app's startup registers everything again. Data stored in the
 * database, such as an activation, carries over from one start to the next.
 */
using System;
using System.Linq;
using Android.Host;
using Android.Support.V7.App;
using Com.OneSignal;
using Dratelio.KWL.Core;
using Dratelio.KWL.Droid;
using Microsoft.AspNetCore.Builder;
using TinyIoC;
using Xunit;

namespace KWL.Tests
{
    /// <summary>
    /// The app on the stand-in device, used through its screen, with the service stand-in on a
    /// free loopback port (KWL_SERVICE_URL). The database is the test run's (one connection per
    /// process); each test starts with the device not activated.
    /// </summary>
    public partial class AppTests : IDisposable
    {
        /// <summary>
        /// The host started in the constructor; it is kept so Dispose can stop it.
        /// </summary>
        private readonly WebApplication _service;

        public AppTests()
        {
            // Productive mode, with stored values and the activation wiped, so every test begins
            // at the login.
            TestPlatform.Load(true);
            // FreePort only finds a port that is free at this moment; the service then binds it
            // straight away.
            var url = "http://127.0.0.1:" + TestPlatform.FreePort();
            _service = KwlService.Program.Start(url);
            // Set only after the service is running, so any app start in the test reaches this
            // host.
            Environment.SetEnvironmentVariable("KWL_SERVICE_URL", url);
        }

        public void Dispose()
        {
            // The crash list is read before the device stops, and the assertion comes last, so the
            // service and the variable are cleaned up even when it fails.
            var crashes = Device.Crashes;
            Device.Stop();
            Device.WaitIdle(100);
            // Cleared so later code does not reach a host that has already stopped.
            Environment.SetEnvironmentVariable("KWL_SERVICE_URL", null);
            KwlService.Program.Stop(_service);
            Assert.Empty(crashes);
        }

        /// <summary>A new start of the app's process: empty container, then the device starts it.</summary>
        private static string Start(string expected)
        {
            // Letting the previous app finish its queued work first keeps it from running against
            // the new container.
            Device.Stop();
            Device.WaitIdle(100);
            // Empties the container so the app's own startup registers it again, as a real process
            // start would; the database keeps its data.
            TinyIoCContainer.Current.Dispose();
            Device.Start(typeof(AndroidApplication).Assembly);
            // Returns the screen text once it contains the expected marker.
            return Screen.WaitFor(expected);
        }

        /// <summary>The screen once the UI work of the last action has run.</summary>
        private static string Now()
        {
            Device.WaitIdle(100);
            return Screen.Text();
        }

        private static string Login(string email, string token, string expected)
        {
            // The button is enabled only when both fields hold text, so both are typed before the
            // tap.
            Screen.Type("identification", email);
            Screen.Type("code", token);
            Screen.Tap("openKWLButton");
            return Screen.WaitFor(expected);
        }

        [Fact]
        public void StartWithoutActivationShowsTheLogin()
        {
            // Nothing has been typed yet, so the button is disabled.
            var screen = Start("Activity: LoginActivity");

            Assert.Contains("Button openKWLButton: \"Öffnen\" (disabled)", screen);
            Assert.Equal("unauthorized", OneSignal.Current.SentTags["state"]);
        }

        [Fact]
        public void LoginOpensTheMainScreenWithDataAndARefusedOneShowsTheError()
        {
            Start("Activity: LoginActivity");

            // The service refuses this token; "Title:" is the wait marker because the error
            // arrives as a dialog with a title.
            var screen = Login("owner@example.com", "WRONG", "Title:");
            Assert.Contains("Title: \"Anmeldung fehlgeschlagen\"", screen);
            // Confirms the dialog; the screen after that must show no dialog left.
            Screen.Dialog("positive");
            Assert.DoesNotContain("Dialog:", Now());

            // The accepted token logs in as owner; the designation and tags checked below come
            // from that login.
            screen = Login("owner@example.com", "PORTAL-1234", "Activity: MainActivity");
            Assert.Contains("Menu: menu_ventilation \"Lüftung\"", screen);
            Assert.True(AndroidApplication.ProductiveMode);
            Assert.Equal(UserRole.Owner, AndroidApplication.CurrentUserRole);
            Assert.Equal("WS 170", TinyIoCContainer.Current.Resolve<ISettings>().DeviceDesignation.Value);
            Assert.Equal("authorized", OneSignal.Current.SentTags["state"]);
            Assert.Equal("owner@example.com", OneSignal.Current.SentTags["email"]);
        }

        [Fact]
        public void TheLoginButtonIsEnabledOnlyWhenBothFieldsHoldText()
        {
            Start("Activity: LoginActivity");

            Screen.Type("identification", "owner@example.com");
            // One filled field is not enough.
            Assert.Contains("openKWLButton: \"Öffnen\" (disabled)", Now());
            Screen.Type("code", "PORTAL-1234");
            Assert.DoesNotContain("(disabled)", Now());
            // Emptying a field disables the button again.
            Screen.Type("identification", "");
            Assert.Contains("openKWLButton: \"Öffnen\" (disabled)", Now());
        }

        [Fact]
        public void TheFieldIconOpensTheHelpPageAndATapClosesIt()
        {
            Start("Activity: LoginActivity");

            // Tapping the field itself does not open the help; only its icon does.
            Screen.Tap("identification");
            Assert.DoesNotContain("InfoFragment", Now());

            Screen.Tap("code:icon");
            var screen = Now();
            Assert.Contains("InfoFragment", screen);
            // The help page for the code field is titled "Token".
            Assert.Contains("TextView tv_name: \"Token\"", screen);
            Assert.Contains("Registrierung Ihres Geräts per E-Mail", screen);

            // Tapping the description closes the page and returns to the login.
            Screen.Tap("tv_description");
            screen = Now();
            Assert.DoesNotContain("InfoFragment", screen);
            Assert.Contains("Activity: LoginActivity", screen);
        }

        [Fact]
        public void DemoStartOpensTheMainScreenWithTheDemoValues()
        {
            Start("Activity: LoginActivity");

            // This label starts demo mode without a login.
            Screen.Tap("textView1");
            Screen.WaitFor("Activity: MainActivity");
            // Waits for the device to go idle before the container is read.
            Device.WaitIdle();

            // Demo mode is not productive, runs as administrator and fills the container with the
            // demo values checked here.
            Assert.False(AndroidApplication.ProductiveMode);
            Assert.Equal(UserRole.Administrator, AndroidApplication.CurrentUserRole);
            Assert.Equal("demomode", OneSignal.Current.SentTags["state"]);
            var container = TinyIoCContainer.Current;
            Assert.Equal("Dratelio WS 170", container.Resolve<ISettings>().DeviceDesignation.Value);
            Assert.Equal(VentilationLevel.Level3, container.Resolve<IVentilationValues>().VentilationLevel.Value.Value);
            var controlMode = container.Resolve<IVentilationValues>().ControlMode.Value;
            Assert.Equal(ControlMode.Manual, controlMode.ControlMode);
            Assert.Equal(14, controlMode.AutoTimeConfiguration.TimeConfigurations.Length);
            Assert.Equal(20f, container.Resolve<ITemperatures>().RoomReference.Value.Actual);
            Assert.Equal(4, container.Resolve<ISettings>().ZoneNames.Value.Count());
        }

        [Fact]
        public void TheContactFormChecksItsFieldsAndPrivacyAndSendsTheMail()
        {
            Start("Activity: LoginActivity");
            Screen.Tap("helpLabel");
            Screen.WaitFor("Activity: ContactActivity");

            // A surname of spaces counts as empty and is marked with border_error, while the
            // filled first name keeps the plain border.
            Screen.Type("contact_editTextSurname", "   ");
            Screen.Type("contact_editTextFirstName", "Erika");
            Screen.Tap("buttonSend");
            var screen = Now();
            Assert.Contains("Title: \"Bitte füllen Sie alle Pflichtfelder aus.\"", screen);
            Assert.Contains("contact_editTextSurname: \"   \" [background border_error]", screen);
            Assert.Contains("contact_editTextFirstName: \"Erika\" [background border]", screen);
            // Fields left empty are marked as well; the hint is still shown.
            Assert.Contains("contact_editTextZip: \"\" (hint \"PLZ\") [background border_error]", screen);
            Screen.Dialog("positive");

            Screen.Type("contact_editTextSurname", "Muster");
            // Fills the remaining required fields; Email gets an address-shaped value and the
            // others get "1".
            foreach (var field in new[] { "Street", "StreetNr", "Zip", "City", "Email", "Phone", "Serial" })
                Screen.Type("contact_editText" + field, field == "Email" ? "erika@example.com" : "1");
            Screen.Tap("buttonSend");
            screen = Now();
            // With every field valid, the privacy consent is the next check, and the field error
            // borders are gone.
            Assert.Contains("Message: \"Bitte stimmen Sie der Datenschutzerklärung zu.\"", screen);
            Assert.DoesNotContain("border_error", screen);
            Screen.Dialog("positive");

            // With consent given the mail reaches the service, which records it in Mails.
            Screen.Check("cb_privacy");
            Screen.Tap("buttonSend");
            Assert.Contains("Title: \"Vielen Dank\"", Screen.WaitFor("Title:"));
            var mail = KwlService.Program.Mails.Last();
            Assert.Equal("Muster", (string)mail["Surname"]);
            // The language sent is the app's language.
            Assert.Equal("de", (string)mail["Lang"]);
            Screen.Dialog("positive");

            // The privacy link opens an outside intent whose address ends in /Static/Privacy.
            Screen.Tap("info_privacy");
            Assert.Contains(Device.OutsideIntents, i => i.Data.ToString().EndsWith("/Static/Privacy"));
            // Back leaves the contact screen for the login.
            Screen.Back();
            Assert.Contains("Activity: LoginActivity", Now());
        }

        [Fact]
        public void ASendThatTheServiceDoesNotTakeShowsTheErrorDialog()
        {
            // Points the app at a fresh free port where nothing listens, so the send fails;
            // Dispose clears the variable afterwards.
            Environment.SetEnvironmentVariable("KWL_SERVICE_URL", "http://127.0.0.1:" + TestPlatform.FreePort());
            Start("Activity: LoginActivity");
            Screen.Tap("helpLabel");
            Screen.WaitFor("Activity: ContactActivity");
            // Every required field gets a value and consent is checked, so the send is actually
            // attempted.
            foreach (var field in new[] { "Surname", "FirstName", "Street", "StreetNr", "Zip", "City", "Email", "Phone", "Serial" })
                Screen.Type("contact_editText" + field, "x");
            Screen.Check("cb_privacy");

            Screen.Tap("buttonSend");
            var screen = Screen.WaitFor("Title:");

            Assert.Contains("Title: \"Fehler\"", screen);
            // The newline straight after the label means no "(disabled)" suffix, so the button is
            // usable again after the failure.
            Assert.Contains("Button buttonSend: \"Absenden\"\n", screen);
        }

        [Fact]
        public void StartWhenActivatedAuthenticatesAndOpensTheMainScreen()
        {
            // The first start logs in so that an activation is stored for the next start.
            Start("Activity: LoginActivity");
            Login("technician@example.com", "PORTAL-5678", "Activity: MainActivity");
            // Cleared so the assertion below can show that the second start sets the flag again.
            AppCompatDelegate.CompatVectorFromResourcesEnabled = false;

            // The container is emptied, but the stored activation remains, so this start goes
            // straight to the main screen.
            Start("Activity: MainActivity");
            Device.WaitIdle();

            Assert.True(AppCompatDelegate.CompatVectorFromResourcesEnabled);
            Assert.True(TinyIoCContainer.Current.Resolve<IAuthenticationManager>().Authenticated);
            Assert.Equal(UserRole.Technician, AndroidApplication.CurrentUserRole);
        }
    }
}
