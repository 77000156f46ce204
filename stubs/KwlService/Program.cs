// Stand-in of the ventilation unit maker's cloud web service, which relays the app's requests to
// the unit and cannot be had here. It answers exactly the requests the app's request classes send
// (activation, authentication with a session cookie, load and set of a scope, warnings and their
// read mark, contact mail), each with the envelope {"status","msg","data"}. The unit's values,
// accounts and warnings are kept in memory, starting from seed.json beside the program.
//   dotnet run --project stubs/KwlService -- --urls http://127.0.0.1:5080 [--seed PATH]
// Tests in the same process use Program.Start(url, seedPath) and Program.Stop(app).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace KwlService
{
    /// <summary>
    /// Serves an in-memory imitation of the unit's web service on ASP.NET Core. Start builds a
    /// fresh State from the seed file, maps the routes, and returns once the host listens; Stop
    /// stops and disposes the host. Each route reads the JSON body, and a body that does not parse
    /// counts as missing, which ends in a 400, 401 or 403 answer. Authenticate adds a session id to
    /// State.Sessions and sets it as a cookie, which the scope and warning routes require. Those
    /// routes lock the State while they read or change it. Every answer goes through Envelope,
    /// whose status is "0" for 200. Contact mails go to one static list that all instances share.
    /// </summary>
    public class Program
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        /// <summary>The scopes that hold values; "warnings" and "all" are answered apart.</summary>
        static readonly string[] ValueScopes = { "ventilation", "temperature", "humidity", "sensors", "reservoir", "settings" };
        const string WarningsKey = "Warnings";

        static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly JsonSerializerOptions Indented = new JsonSerializerOptions(Plain) { WriteIndented = true };
        static readonly List<JsonObject> mails = new List<JsonObject>();

        /// <summary>Contact mails received through /api/mobile/sendmail (by every instance), oldest first.</summary>
        public static IReadOnlyList<JsonObject> Mails { get { lock (mails) return mails.ToArray(); } }

        public static void ClearMails() { lock (mails) mails.Clear(); }

        public static void Main(string[] args)
        {
            string url = DefaultUrl, seed = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length) url = args[++i];
                else if (args[i].StartsWith("--urls=")) url = args[i].Substring(7);
                else if (args[i] == "--seed" && i + 1 < args.Length) seed = args[++i];
                else if (args[i].StartsWith("--seed=")) seed = args[i].Substring(7);
            }
            var app = Start(url, seed);
            app.WaitForShutdown();
        }

        /// <summary>Starts a service on <paramref name="url"/> (";" separates several) with fresh state
        /// from the seed file (default: seed.json beside the program) and returns once it listens.</summary>
        public static WebApplication Start(string url, string seedPath = null)
        {
            var state = new State(seedPath ?? DefaultSeedPath());
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                ContentRootPath = AppContext.BaseDirectory,
                ApplicationName = typeof(Program).Assembly.GetName().Name
            });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            app.Urls.Clear();
            foreach (var u in (url ?? DefaultUrl).Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                app.Urls.Add(u);
            Map(app, state);
            app.StartAsync().GetAwaiter().GetResult();
            Console.WriteLine("KWL service stand-in listening on " + string.Join(", ", app.Urls));
            return app;
        }

        public static void Stop(WebApplication app)
        {
            app.StopAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        static string DefaultSeedPath()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "seed.json");
            if (File.Exists(path)) return path;
            return Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location) ?? ".", "seed.json");
        }

        static void Map(WebApplication app, State s)
        {
            app.MapPost("/api/mobile/activate", async (HttpContext c) =>
            {
                var body = await ReadBody(c);
                var acc = s.FindAccount(Text(body?["email"]), Text(body?["token"]), false);
                if (acc == null) return Envelope(403, "unknown account", null);
                return Ok(new JsonObject { ["token_guid"] = acc.Secret, ["mail"] = acc.Email, ["user_role"] = acc.Role });
            });

            app.MapPost("/api/mobile/authenticate", async (HttpContext c) =>
            {
                var body = await ReadBody(c);
                if (s.FindAccount(Text(body?["email"]), Text(body?["token"]), true) == null)
                    return Envelope(401, "authentication failed", null);
                var id = Guid.NewGuid().ToString("N");
                lock (s) s.Sessions.Add(id);
                c.Response.Cookies.Append("session", id, new CookieOptions { Path = "/" });
                return Ok(true);
            });

            app.MapPost("/api/mobile/sendmail", async (HttpContext c) =>
            {
                if ((await ReadBody(c))?["properties"] is not JsonObject mail) return Envelope(400, "bad request", null);
                lock (mails)
                {
                    mails.Add((JsonObject)mail.DeepClone());
                    Console.WriteLine("=== contact mail ===");
                    Console.WriteLine(mail.ToJsonString(Indented));
                }
                return Ok(true);
            });

            app.MapPut("/api/mobile/warnings/read", async (HttpContext c) =>
            {
                if (!HasSession(c, s)) return Envelope(401, "no session", null);
                var id = Text((await ReadBody(c))?["properties"]);
                lock (s)
                {
                    if (id == null || !s.Warnings.Any(w => Text(w["Id"]) == id)) return Envelope(404, "unknown warning " + id, null);
                    s.ReadWarnings.Add(id);
                }
                return Ok(true);
            });

            app.MapGet("/api/mobile/{scope}", (HttpContext c, string scope) =>
            {
                if (!IsScope(scope)) return Envelope(404, "unknown scope " + scope, null);
                if (!HasSession(c, s)) return Envelope(401, "no session", null);
                lock (s) return Ok(s.Load(scope));
            });

            app.MapPut("/api/mobile/{scope}", async (HttpContext c, string scope) =>
            {
                if (!IsScope(scope)) return Envelope(404, "unknown scope " + scope, null);
                if (!HasSession(c, s)) return Envelope(401, "no session", null);
                if ((await ReadBody(c))?["properties"] is not JsonObject props) return Envelope(400, "bad request", null);
                lock (s)
                {
                    var unknown = props.Select(p => p.Key).FirstOrDefault(name => s.Owner(scope, name) == null);
                    if (unknown != null) return Envelope(404, "unknown property " + unknown, null);
                    foreach (var p in props) s.Set(s.Owner(scope, p.Key), p.Key, p.Value);
                }
                return Ok(true);
            });

            app.MapFallback(() => Envelope(404, "not found", null));
        }

        static bool IsScope(string scope) => scope == "all" || scope == "warnings" || ValueScopes.Contains(scope);

        static bool HasSession(HttpContext c, State s)
        {
            if (!c.Request.Cookies.TryGetValue("session", out var id)) return false;
            lock (s) return s.Sessions.Contains(id);
        }

        static async Task<JsonNode> ReadBody(HttpContext c)
        {
            try { return await JsonNode.ParseAsync(c.Request.Body); }
            catch (JsonException) { return null; }
        }

        /// <summary>A JSON string's text, any other value's JSON text, null for null.</summary>
        static string Text(JsonNode node) =>
            node == null ? null : node is JsonValue v && v.TryGetValue(out string str) ? str : node.ToJsonString(Plain);

        static IResult Ok(JsonNode data) => Envelope(200, "", data);

        static IResult Envelope(int code, string msg, JsonNode data)
        {
            var envelope = new JsonObject { ["status"] = code == 200 ? "0" : code.ToString(), ["msg"] = msg, ["data"] = data?.DeepClone() };
            return Results.Content(envelope.ToJsonString(Plain), "application/json", Encoding.UTF8, code);
        }

        sealed class Account
        {
            public string Email, Token, Secret;
            public int Role;
        }

        /// <summary>The in-memory state of one running service. Callers lock it.</summary>
        sealed class State
        {
            public readonly List<Account> Accounts = new List<Account>();
            public readonly Dictionary<string, JsonObject> Scopes = new Dictionary<string, JsonObject>();
            public List<JsonObject> Warnings = new List<JsonObject>();
            public readonly HashSet<string> ReadWarnings = new HashSet<string>();
            public readonly HashSet<string> Sessions = new HashSet<string>();

            public State(string seedPath)
            {
                var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
                var seed = JsonNode.Parse(File.ReadAllText(seedPath), null, options) as JsonObject
                           ?? throw new InvalidDataException("seed file is not a JSON object: " + seedPath);
                foreach (var a in seed["accounts"] as JsonArray ?? new JsonArray())
                    Accounts.Add(new Account { Email = Text(a["email"]), Token = Text(a["token"]), Secret = Text(a["secret"]), Role = (int)a["role"] });
                foreach (var name in ValueScopes)
                    Scopes[name] = seed["scopes"]?[name] is JsonObject o ? (JsonObject)o.DeepClone() : new JsonObject();
                Warnings = ToObjects(seed["warnings"]);
            }

            /// <summary>Matches the e-mail (any case) and the portal token, or the device secret.</summary>
            public Account FindAccount(string email, string token, bool bySecret) =>
                Accounts.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)
                                             && token != null && token == (bySecret ? a.Secret : a.Token));

            public JsonObject Load(string scope)
            {
                var result = new JsonObject();
                foreach (var name in ValueScopes.Where(n => scope == "all" || scope == n))
                    foreach (var p in Scopes[name]) result[p.Key] = p.Value?.DeepClone();
                if (scope == "all" || scope == "warnings")
                    result[WarningsKey] = new JsonArray(Warnings.Where(w => !ReadWarnings.Contains(Text(w["Id"])))
                                                                .Select(w => (JsonNode)w.DeepClone()).ToArray());
                // The stand-in unit is always reachable: its last change is now, and each measurement
                // series is moved in time so that its newest value is now.
                var now = DateTime.Now;
                if (scope == "all" || scope == "settings")
                    result["KwlLastChange"] = now.ToString("s");
                foreach (var series in result.Select(p => (p.Value as JsonObject)?["measurements"]).OfType<JsonObject>()
                             .SelectMany(zones => zones.Select(z => z.Value).OfType<JsonObject>())
                             .SelectMany(resolutions => resolutions.Select(r => r.Value).OfType<JsonArray>()).Where(a => a.Count > 0))
                {
                    var shift = now - series.Max(m => DateTime.Parse(Text(m["timestamp"])));
                    foreach (var m in series)
                        m["timestamp"] = (DateTime.Parse(Text(m["timestamp"])) + shift).ToString("s");
                }
                return result;
            }

            /// <summary>The scope that holds <paramref name="name"/> when addressed through
            /// <paramref name="scope"/>, or null.</summary>
            public string Owner(string scope, string name)
            {
                if (name == WarningsKey) return scope == "all" || scope == "warnings" ? "warnings" : null;
                if (scope != "all") return Scopes.TryGetValue(scope, out var o) && o.ContainsKey(name) ? scope : null;
                return ValueScopes.FirstOrDefault(n => Scopes[n].ContainsKey(name));
            }

            public void Set(string scope, string name, JsonNode value)
            {
                if (scope == "warnings") Warnings = ToObjects(value);
                else Scopes[scope][name] = value?.DeepClone();
            }

            static List<JsonObject> ToObjects(JsonNode array) =>
                (array as JsonArray ?? new JsonArray()).OfType<JsonObject>().Select(w => (JsonObject)w.DeepClone()).ToList();
        }
    }
}
