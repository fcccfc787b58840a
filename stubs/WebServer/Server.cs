// Stand-in for the game's web server: answers the paths the client requests from its web host
// (ConfigManager.sWebHost) with the files kept in a data folder. "/d/<set id>" (and "/d/<set id>n", the
// set without its video) is the beatmap set download: the package <data>/d/<set id>.osz.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;

namespace WebServer
{
    public sealed class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string dataFolder;

        public Server(int port, string dataFolder)
        {
            this.dataFolder = dataFolder;
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(run) { IsBackground = true, Name = "Web stand-in" }.Start();
        }

        private void run()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }

                using (HttpListenerResponse response = context.Response)
                {
                    string file = find(context.Request.Url.AbsolutePath);
                    Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} -> {(file == null ? 404 : 200)}");
                    if (file == null)
                    {
                        response.StatusCode = 404;
                        continue;
                    }

                    byte[] data = File.ReadAllBytes(file);
                    response.ContentType = "application/octet-stream";
                    response.ContentLength64 = data.Length;
                    response.OutputStream.Write(data, 0, data.Length);
                }
            }
        }

        /// <summary>
        /// The data file a path asks for, or null when the folder holds none.
        /// </summary>
        private string find(string path)
        {
            Match download = Regex.Match(path, @"^/d/(\d+)n?$");
            if (!download.Success)
                return null;
            string file = Path.Combine(dataFolder, "d", download.Groups[1].Value + ".osz");
            return File.Exists(file) ? file : null;
        }

        public void Dispose() => listener.Close();
    }
}
