/*
 * Runs the core in productive mode against a service started inside the test process on a free
 * loopback port. The core is used only through the interfaces that the app resolves. Each test
 * instance starts its own service, publishes its URL through KWL_SERVICE_URL and then loads the
 * core. Dispose clears the variable and stops the service again. Tests that need a session call
 * Login first. The contact test leaves it out to show that sending works without one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Dratelio.KWL.Core;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace KWL.Tests
{
    /// <summary>
    /// The core in productive mode against the service stand-in, started on a free loopback port
    /// and pointed at by KWL_SERVICE_URL as the app is.
    /// </summary>
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// Kept so that Dispose stops exactly the instance this test started.
        /// </summary>
        private readonly WebApplication _service;

        public ServiceTests()
        {
            // The URL has no trailing slash and is passed unchanged to both the service and the
            // environment variable.
            var url = "http://127.0.0.1:" + TestPlatform.FreePort();
            _service = KwlService.Program.Start(url);
            // Set before Load, so the core that Load builds points at this service.
            Environment.SetEnvironmentVariable("KWL_SERVICE_URL", url);
            TestPlatform.Load(true);
        }

        public void Dispose()
        {
            // Cleared so that a later test does not point at a service that has already stopped.
            Environment.SetEnvironmentVariable("KWL_SERVICE_URL", null);
            KwlService.Program.Stop(_service);
        }

        /// <summary>
        /// Activation with the portal code must succeed before authentication. The test fails if
        /// either step returns a faulted result.
        /// </summary>
        private static async Task Login()
        {
            Assert.False((await TestPlatform.Resolve<IActivationManager>().ActivateAsync("owner@example.com", "PORTAL-1234")).IsFaulted);
            Assert.False((await TestPlatform.Resolve<IAuthenticationManager>().AuthenticateAsync()).IsFaulted);
        }

        [Fact]
        public async Task LoginActivatesAndAuthenticatesAndARefusedOneIsReported()
        {
            var activation = TestPlatform.Resolve<IActivationManager>();
            // A wrong code gives a faulted result rather than an exception, and Activated stays
            // false.
            Assert.True((await activation.ActivateAsync("owner@example.com", "WRONG")).IsFaulted);
            Assert.False(activation.Activated);

            await Login();

            Assert.True(activation.Activated);
            Assert.Equal(UserRole.Owner, activation.UserRole);
            Assert.True(TestPlatform.Resolve<IAuthenticationManager>().Authenticated);
        }

        [Fact]
        public async Task ASetValueComesBackWithTheNextLoad()
        {
            await Login();
            var remote = TestPlatform.Resolve<IRemoteManager>();
            var temperatures = TestPlatform.Resolve<ITemperatures>();
            await remote.LoadAsync(Scope.Temperature);
            // Captured before the change, so the expected value can be worked out later.
            var reference = temperatures.RoomReference.Value;
            Assert.NotNull(temperatures.Room.Value);

            var changed = new TaskCompletionSource<bool>();
            // Subscribed before TrySet, so a change raised at once is not missed. WaitAsync fails
            // the test after 10 seconds if no change arrives.
            temperatures.RoomReference.ValueChanged += (s, e) => changed.TrySetResult(true);
            // Keeps Min and Max and raises Actual by one. For example, 20 becomes 21.
            temperatures.RoomReference.TrySet(new RestrictedFloat(reference.Min, reference.Max) { Actual = reference.Actual + 1 });
            await changed.Task.WaitAsync(TimeSpan.FromSeconds(10));

            // Reloads the core but keeps its stored data, then clears the property. The final
            // assertion can therefore pass only if LoadAsync fetched the raised value from the
            // service.
            TestPlatform.Load(true, keepData: true);
            ((IInternalObservableProperty<RestrictedFloat>)TestPlatform.Resolve<ITemperatures>().RoomReference).Value = null;
            await TestPlatform.Resolve<IRemoteManager>().LoadAsync(Scope.Temperature);
            Assert.Equal(reference.Actual + 1, TestPlatform.Resolve<ITemperatures>().RoomReference.Value.Actual);
        }

        [Fact]
        public async Task AWarningMarkedReadIsNotListedAgain()
        {
            await Login();
            var warnings = TestPlatform.Resolve<IWarnings>();
            await TestPlatform.Resolve<IRemoteManager>().LoadAsync(Scope.Warnings);
            var first = warnings.GetUnreadWarnings().First();

            Assert.True(await warnings.TryMarkAsReadAsync(first));

            // Dropping the local configuration means that the next load lists only what the
            // service returns. The read mark must therefore have reached the service.
            TestPlatform.Resolve<IConfigurationDAO>().DeleteAll();
            await TestPlatform.Resolve<IRemoteManager>().LoadAsync(Scope.Warnings);
            Assert.DoesNotContain(warnings.GetUnreadWarnings(), w => w.Id == first.Id);
            // A non-empty list shows that the load worked. The marked warning is filtered out
            // rather than lost in an empty reply.
            Assert.NotEmpty(warnings.GetUnreadWarnings());
        }

        [Fact]
        public async Task ContactMailReachesTheServiceWithoutALogin()
        {
            // The service program collects mails across tests, so the list is cleared before
            // counting.
            KwlService.Program.ClearMails();

            Assert.True(await TestPlatform.Resolve<IContactInfoManager>().SendContactInfoAsync(new ContactInfo { Surname = "Muster", Email = "max@example.com", Comment = "Filter?" }));

            // Single fails if no mail arrived or if more than one did.
            Assert.Equal("Muster", (string)KwlService.Program.Mails.Single()["Surname"]);
        }
    }
}
