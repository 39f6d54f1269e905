// Stand-in for the game's cloud-save server (https://cloud-save.example/, called by OnlineManager): a small HTTP server
// written for this project, not the game's server. Users, tokens and profiles are kept in a JSON file.
//   GET  api/user/auth?userId=&pwd=      registers the user on first sight, else checks pwd; answers {"Token":...}
//   GET  api/profile/get                 (header x-access-token) answers the stored profile with its Hash, or {}
//   POST api/profile/save                (header x-access-token, form fields GameData, HeroData, Slot1-3Data)
//                                        stores the profile and answers {"Hash":...}
// A wrong pwd, an unknown token or an unknown path answers an HTTP error with an empty body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace CloudSave
{
    public class CloudSaveServer : IDisposable
    {
        static readonly string[] ProfileFields = { "GameData", "HeroData", "Slot1Data", "Slot2Data", "Slot3Data" };

        public class Store
        {
            public Dictionary<string, string> Passwords { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, string> Tokens { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, Dictionary<string, string>> Profiles { get; set; } = new Dictionary<string, Dictionary<string, string>>();
        }

        readonly HttpListener mListener = new HttpListener();
        readonly string mFile;
        readonly Store mStore;

        public int Port { get; }

        CloudSaveServer(int port, string file)
        {
            Port = port;
            mFile = file;
            mStore = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
            mListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            mListener.Start();
            Task.Run(Serve);
        }

        /// <summary>Serves on 127.0.0.1:port (0: a free port) until disposed.</summary>
        public static CloudSaveServer Start(int port, string file)
        {
            if (port == 0)
            {
                var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            return new CloudSaveServer(port, file);
        }

        public static void Main(string[] args)
        {
            using (var server = Start(args.Length > 0 ? int.Parse(args[0]) : 8085, args.Length > 1 ? args[1] : "cloud.json"))
            {
                Console.WriteLine("cloud-save stand-in on http://127.0.0.1:" + server.Port + "/ keeping " + server.mFile + " (Ctrl+C stops)");
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }

        async Task Serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await mListener.GetContextAsync(); }
                catch (Exception) { return; }
                int status = 200;
                string body;
                lock (mStore)
                    body = Answer(ctx.Request, ref status);
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        string Answer(HttpListenerRequest req, ref int status)
        {
            string path = req.Url.AbsolutePath;
            if (path == "/api/user/auth" && req.HttpMethod == "GET")
            {
                string user = req.QueryString["userId"], pwd = req.QueryString["pwd"], known;
                if (string.IsNullOrEmpty(user) || mStore.Passwords.TryGetValue(user, out known) && known != pwd)
                {
                    status = 401;
                    return null;
                }
                mStore.Passwords[user] = pwd;
                string token = Guid.NewGuid().ToString("N");
                mStore.Tokens[token] = user;
                Keep();
                return JsonSerializer.Serialize(new Dictionary<string, string> { { "Token", token } });
            }
            string owner;
            if (!mStore.Tokens.TryGetValue(req.Headers["x-access-token"] ?? "", out owner))
            {
                status = path.StartsWith("/api/profile/") ? 401 : 404;
                return null;
            }
            Dictionary<string, string> profile;
            if (path == "/api/profile/get" && req.HttpMethod == "GET")
                return mStore.Profiles.TryGetValue(owner, out profile) ? JsonSerializer.Serialize(profile) : "{}";
            if (path == "/api/profile/save" && req.HttpMethod == "POST")
            {
                string form;
                using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
                    form = reader.ReadToEnd();
                var fields = System.Web.HttpUtility.ParseQueryString(form);
                profile = ProfileFields.ToDictionary(f => f, f => fields[f] ?? "");
                profile["Hash"] = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(string.Join("\n", profile.Values))));
                mStore.Profiles[owner] = profile;
                Keep();
                return JsonSerializer.Serialize(new Dictionary<string, string> { { "Hash", profile["Hash"] } });
            }
            status = 404;
            return null;
        }

        void Keep()
        {
            File.WriteAllText(mFile + ".tmp", JsonSerializer.Serialize(mStore));
            File.Move(mFile + ".tmp", mFile, true);
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }
}
