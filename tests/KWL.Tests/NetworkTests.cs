/*
 * Drives the network layer against real HTTP on the loopback interface. LocalHttpServer accepts
 * requests on a background loop, records each path in arrival order and passes each request to an
 * answer delegate that the test supplies. The tests compare Paths to show which requests were sent
 * and which were held back. The manager tests send typed requests through filters and the client.
 * The downloader tests write into a per-test temporary folder, which the field initialiser creates
 * and Dispose removes. The queue test checks priority order and event order, and checks that one
 * failed download does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Prinemex.PCL.Core.Network;
using Xunit;

namespace KWL.Tests
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 answering one request at a time; it records the paths in order.
    /// </summary>
    internal sealed class LocalHttpServer : IDisposable
    {
        /// <summary>
        /// Opened in the constructor and closed in Dispose. After Dispose the accept loop no longer
        /// takes requests.
        /// </summary>
        private readonly HttpListener _listener = new HttpListener();

        public LocalHttpServer(Action<HttpListenerContext> answer)
        {
            // Binding to port 0 makes the operating system pick a free port. The probe is stopped
            // right after its port is read, so that HttpListener can register the same port in its
            // prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // HttpListener prefixes must end with "/". Every path below this one, such as
            // "/values/7", reaches this listener.
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // The loop awaits one context and answers it before it accepts the next one. Requests
            // are therefore served strictly in turn, and Paths lists them in the order the client
            // sent them.
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    var context = await _listener.GetContextAsync();
                    // The background task writes to Paths, so each addition takes a lock on the
                    // list.
                    lock (Paths)
                    {
                        Paths.Add(context.Request.Url.AbsolutePath);
                    }
                    try
                    {
                        answer(context);
                    }
                    finally
                    {
                        // Runs in finally, so the response is closed and the client gets a reply
                        // even when answer throws.
                        context.Response.Close();
                    }
                }
            });
        }

        public string Url { get; }

        public List<string> Paths { get; } = new List<string>();

        public static void Reply(HttpListenerContext context, int status, string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            // The length is taken from the encoded bytes, not from the characters, so "é" counts
            // as two. It is set before the write because the headers go out with the first write.
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }

    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one class instance per test, so each test gets its own new folder with the
        /// "kwl-net-" prefix. Downloads never meet files left by another test.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("kwl-net-").FullName;

        public void Dispose()
        {
            // The recursive delete also removes the subfolders that the queue test creates, such
            // as "sub" and "high".
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Appends "NAME request" and "NAME response" to a shared log. One list then shows the
        /// order in which several filters run on the way out and on the way back.
        /// </summary>
        private class RecordingFilter : BaseCommunicationFilter
        {
            private readonly string _name;
            private readonly List<string> _log;

            public RecordingFilter(string name, List<string> log)
            {
                _name = name;
                _log = log;
            }

            protected override void FilterRequest(Request request) => _log.Add(_name + " request");

            protected override void FilterResponse(Response response) => _log.Add(_name + " response");
        }

        /// <summary>
        /// A typed request whose data is read into a string-to-int dictionary. Arguments fill the
        /// URL template, so "values/{0}" with 7 is requested as "/values/7".
        /// </summary>
        private class ValuesRequest : Request<Dictionary<string, int>>
        {
            public ValuesRequest(RequestType type, string url, object[] arguments = null, object content = null)
            {
                Type = type;
                UrlTemplate = url;
                Arguments = arguments;
                Content = content;
            }
        }

        private class Offline : INetworkConnection
        {
            /// <summary>
            /// Reports no connection. The tests expect the manager to refuse before any filter runs
            /// and before any request leaves.
            /// </summary>
            public NetworkConnectionType NetworkConnectionType => NetworkConnectionType.NONE;
        }

        // "/values/N" echoes the request body as data, "/denied" refuses with the service's own
        // status, "/empty" answers without data, anything else is not JSON.
        private static void AnswerEnvelope(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            if (path.StartsWith("/values/"))
            {
                // The request body is copied unparsed into the "data" field. A POSTed {"level":3}
                // therefore comes back as data {"level":3}.
                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                LocalHttpServer.Reply(context, 200, "{\"status\":\"0\",\"msg\":\"ok\",\"data\":" + body + "}");
            }
            else if (path == "/denied")
            {
                // Sends both HTTP status 401 and envelope status "12", so the test can check that
                // the exception carries each of them.
                LocalHttpServer.Reply(context, 401, "{\"status\":\"12\",\"msg\":\"no session\"}");
            }
            else if (path == "/empty")
            {
                LocalHttpServer.Reply(context, 200, "{\"status\":\"0\",\"msg\":\"ok\"}");
            }
            else
            {
                // Other paths, such as "/page", get HTML with status 200. Any failure then comes
                // from parsing the body, not from the status.
                LocalHttpServer.Reply(context, 200, "<html>not json</html>");
            }
        }

        [Fact]
        public async Task ManagerSendsThroughFiltersInOrderAndReturnsTheData()
        {
            using (var server = new LocalHttpServer(AnswerEnvelope))
            {
                var log = new List<string>();
                // No connection object is passed here, and the request is still expected to go
                // out.
                var manager = new CommunicationManager(new CommunicationClient(server.Url), null);
                manager.Filters.Add(new RecordingFilter("A", log));
                manager.Filters.Add(new RecordingFilter("B", log));

                // The anonymous object becomes the body. The echo handler returns it as data, and
                // it ends up in the dictionary result.
                var data = await manager.RequestAsync(new ValuesRequest(RequestType.POST, "values/{0}", new object[] { 7 }, new { level = 3 }));

                Assert.Equal(3, data["level"]);
                Assert.Equal(new[] { "/values/7" }, server.Paths);
                // Request filters run in the order they were added, and response filters run in
                // reverse. B therefore sits nearest the wire on both legs.
                Assert.Equal(new[] { "A request", "B request", "B response", "A response" }, log);
            }
        }

        [Fact]
        public async Task ManagerRaisesProtocolOrCommunicationExceptions()
        {
            using (var server = new LocalHttpServer(AnswerEnvelope))
            {
                var client = new CommunicationClient(server.Url);
                var manager = new CommunicationManager(client, null);

                // A 401 with an envelope status surfaces as ProtocolException, which carries the
                // HTTP status and the service's own code.
                var denied = await Assert.ThrowsAsync<ProtocolException>(() => manager.RequestResponseAsync(new ValuesRequest(RequestType.GET, "denied")));
                Assert.Equal(HttpStatusCode.Unauthorized, denied.HttpStatusCode);
                Assert.Equal("12", denied.ProtocolStatusCode);

                // A 200 reply whose body is not JSON surfaces as CommunicationException with code
                // Unknown.
                var broken = await Assert.ThrowsAsync<CommunicationException>(() => manager.RequestResponseAsync(new ValuesRequest(RequestType.GET, "page")));
                Assert.Equal(CommunicationExceptionCode.Unknown, broken.Code);

                // RequestAsync returns only the data. An envelope that reports success but has no
                // data gives code Protocol.
                var empty = await Assert.ThrowsAsync<CommunicationException>(() => manager.RequestAsync(new ValuesRequest(RequestType.GET, "empty")));
                Assert.Equal(CommunicationExceptionCode.Protocol, empty.Code);

                // Same client as above, but this manager is told there is no connection.
                var offline = new CommunicationManager(client, new Offline());
                var log = new List<string>();
                offline.Filters.Add(new RecordingFilter("A", log));
                var network = await Assert.ThrowsAsync<CommunicationException>(() => offline.RequestAsync(new ValuesRequest(RequestType.GET, "values/1")));
                Assert.Equal(CommunicationExceptionCode.Network, network.Code);
                // The empty log and the missing "/values/1" in Paths show that the connection
                // check comes before the filters and before sending.
                Assert.Empty(log);
                Assert.Equal(new[] { "/denied", "/page", "/empty" }, server.Paths);
            }
        }

        [Fact]
        public async Task ClientSendsDefaultHeadersKeepsCookiesAndMeasuresBytes()
        {
            using (var server = new LocalHttpServer(context =>
            {
                if (context.Request.Url.AbsolutePath == "/api/login")
                {
                    context.Response.AppendHeader("Set-Cookie", "session=abc; Path=/");
                    LocalHttpServer.Reply(context, 200, "{}");
                }
                else
                {
                    LocalHttpServer.Reply(context, 200, context.Request.Headers["X-App"] + "|" + context.Request.Cookies["session"]?.Value);
                }
            }))
            {
                // The base address has no trailing slash. Both "/login" and "me" must still land
                // under "/api/", so the client is expected to join the parts with exactly one
                // slash.
                var client = new CommunicationClient(server.Url + "api");
                client.DefaultRequestHeaders.Add("X-App", "kwl");
                var measured = new List<CommunicationMeasurementEventArgs>();
                // Measurement is expected once per request, in order: measured[0] belongs to login
                // and measured[1] to me.
                client.Measurement += (s, e) => measured.Add(e);

                await client.ExecuteAsync(RequestType.POST, "/login", "{\"a\":\"é\"}");
                var me = await client.ExecuteAsync(RequestType.GET, "me", null);

                Assert.Equal(HttpStatusCode.OK, me.Item1);
                // The second reply echoes the header and the cookie. "kwl|abc" shows that the
                // default header and the cookie set by the login reply were both sent.
                Assert.Equal("kwl|abc", me.Item2);
                Assert.Equal(new[] { "/api/login", "/api/me" }, server.Paths);
                // The body has 9 characters, but "é" takes two bytes in UTF-8, which gives 10
                // bytes.
                Assert.Equal(10, measured[0].ApproximateBytesSent);
                Assert.Equal(new Uri(server.Url + "api/me"), measured[1].Uri);
                // The reply "kwl|abc" is 7 bytes.
                Assert.Equal(7, measured[1].ApproximateBytesReceived);
            }
        }

        // "/files/NAME" answers with NAME repeated 10,000 times, "/files/missing.txt" with 404.
        private static void AnswerFiles(HttpListenerContext context)
        {
            // Only the last path segment is used. "/files/b.txt", reached through base "files"
            // plus "/b.txt", answers with "b.txt" repeated.
            var name = Path.GetFileName(context.Request.Url.AbsolutePath);
            if (name == "missing.txt")
            {
                LocalHttpServer.Reply(context, 404, "not found");
            }
            else
            {
                // The body length is 10,000 times the name length. For example, "a.txt" has 5
                // characters, which gives 50,000 bytes.
                LocalHttpServer.Reply(context, 200, string.Concat(Enumerable.Repeat(name, 10000)));
            }
        }

        [Fact]
        public async Task DownloaderAndClientSaveAFileWithProgress()
        {
            using (var server = new LocalHttpServer(AnswerFiles))
            {
                var progress = new List<DownloadProgressInformation>();
                var status = await Downloader.DownloadFileToPath(server.Url + "files/a.txt", _folder, "a.txt", progress.Add);

                Assert.Equal(HttpStatusCode.OK, status);
                Assert.Equal(50000, new FileInfo(Path.Combine(_folder, "a.txt")).Length);
                // The last progress report must equal both the whole file and the announced
                // content length.
                Assert.Equal(50000, progress.Last().BytesDownloaded);
                Assert.Equal(50000, progress.Last().ContentLength);

                var client = new CommunicationClient(server.Url + "files");
                // The progress callback may be null. The base "files" plus "/b.txt" is expected to
                // request "/files/b.txt".
                Assert.Equal(HttpStatusCode.OK, await client.DownloadAsync("/b.txt", _folder, "b.txt", null));
                Assert.StartsWith("b.txtb.txt", File.ReadAllText(Path.Combine(_folder, "b.txt")));

                // An existing file is not overwritten; no request is sent.
                Assert.Equal(HttpStatusCode.Unused, await Downloader.DownloadFileToPath(server.Url + "files/c.txt", _folder, "a.txt", null));

                // A write that fails partway is no success.
                Action<DownloadProgressInformation> failing = p => throw new IOException("disk full");
                // The callback throws on its first report, and the result is Unused. The request
                // was still sent, since "/files/d.txt" appears in Paths.
                Assert.Equal(HttpStatusCode.Unused, await Downloader.DownloadFileToPath(server.Url + "files/d.txt", _folder, "d.txt", failing));
                Assert.Equal(HttpStatusCode.Unused, await client.DownloadAsync("/e.txt", _folder, "e.txt", failing));
                // "/files/c.txt" is absent: the existing-file check runs before any request.
                Assert.Equal(new[] { "/files/a.txt", "/files/b.txt", "/files/d.txt", "/files/e.txt" }, server.Paths);
            }
        }

        [Fact]
        public void DownloadManagerCreatesARelativeDefaultDestination()
        {
            // Relative to the current folder, whose first segment exists.
            var first = Directory.CreateDirectory(Path.GetFileName(_folder)).Name;
            try
            {
                // A relative path whose last two segments do not exist yet.
                var manager = new DownloadManagerImpl(first + "/dl/today");
                // Expected in absolute form, resolved against the current directory.
                Assert.Equal(Path.GetFullPath(first + "/dl/today"), manager.DefaultDestination);
            }
            finally
            {
                // Removes the folder together with anything that was created below it.
                Directory.Delete(first, true);
            }
        }

        [Fact]
        public async Task DownloadManagerFetchesQueuedFilesByPriorityAndAFailureDoesNotStopIt()
        {
            using (var server = new LocalHttpServer(AnswerFiles))
            {
                // _folder is the destination for downloads that do not set one of their own.
                var manager = new DownloadManagerImpl(_folder);
                var progress = new List<double>();
                manager.DownloadProgressChanged += (s, e) => progress.Add(e.Progress);
                var seen = new List<string>();
                manager.Starting += (s, e) => seen.Add("Starting");
                manager.DownloadStateChanged += (s, e) => seen.Add(e.PreviousState + ">" + e.NextState);

                Uri Files(string name) => new Uri(server.Url + "files/" + name);
                // A relative destination is resolved under the default one, so this file is
                // expected at _folder/sub/low.txt.
                var low = manager.Enqueue(new DownloadArgs { Source = Files("low.txt"), Destination = new Uri("sub", UriKind.Relative), Priority = DownloadPriority.Low });
                // This request gets a 404. It has High priority and is enqueued before "high", so
                // it is expected to be requested first.
                var missing = manager.Enqueue(new DownloadArgs { Source = Files("missing.txt"), Priority = DownloadPriority.High });
                // Enqueued by string, with no priority or destination. It is expected to run
                // between the High and Low items and to be saved directly in _folder.
                var medium = manager.Enqueue(Files("medium.txt").AbsoluteUri);
                // The destination is an absolute folder, and the file name comes from the source,
                // which gives _folder/high/high.txt.
                var high = manager.Enqueue(new DownloadArgs { Source = Files("high.txt"), Destination = new Uri(Path.Combine(_folder, "high")), Priority = DownloadPriority.High });
                var highStarted = false;
                var highProgress = new List<double>();
                high.Starting += (s, e) => highStarted = true;
                high.ProgressChanged += (s, e) => highProgress.Add(e.Progress);
                // The state is read the moment each task completes.
                var completed = new List<DownloadState>();
                foreach (var download in new[] { missing, high })
                {
                    // ExecuteSynchronously runs the continuation on the thread that completes the
                    // task. The State read here is therefore the state at completion, so State
                    // must already be final when the task finishes.
                    _ = download.AwaitAsync().ContinueWith(_ => completed.Add(download.State), TaskContinuationOptions.ExecuteSynchronously);
                }

                await manager.StartAsync();
                // The assertions below expect all four downloads to be finished once
                // StopAsync(true) returns. The timeouts only turn a hang into a test failure.
                await manager.StopAsync(true);

                var timeout = TimeSpan.FromSeconds(10); // a stopped queue leaves downloads unfinished
                Assert.Equal(Path.Combine(_folder, "sub", "low.txt"), (await low.AwaitAsync().WaitAsync(timeout)).Path);
                Assert.Equal(Path.Combine(_folder, "medium.txt"), (await medium.AwaitAsync().WaitAsync(timeout)).Path);
                Assert.Equal(Path.Combine(_folder, "high", "high.txt"), (await high.AwaitAsync().WaitAsync(timeout)).Path);
                // "high.txt" has 8 characters, and 10,000 repetitions give 80,000 bytes.
                Assert.Equal(80000, new FileInfo(Path.Combine(_folder, "high", "high.txt")).Length);

                // The 404 surfaces from the awaited task as HttpRequestException. The state is
                // Failed and no file is left behind.
                await Assert.ThrowsAsync<HttpRequestException>(() => missing.AwaitAsync().WaitAsync(timeout));
                Assert.Equal(DownloadState.Failed, missing.State);
                Assert.False(File.Exists(Path.Combine(_folder, "missing.txt")));

                // The two High items come first in the order they were enqueued, then the item
                // without a priority, then Low.
                Assert.Equal(new[] { "/files/missing.txt", "/files/high.txt", "/files/medium.txt", "/files/low.txt" }, server.Paths);
                // Progress moves in quarters because four downloads were queued. The failed one
                // counts too, so 0.25 follows "missing".
                Assert.Equal(new[] { 0.25, 0.5, 0.75, 1.0 }, progress);
                Assert.Equal(new[] { DownloadState.Failed, DownloadState.Succeeded }, completed);
                // Each download raises Starting and then two state changes. The failed one comes
                // first, followed by three successes.
                Assert.Equal(new[] { "Starting", "Pending>InProgress", "InProgress>Failed" }
                    .Concat(Enumerable.Repeat(new[] { "Starting", "Pending>InProgress", "InProgress>Succeeded" }, 3).SelectMany(s => s)), seen);
                Assert.True(highStarted);
                // An 80,000-byte file gives more than one progress report, and the last one
                // reaches 1.0.
                Assert.True(highProgress.Count > 1);
                Assert.Equal(1.0, highProgress.Last());
            }
        }
    }
}
