// Stand-in for the game's backend server: HTTPS account and CMS routes and the game-server WebSocket session, with in-memory state seeded from data/seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Playground;
using Playground.Sockets;

namespace PlaygroundServer
{
    public partial class StandIn
    {
        private class Account { public AccountType Type; public string Pass; public long PKey; }
        private class Mail { public InfoMailHead Head; public string ExecType; public object[] Rewards; }
        private class PlayerState { public InfoPlayer Info; public Dictionary<string, object> Props; public List<Mail> Mail = new List<Mail>(); }
        private class AreaState { public InfoArea Info; public Dictionary<string, object> Props; public List<Dictionary<long, AreaEntity>> Layers; public HashSet<Session> Listeners = new HashSet<Session>(); }

        private readonly object m_lock = new object();
        private readonly string m_folder;
        private WebApplication m_app;
        private JsonElement m_seed;
        private Dictionary<string, Account> m_accounts;
        private Dictionary<string, long> m_tokens;
        private Dictionary<string, long> m_codes;
        private Dictionary<long, PlayerState> m_players;
        private Dictionary<string, AreaState> m_areas;
        private readonly List<Session> m_sessions = new List<Session>();
        private long m_nextKey;

        public Content Content { get; private set; }

        // Added to the real clock (ms) for every time the server hands out.
        public long ClockOffset { get; set; }

        public long NowMs { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ClockOffset; } }

        public StandIn(string folder = null)
        {
            m_folder = folder ?? AppContext.BaseDirectory;
            Reset();
        }

        public static void Main(string[] args)
        {
            StandIn server = new StandIn();
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 443);
            Console.WriteLine("Server stand-in listening on https://localhost:" + (args.Length > 0 ? args[0] : "443"));
            server.m_app.WaitForShutdownAsync().GetAwaiter().GetResult();
        }

        // Back to the seed: accounts, players, mail, areas and content; open sessions are closed.
        public void Reset()
        {
            Session[] open;
            lock (m_lock)
            {
                m_seed = JsonDocument.Parse(File.ReadAllText(Path.Combine(m_folder, "data", "seed.json"))).RootElement;
                m_accounts = new Dictionary<string, Account>();
                m_tokens = new Dictionary<string, long>();
                m_codes = new Dictionary<string, long>();
                m_players = new Dictionary<long, PlayerState>();
                m_areas = new Dictionary<string, AreaState>();
                m_channels = new Dictionary<string, List<ChatChannelMessage>>();
                m_nextKey = 1000;
                ClockOffset = 0;
                Content = new Content(Path.Combine(m_folder, "content"));
                foreach (JsonElement a in m_seed.GetProperty("areas").EnumerateArray())
                {
                    AreaState area = new AreaState()
                    {
                        Info = new InfoArea() { Name = a.GetProperty("name").GetString(), Layers = a.GetProperty("layers").GetInt32(), Status = a.GetProperty("status").GetString(), Category = (AreaCategory)a.GetProperty("category").GetInt32() },
                        Props = Map(a.GetProperty("props")),
                        Layers = new List<Dictionary<long, AreaEntity>>()
                    };
                    foreach (JsonElement layer in a.GetProperty("entities").EnumerateArray())
                        area.Layers.Add(layer.EnumerateArray().Select(e => new AreaEntity()
                        {
                            Type = (AreaEntityType)e.GetProperty("type").GetInt32(),
                            Key = e.GetProperty("key").GetInt64(),
                            Loc = new Point2i(e.GetProperty("x").GetInt32(), e.GetProperty("y").GetInt32()).Serialize(),
                            Data = Pack(Content.FromJson(e.GetProperty("data")))
                        }).ToDictionary(e => e.Key));
                    m_areas[area.Info.Name] = area;
                }
                open = m_sessions.ToArray();
                m_sessions.Clear();
            }
            foreach (Session s in open)
            {
                try
                {
                    s.Socket.Abort();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        public void Start(int port = 443)
        {
            X509Certificate2 cert = Certificate();
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions() { ContentRootPath = m_folder });
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(o => o.ListenLocalhost(port, l => l.UseHttps(cert)));
            m_app = builder.Build();
            m_app.UseWebSockets();
            m_app.MapPost("/account/{action}", async (string action, HttpRequest req) => Results.Text(AccountRequest(action, (await JsonDocument.ParseAsync(req.Body)).RootElement)));
            m_app.MapGet("/cms/info/{game}/{stage}/{build}", (string game, string stage, string build, HttpRequest req) =>
            {
                JsonElement cms = m_seed.GetProperty("cms");
                if (game != cms.GetProperty("game").GetString() || stage != cms.GetProperty("stage").GetString())
                    return Results.Text("failed");
                return Results.Text(req.Host.Host + "," + (req.Host.Port ?? 443) + ",/content");
            });
            m_app.MapMethods("/content/{id}/{name}", new[] { "GET", "HEAD" }, (long id, string name, HttpContext ctx) =>
            {
                byte[] data = Content.Get(id, name);
                if (data == null)
                    return Results.NotFound();
                ctx.Response.Headers.ETag = "\"" + Content.Hash(data) + "\"";
                return Results.Bytes(data, "application/octet-stream");
            });
            m_app.Map("/ws", async (HttpContext ctx) =>
            {
                if (!ctx.WebSockets.IsWebSocketRequest)
                {
                    ctx.Response.StatusCode = 400;
                    return;
                }
                await Run(new Session() { Socket = await ctx.WebSockets.AcceptWebSocketAsync() });
            });
            m_app.StartAsync().GetAwaiter().GetResult();
        }

        public void Stop()
        {
            m_app.StopAsync().GetAwaiter().GetResult();
        }

        // A self-signed localhost certificate, made once and kept in the user's profile; it is added
        // to the user's trusted root store so that clients on this machine accept it.
        private static X509Certificate2 Certificate()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playground-standin");
            string path = Path.Combine(dir, "localhost.pfx");
            X509Certificate2 cert = File.Exists(path) ? X509CertificateLoader.LoadPkcs12FromFile(path, null) : null;
            if (cert == null || cert.NotAfter < DateTime.Now.AddDays(7))
            {
                using (RSA rsa = RSA.Create(2048))
                {
                    CertificateRequest req = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    SubjectAlternativeNameBuilder san = new SubjectAlternativeNameBuilder();
                    san.AddDnsName("localhost");
                    san.AddIpAddress(IPAddress.Loopback);
                    san.AddIpAddress(IPAddress.IPv6Loopback);
                    req.CertificateExtensions.Add(san.Build());
                    req.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
                    req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection() { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                    using (X509Certificate2 made = req.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(5)))
                    {
                        Directory.CreateDirectory(dir);
                        File.WriteAllBytes(path, made.Export(X509ContentType.Pfx));
                    }
                }
                cert = X509CertificateLoader.LoadPkcs12FromFile(path, null);
            }
            using (X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                if (store.Certificates.Find(X509FindType.FindByThumbprint, cert.Thumbprint, false).Count == 0)
                    store.Add(X509CertificateLoader.LoadCertificate(cert.RawData));
            }
            return cert;
        }

        // Account routes answer "ok,<value>" or "failed,<Error name>".
        private string AccountRequest(string action, JsonElement body)
        {
            lock (m_lock)
            {
                AccountType type = (AccountType)body.GetProperty("type").GetInt32();
                string name = body.TryGetProperty("name", out JsonElement n) ? n.GetString() : body.GetProperty("id").GetString();
                string pass = body.TryGetProperty("pass", out JsonElement p) ? p.GetString() : null;
                string key = type + ":" + name;
                if (string.IsNullOrEmpty(name) || (type == AccountType.PLAYGROUND && string.IsNullOrEmpty(pass)))
                    return "failed,INVALID_AUTH_FORMAT";
                Account acc;
                bool known = m_accounts.TryGetValue(key, out acc);
                if (known && acc.Pass != pass)
                    return "failed,INVALID_AUTH_DATA";
                switch (action)
                {
                    case "create":
                        if (!known)
                            m_accounts[key] = acc = new Account() { Type = type, Pass = pass, PKey = NewPlayer(name) };
                        return "ok," + NewToken(acc.PKey);
                    case "validate":
                        return known ? "ok," + NewToken(acc.PKey) : "failed,INVALID_AUTH_DATA";
                    case "code":
                        if (!known)
                            return "failed,INVALID_AUTH_DATA";
                        string code = RandomNumberGenerator.GetHexString(6);
                        m_codes[code] = acc.PKey;
                        return "ok," + code;
                    case "link":
                        long pkey;
                        if (!known || !m_codes.Remove(body.GetProperty("code").GetString(), out pkey))
                            return "failed,INVALID_TOKEN";
                        acc.PKey = pkey;
                        return "ok," + pkey;
                }
                return "failed,NOT_FOUND";
            }
        }

        private string NewToken(long pkey)
        {
            string token = RandomNumberGenerator.GetHexString(32);
            m_tokens[token] = pkey;
            return token;
        }

        private long NewPlayer(string name)
        {
            JsonElement seed = m_seed.GetProperty("player");
            PlayerState player = new PlayerState()
            {
                Info = new InfoPlayer(++m_nextKey, "1", name, 0) { Meta = seed.GetProperty("meta").GetInt32() },
                Props = Map(seed.GetProperty("props"))
            };
            foreach (JsonElement m in m_seed.GetProperty("mail").EnumerateArray())
            {
                InfoMailHead head = new InfoMailHead(++m_nextKey, player.Info.PKey, 0, NowMs, m.GetProperty("title").GetString());
                head.Tags = m.GetProperty("tags").EnumerateArray().Select(t => t.GetString()).ToList();
                player.Mail.Add(new Mail() { Head = head, ExecType = m.GetProperty("execType").GetString(), Rewards = (object[])Content.FromJson(m.GetProperty("data")) });
            }
            m_players[player.Info.PKey] = player;
            return player.Info.PKey;
        }

        private static Dictionary<string, object> Map(JsonElement e)
        {
            return ((Dictionary<object, object>)Content.FromJson(e)).ToDictionary(kv => (string)kv.Key, kv => kv.Value);
        }

        public static byte[] Pack(object value)
        {
            return MessagePack.MessagePackSerializer.Serialize<object>(value);
        }
    }
}
