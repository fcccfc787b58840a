// Stand-in for the game's web server: serves the data folder on 127.0.0.1 (port 80, the client's
// sWebHost http://127.0.0.1, or the port given) until Enter is pressed.
using System;

namespace WebServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 80;
            string data = args.Length > 1 ? args[1] : "web";
            using (Server server = new Server(port, data))
            {
                server.Start();
                Console.WriteLine($"Web stand-in on http://127.0.0.1:{port}/ serving {System.IO.Path.GetFullPath(data)}. Enter quits.");
                Console.ReadLine();
            }
        }
    }
}
