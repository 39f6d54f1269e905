// Stand-in for Google Drive's file download (https://drive.google.com/uc?export=download&id=ID), which the cheat
// "Download Config" reads: a small local HTTP server giving each file of a folder by the id in the URL (<id>.json).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace ConfigDrive
{
    public static class Server
    {
        /// <summary>Serves the folder on 127.0.0.1:port (0: a free port) in the background and returns the
        /// download prefix to put in CONFIG_DRIVE_URL.</summary>
        public static string Start(string folder, int port = 0)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(() => { while (true) Serve(listener.GetContext(), folder); });
            return "http://127.0.0.1:" + port + "/uc?export=download&id=";
        }

        static void Serve(HttpListenerContext context, string folder)
        {
            string id = context.Request.QueryString["id"] ?? "";
            string file = Path.Combine(folder, id + ".json");
            bool found = context.Request.Url.AbsolutePath == "/uc" && id.Length > 0 && id == Path.GetFileName(id) && File.Exists(file);
            context.Response.StatusCode = found ? 200 : 404;
            if (found)
                context.Response.OutputStream.Write(File.ReadAllBytes(file));
            context.Response.Close();
        }

        /// <summary>dotnet run --project stubs/ConfigDrive [-- FOLDER [PORT]]: serves FOLDER (default: the sample files).</summary>
        public static void Main(string[] args)
        {
            string folder = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "files");
            Console.WriteLine("CONFIG_DRIVE_URL=" + Start(folder, args.Length > 1 ? int.Parse(args[1]) : 0));
            Console.WriteLine("Serving " + folder + " until stopped (Ctrl+C).");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
