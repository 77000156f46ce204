/*
 * Tests the KWL core outside the app. TestPlatform supplies the platform side and fills
 * TinyIoCContainer.Current through CoreLoader.Load. CoreTests reloads the container at the start
 * of each test and drives the managers against MemoryCommunicationClient. That client gives out
 * queued answers in order and records each request as method (Item1), path (Item2) and JSON body
 * (Item3). Because answers are consumed in order, each test queues exactly the answers its calls
 * will take and then checks the recorded requests. The last test runs DratelioCommunicationClient
 * against a real HttpListener on a loopback port.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Dratelio.KWL.Core;
using Newtonsoft.Json.Linq;
using Prinemex.PCL.Core.Network;
using BusinessResult = Prinemex.PCL.Core.Utils.BusinessResult;
using SQLite.Net.Interop;
using SQLite.Net.Platform.XamarinAndroid;
using TinyIoC;
using Xunit;

namespace KWL.Tests
{
    /// <summary>
    /// The platform side that the app registers: configuration, network and SQLite platform. The
    /// database lives in a home folder of the test run's own, set once per process.
    /// </summary>
    internal class TestPlatform : IPlatformConfiguration, INetworkConnection
    {
        /// <summary>
        /// The initializer runs no later than the first use of Home, so the folder is created and
        /// HOME is set once per process before any database path is read.
        /// </summary>
        public static readonly string Home = CreateHome();

        /// <summary>
        /// Settable so a test can switch between productive and demo storage on a loaded container.
        /// </summary>
        public bool ProductiveMode { get; set; }
        public string DataDirectory => Home;
        public string Language => "de";
        public NetworkConnectionType NetworkConnectionType => NetworkConnectionType.UNKNOWN;

        private static string CreateHome()
        {
            // A new uniquely named folder under the temp directory; HOME is set to the same
            // folder, so code that goes by that variable stores its files there.
            var home = Directory.CreateTempSubdirectory("kwl-home-").FullName;
            Environment.SetEnvironmentVariable("HOME", home);
            return home;
        }

        /// <summary>
        /// Fills the container as the app does; unless asked to keep them, stored values and the
        /// activation are wiped first.
        /// </summary>
        public static TestPlatform Load(bool productive, bool keepData = false)
        {
            // The same object is registered for both interfaces as an instance, so changing
            // ProductiveMode later is seen by every resolved manager.
            var platform = new TestPlatform { ProductiveMode = productive };
            // Empties the container first so no registration from an earlier test or app start
            // remains.
            TinyIoCContainer.Current.Dispose();
            CoreLoader.Load(c =>
            {
                c.Register<IPlatformConfiguration>(platform);
                c.Register<INetworkConnection>(platform);
                // Interface to implementation, so this is one shared instance.
                c.Register<ISQLitePlatform, SQLitePlatformAndroidN>();
            });
            if (!keepData)
            {
                // Resolved from the newly filled container, so the deactivation acts on the fresh
                // managers.
                Resolve<IActivationManager>().Deactivate();
            }
            return platform;
        }

        public static T Resolve<T>() where T : class => TinyIoCContainer.Current.Resolve<T>();

        public static int FreePort()
        {
            // Port 0 lets the system pick a free port; after the listener stops, the port is free
            // but not reserved, so the caller should bind it soon.
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    public class CoreTests
    {
        /// <summary>
        /// Resolved on every use, so after a Load it refers to whatever the new container returns.
        /// </summary>
        private static MemoryCommunicationClient Memory => TestPlatform.Resolve<MemoryCommunicationClient>();

        /// <summary>
        /// A null answer queues a response with no body; otherwise the value is turned into JSON,
        /// so Answer(true) queues a 200 whose body is true.
        /// </summary>
        private static void Answer(object data, HttpStatusCode status = HttpStatusCode.OK) => Memory.EnqueueResponse(status, data == null ? null : JToken.FromObject(data));

        private static async Task Activate()
        {
            // The answer for a successful activation; user_role 4 is read as the owner role, as
            // the activation test below asserts.
            Answer(new { token_guid = "secret-1", mail = "owner@example.com", user_role = 4 });
            Assert.False((await TestPlatform.Resolve<IActivationManager>().ActivateAsync("owner@example.com", "PORTAL-1234")).IsFaulted);
            // Clears the log so that tests count only their own requests.
            Memory._requestQueue.Clear();
        }

        [Fact]
        public async Task ActivationStoresNameTokenAndRoleAndDeactivateWipesThem()
        {
            TestPlatform.Load(false);
            var activation = (IInternalActivationManager)TestPlatform.Resolve<IActivationManager>();

            // A Forbidden answer faults the activation and leaves the device not activated.
            Answer(null, HttpStatusCode.Forbidden);
            Assert.True((await activation.ActivateAsync("owner@example.com", "WRONG")).IsFaulted);
            Assert.False(activation.Activated);

            Answer(new { token_guid = "secret-1", mail = "owner@example.com", user_role = 4 });
            Assert.False((await activation.ActivateAsync("owner@example.com", "PORTAL-1234")).IsFaulted);
            Assert.True(activation.Activated);
            Assert.Equal("owner@example.com", activation.ActivationName);
            Assert.Equal("secret-1", activation.ActivationToken);
            Assert.Equal(UserRole.Owner, activation.UserRole);
            // The last recorded request is the activation POST, whose body carries the email and
            // the token.
            var request = Memory._requestQueue.Last();
            Assert.Equal(RequestType.POST, request.Item1);
            Assert.Equal("/api/mobile/activate", request.Item2);
            Assert.Equal("owner@example.com", (string)JObject.Parse(request.Item3)["email"]);
            Assert.Equal("PORTAL-1234", (string)JObject.Parse(request.Item3)["token"]);

            // Deactivating clears the token and sets the role back to None.
            activation.Deactivate();
            Assert.False(activation.Activated);
            Assert.Null(activation.ActivationToken);
            Assert.Equal(UserRole.None, activation.UserRole);
        }

        [Fact]
        public async Task AuthenticationSendsTheSecretAndARejectedRequestIsReplayedOnceAfterReauthentication()
        {
            TestPlatform.Load(false);
            await Activate();
            var authentication = TestPlatform.Resolve<IAuthenticationManager>();

            // Queues the service's answer for the authentication call.
            Answer(true);
            Assert.False((await authentication.AuthenticateAsync()).IsFaulted);
            Assert.True(authentication.Authenticated);
            // The authentication request sends the token stored by the activation.
            Assert.Equal("secret-1", (string)JObject.Parse(Memory.DequeueRequest().Item3)["token"]);

            // Three answers are used in order: Unauthorized for the humidity request, true for the
            // re-authentication and the data for the replayed request.
            Answer(null, HttpStatusCode.Unauthorized);
            Answer(true);
            Answer(new { HumidityMin = new { min = 30, max = 50, actual = 40 } });
            await TestPlatform.Resolve<IRemoteManager>().LoadAsync(Scope.Humidity);

            Assert.Equal(40f, TestPlatform.Resolve<IHumidity>().Min.Value.Actual);
            // The request log shows that order: humidity, authenticate, humidity.
            Assert.Equal(new[] { "/api/mobile/humidity", "/api/mobile/authenticate", "/api/mobile/humidity" }, Memory._requestQueue.Select(r => r.Item2));

            // A request rejected again after re-authentication is not replayed a second time.
            Memory._requestQueue.Clear();
            // Ten answers are queued but only three are used: BadRequest also triggers a
            // re-authentication, and the replay is the last request sent.
            for (var i = 0; i < 5; i++) { Answer(null, HttpStatusCode.BadRequest); Answer(true); }
            await TestPlatform.Resolve<IRemoteManager>().LoadAsync(Scope.Humidity);
            Assert.Equal(3, Memory._requestQueue.Count);
        }

        [Fact]
        public async Task ARefusedAuthenticationDoesNotAuthenticateItselfAgain()
        {
            TestPlatform.Load(false);
            await Activate();
            var authentication = TestPlatform.Resolve<IAuthenticationManager>();
            BusinessResult lost = null;
            // Keeps the event arguments so the test can see that the event was raised.
            authentication.SessionLost += (s, e) => lost = e;

            // A refused authentication returns a fault and sends exactly one request, without
            // trying to authenticate itself again.
            Answer(null, HttpStatusCode.Unauthorized);
            Assert.True((await authentication.AuthenticateAsync()).IsFaulted);
            Assert.False(authentication.Authenticated);
            Assert.Single(Memory._requestQueue);

            // A rejected data request whose re-authentication fails reports the lost session once.
            Answer(null, HttpStatusCode.Unauthorized);
            Answer(null, HttpStatusCode.Unauthorized);
            await TestPlatform.Resolve<IRemoteManager>().LoadAsync(Scope.Humidity);
            Assert.NotNull(lost);
            Assert.Equal(3, Memory._requestQueue.Count);
        }

        [Fact]
        public async Task ContactMailIsPostedWrappedInProperties()
        {
            TestPlatform.Load(false);
            // No activation is stored here, and the mail is still sent with this answer.
            Answer(true);

            Assert.True(await TestPlatform.Resolve<IContactInfoManager>().SendContactInfoAsync(new ContactInfo { Surname = "Muster", Email = "max@example.com", Lang = "de" }));

            var request = Memory.DequeueRequest();
            Assert.Equal("/api/mobile/sendmail", request.Item2);
            // The contact fields travel inside a "properties" object.
            Assert.Equal("Muster", (string)JObject.Parse(request.Item3)["properties"]["Surname"]);
            // A server error gives false instead of an exception.
            Answer(null, HttpStatusCode.InternalServerError);
            Assert.False(await TestPlatform.Resolve<IContactInfoManager>().SendContactInfoAsync(new ContactInfo()));
        }

        [Fact]
        public async Task LoadingEachScopeFillsItsPropertiesAndRaisesValueChanged()
        {
            TestPlatform.Load(false);
            var remote = TestPlatform.Resolve<IRemoteManager>();
            var temperatures = TestPlatform.Resolve<ITemperatures>();
            var ventilation = TestPlatform.Resolve<IVentilationValues>();
            var settings = TestPlatform.Resolve<ISettings>();
            var sensors = TestPlatform.Resolve<ISensors>();
            var changed = 0;
            // Only the Room property is counted, so the assertion below checks one raise for one
            // loaded value.
            temperatures.Room.ValueChanged += (s, e) => changed++;

            // Nachheizung maps to AfterBurner and is null here; the measurements keyed '0' are
            // read through GetLatestMeasurement(0).
            Answer(JObject.Parse(@"{ 'Room': { 'current': 21.5, 'measurements': { '0': { 'Day': [ { 'timestamp': '2026-12-01T10:00:00', 'value': 21.0 } ] } } },
                'RoomReference': { 'min': 18, 'max': 25, 'step': 0.5, 'actual': 21 }, 'DeviceIntakeAir': 4.5, 'Nachheizung': null }"));
            await remote.LoadAsync(Scope.Temperature);
            // Season 1 is read as Summer, mode 2 as AutoTime, and the period's level 4 as Level4,
            // as the assertions below check.
            Answer(JObject.Parse(@"{ 'VentilationLevel': 3, 'Season': { 'season': 1, 'bypass': 0, 'antifreeze': 0 }, 'RoomFilterDueDate': '2027-03-01T00:00:00',
                'ControlModeData': { 'available': [0, 1, 2], 'mode': 2, 'configuration': { 'individual': true, 'times': [ { 'enabled': true, 'periods': [ { 'start': '2026-01-01T06:00:00', 'end': '2026-01-01T08:00:00', 'level': 4 } ] } ] } } }"));
            await remote.LoadAsync(Scope.Ventilation);
            // The second settings answer leaves out DeviceDesignation, yet it stays "KWL 75", so a
            // load changes only the keys its answer contains.
            Answer(JObject.Parse(@"{ 'DeviceType': 1, 'DeviceDesignation': 'KWL 75', 'ZoneNames': [ { 'Id': 2, 'Name': 'Zone', 'NameValue': 'Küche', 'Type': 0 } ] }"));
            await remote.LoadAsync(Scope.Settings);
            Answer(JObject.Parse(@"{ 'SerialNumber': '4711' }"));
            await remote.LoadAsync(Scope.Settings);
            // Sensor quality is read per zone; rf 1 in zone 2 is read as Critical.
            Answer(JObject.Parse(@"{ 'Zones': { 'sensors': { '2': { 'co2': 0, 'rf': 1 } } } }"));
            await remote.LoadAsync(Scope.Sensors);

            Assert.Equal(1, changed);
            Assert.Equal(21.5f, temperatures.Room.Value.Current);
            Assert.Equal(21f, temperatures.Room.Value.GetLatestMeasurement(0).Value);
            Assert.Equal(0.5f, temperatures.RoomReference.Value.Step);
            Assert.Equal(4.5f, temperatures.DeviceIntakeAir.Value.Value);
            Assert.Null(temperatures.AfterBurner.Value);
            Assert.Equal(VentilationLevel.Level3, ventilation.VentilationLevel.Value.Value);
            Assert.Equal(Season.Summer, ventilation.Season.Value.Season);
            Assert.Equal(new DateTime(2027, 3, 1), ventilation.RoomFilterDueDate.Value.Value);
            Assert.Equal(ControlMode.AutoTime, ventilation.ControlMode.Value.ControlMode);
            Assert.Equal(VentilationLevel.Level4, ventilation.ControlMode.Value.AutoTimeConfiguration.TimeConfigurations[0].PeriodConfigurations[0].VentilationLevel);
            Assert.Equal(DeviceType.PHK, settings.DeviceType.Value.Value);
            Assert.Equal("KWL 75", settings.DeviceDesignation.Value);
            Assert.Equal("4711", settings.SerialNumber.Value);
            Assert.Equal(Quality.Critical, sensors.Zones.Value.GetSensorArray(2).RelativeHumidity);
            Assert.Equal(new[] { "/api/mobile/temperature", "/api/mobile/ventilation", "/api/mobile/settings", "/api/mobile/settings", "/api/mobile/sensors" },
                Memory._requestQueue.Select(r => r.Item2));

            // Nothing to load sends nothing; a failing load is logged, not thrown.
            await remote.LoadAsync(Scope.VersionKeys);
            await remote.LoadAsync(Scope.Temperature);
            // VersionKeys added no request, and the temperature load with no answer queued added
            // one, so the count goes from five to six.
            Assert.Equal(6, Memory._requestQueue.Count);
            // The failed load keeps the earlier values.
            Assert.Equal("KWL 75", settings.DeviceDesignation.Value);
        }

        [Fact]
        public async Task LoadingAllScopesSetsEveryBoundPropertyFromOneAnswer()
        {
            TestPlatform.Load(false);
            // One answer for the "all" scope sets properties of several managers by key: EMail
            // goes to settings and HumidityMax goes to the humidity manager.
            Answer(JObject.Parse(@"{ 'VentilationLevel': 5, 'HumidityMax': { 'actual': 60 }, 'EMail': 'service@example.com' }"));

            await TestPlatform.Resolve<IRemoteManager>().LoadAsync(Scope.All);

            Assert.Equal("/api/mobile/all", Memory.DequeueRequest().Item2);
            Assert.Equal(VentilationLevel.Level5, TestPlatform.Resolve<IVentilationValues>().VentilationLevel.Value.Value);
            Assert.Equal(60f, TestPlatform.Resolve<IHumidity>().Max.Value.Actual);
            Assert.Equal("service@example.com", TestPlatform.Resolve<ISettings>().EMail.Value);
        }

        [Fact]
        public async Task TrySetSendsOneSetRequestThenChangesTheValueOrReportsTheFailure()
        {
            TestPlatform.Load(false);
            var level = TestPlatform.Resolve<IVentilationValues>().VentilationLevel;
            // TrySet returns no task, so the outcome is awaited through these sources;
            // TrySetResult ignores any further raise.
            var changed = new TaskCompletionSource<Reference<VentilationLevel>>();
            var failed = new TaskCompletionSource<TrySetFailedEventArgs<Reference<VentilationLevel>>>();
            level.ValueChanged += (s, e) => changed.TrySetResult(e.Data);
            level.TrySetFailed += (s, e) => failed.TrySetResult(e);

            // A 200 answer with no body counts as success.
            Answer(null);
            level.TrySet(new Reference<VentilationLevel>(VentilationLevel.Level2));
            Assert.Equal(VentilationLevel.Level2, (await changed.Task.WaitAsync(TimeSpan.FromSeconds(10))).Value);
            var request = Memory.DequeueRequest();
            Assert.Equal(RequestType.PUT, request.Item1);
            Assert.Equal("/api/mobile/ventilation", request.Item2);
            // The PUT body carries the new level as its number inside "properties".
            Assert.Equal(2, (int)JObject.Parse(request.Item3)["properties"]["VentilationLevel"]);

            Answer(null, HttpStatusCode.Forbidden);
            // Refused with Forbidden, the set raises TrySetFailed with a ProtocolException, and
            // the value stays at Level2.
            level.TrySet(new Reference<VentilationLevel>(VentilationLevel.Level9));
            Assert.IsType<ProtocolException>((await failed.Task.WaitAsync(TimeSpan.FromSeconds(10))).Cause);
            Assert.Equal(VentilationLevel.Level2, level.Value.Value);
        }

        [Fact]
        public void ProductiveValuesSurviveANewContainerWhileDemoValuesStayInMemory()
        {
            TestPlatform.Load(true);
            // The internal interface sets the value locally, without a set request.
            var reference = (IInternalObservableProperty<RestrictedFloat>)TestPlatform.Resolve<ITemperatures>().RoomReference;
            reference.Value = new RestrictedFloat(18, 25) { Actual = 22 };

            // A new container over the same database still holds the productive value.
            var platform = TestPlatform.Load(true, keepData: true);
            Assert.Equal(22f, TestPlatform.Resolve<ITemperatures>().RoomReference.Value.Actual);

            // Switched to demo mode, the same property reads from demo storage, which is empty
            // here.
            platform.ProductiveMode = false;
            Assert.Null(TestPlatform.Resolve<ITemperatures>().RoomReference.Value);
            ((IInternalObservableProperty<RestrictedFloat>)TestPlatform.Resolve<ITemperatures>().RoomReference).Value = new RestrictedFloat { Actual = 19 };
            platform.ProductiveMode = true;
            Assert.Equal(22f, TestPlatform.Resolve<ITemperatures>().RoomReference.Value.Actual);

            // Deactivating also wipes the stored productive values.
            TestPlatform.Resolve<IActivationManager>().Deactivate();
            Assert.Null(TestPlatform.Resolve<ITemperatures>().RoomReference.Value);
        }

        [Fact]
        public async Task UnreadWarningsLeaveOutTheOnesMarkedRead()
        {
            TestPlatform.Load(false);
            var warnings = TestPlatform.Resolve<IWarnings>();
            Answer(JObject.Parse(@"{ 'Warnings': [ { 'Id': '1', 'Title': 'Filter', 'Text': 'Filter wechseln', 'Timestamp': '2026-12-01T10:00:00', 'Type': 0 },
                { 'Id': '2', 'Title': 'Frost', 'Text': 'Frostschutz aktiv', 'Timestamp': '2026-12-02T10:00:00', 'Type': 0 } ] }"));
            await TestPlatform.Resolve<IRemoteManager>().LoadAsync(Scope.Warnings);
            // Both warnings are unread after the load; the log is then cleared so the next request
            // can be dequeued directly.
            Assert.Equal(new[] { "1", "2" }, warnings.GetUnreadWarnings().Select(w => w.Id));
            Memory._requestQueue.Clear();

            Answer(true);
            Assert.True(await warnings.TryMarkAsReadAsync(warnings.GetUnreadWarnings().First()));

            Assert.Equal(new[] { "2" }, warnings.GetUnreadWarnings().Select(w => w.Id));
            var request = Memory.DequeueRequest();
            Assert.Equal("/api/mobile/warnings/read", request.Item2);
            // The mark-read request sends only the warning's id as "properties".
            Assert.Equal("1", (string)JObject.Parse(request.Item3)["properties"]);
            // A false answer leaves the warning unread and returns false.
            Answer(false);
            Assert.False(await warnings.TryMarkAsReadAsync(warnings.GetUnreadWarnings().First()));
            // A null warning gives false.
            Assert.False(await warnings.TryMarkAsReadAsync(null));
            Assert.Single(warnings.GetUnreadWarnings());
        }

        [Fact]
        public async Task ZoneNamesAreFoundByIdWithThePlaceholderForUnknownZones()
        {
            TestPlatform.Load(false);
            var settings = TestPlatform.Resolve<ISettings>();
            // With no zone names loaded, the placeholder and the id are joined: "Zone" and 2 give
            // "Zone 2".
            Assert.Equal("Zone 2", settings.NameForZone(2, "Zone"));

            Answer(JObject.Parse(@"{ 'ZoneNames': [ { 'Id': 2, 'Name': 'Zone', 'NameValue': 'Küche', 'Type': 0 }, { 'Id': 3, 'Name': 'Zone', 'NameValue': 'Bad', 'Type': 2 } ] }"));
            await TestPlatform.Resolve<IRemoteManager>().LoadAsync(Scope.Settings);

            Assert.Equal("Bad", settings.NameForZone(3, "Zone"));
            // Type 2 is read as RF.
            Assert.Equal(SensorType.RF, settings.ZoneNameById(3).Type);
            // An unknown id falls back to the placeholder name, while ZoneNameById gives null.
            Assert.Equal("Zone 5", settings.NameForZone(5, "Zone"));
            Assert.Null(settings.ZoneNameById(5));
        }

        [Fact]
        public async Task CoreHttpClientDownloadsWithProgressUploadsAndPostsOnce()
        {
            // A real HTTP server logs each request as "method path body", answers 404 for
            // missing.bin and 100000 'x' bytes for any other GET and "{}" otherwise, and leaves
            // out Content-Length for chunked.bin.
            var listener = new HttpListener();
            var port = TestPlatform.FreePort();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var received = new System.Collections.Concurrent.ConcurrentQueue<string>();
            _ = Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    received.Enqueue(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + body);
                    context.Response.StatusCode = context.Request.Url.AbsolutePath.EndsWith("missing.bin") ? 404 : 200;
                    var answer = System.Text.Encoding.UTF8.GetBytes(context.Request.HttpMethod == "GET" ? new string('x', 100000) : "{}");
                    if (context.Request.Url.AbsolutePath.EndsWith("chunked.bin")) context.Response.SendChunked = true; else context.Response.ContentLength64 = answer.Length;
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
            });
            try
            {
                // Paths are appended to the base address, so "/files/data.bin" arrives as
                // /api/files/data.bin.
                var client = new Dratelio.KWL.Core.IoC.DratelioCommunicationClient($"http://127.0.0.1:{port}/api");
                var folder = Directory.CreateTempSubdirectory().FullName;
                var progress = new System.Collections.Generic.List<DownloadProgressInformation>();

                Assert.Equal(HttpStatusCode.OK, await client.DownloadAsync("/files/data.bin", folder, "data.bin", progress.Add));
                Assert.Equal(100000, new FileInfo(Path.Combine(folder, "data.bin")).Length);
                // The last progress report covers the whole file and the content length.
                Assert.Equal(100000, progress.Last().BytesDownloaded);
                Assert.Equal(100000, progress.Last().ContentLength);
                // A complete download without a Content-Length is still OK.
                Assert.Equal(HttpStatusCode.OK, await client.DownloadAsync("/files/chunked.bin", folder, "chunked.bin"));
                Assert.Equal(100000, new FileInfo(Path.Combine(folder, "chunked.bin")).Length);
                // Called through the interface with no progress callback; a 404 is returned and no
                // file is left behind.
                Assert.Equal(HttpStatusCode.NotFound, await ((ICommunicationClient)client).DownloadAsync("/files/missing.bin", folder, "missing.bin", null));
                Assert.False(File.Exists(Path.Combine(folder, "missing.bin")));

                var uploaded = new System.Collections.Generic.List<long>();
                // The upload is sent as a PUT with the file as its body, and its last progress
                // report counts every byte.
                Assert.Equal(HttpStatusCode.OK, await client.UploadAsync(Path.Combine(folder, "data.bin"), "/files/copy.bin", p => uploaded.Add(p.BytesUploaded)));
                Assert.Equal(100000, uploaded.Last());

                await client.ExecuteAsync(RequestType.POST, "/items", "{\"a\":1}");
                // Requests arrive one after another, so the queue keeps their order; each GET has
                // an empty body and so ends with a space.
                Assert.Equal(new[] { "GET /api/files/data.bin ", "GET /api/files/chunked.bin ", "GET /api/files/missing.bin ", "PUT /api/files/copy.bin " + new string('x', 100000), "POST /api/items {\"a\":1}" }, received);
            }
            finally
            {
                // Runs even when an assertion fails, so the port is always released.
                listener.Stop();
            }
        }
    }
}
