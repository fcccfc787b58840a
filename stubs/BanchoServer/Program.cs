// Stand-in for the bancho server: listens on 127.0.0.1 for the client's TCP connector (port 10000)
// and WebSocket connector (port 13381, the config's ws://127.0.0.1:13381), or the ports given as arguments.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using osu_common.Helpers;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace BanchoServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int tcpPort = args.Length > 0 ? int.Parse(args[0]) : 10000;
            int wsPort = args.Length > 1 ? int.Parse(args[1]) : 13381;

            Server server = new Server();
            Start(server, tcpPort, wsPort);
            Console.WriteLine($"Bancho stand-in on 127.0.0.1: TCP {tcpPort}, WebSocket {wsPort}. Enter quits.");
            Console.ReadLine();
        }

        /// <summary>
        /// Opens both listeners for the server; answers the WebSocket server so a caller can stop it.
        /// </summary>
        public static WebSocketServer Start(Server server, int tcpPort, int wsPort)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, tcpPort);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => serveTcp(server, client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();

            WebSocketServer ws = new WebSocketServer(IPAddress.Loopback, wsPort);
            ws.AddWebSocketService("/", () => new WebSocketSession(server));
            ws.Start();
            return ws;
        }

        /// <summary>
        /// A TCP client sends three login lines, then packets.
        /// </summary>
        private static void serveTcp(Server server, TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            object writeLock = new object();
            Session session = null;
            try
            {
                string[] login = { readLine(stream), readLine(stream), readLine(stream) };
                session = server.Login(login[0], login[1], data =>
                {
                    // A client that has just gone is logged out by its own reader; what is sent to it meanwhile is dropped.
                    lock (writeLock)
                    {
                        try
                        {
                            stream.Write(data, 0, data.Length);
                        }
                        catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                        {
                        }
                    }
                }, client.Close);
                if (session == null)
                    return;

                SerializationReader sr = new SerializationReader(stream);
                while (true)
                    server.HandlePacket(session, sr);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is EndOfStreamException)
            {
            }
            finally
            {
                if (session != null)
                    server.Logout(session);
                client.Close();
            }
        }

        private static string readLine(Stream stream)
        {
            MemoryStream line = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) != '\n')
            {
                if (b < 0)
                    throw new EndOfStreamException();
                line.WriteByte((byte)b);
            }
            return Encoding.UTF8.GetString(line.ToArray());
        }

        /// <summary>
        /// A WebSocket client sends its login lines as one text message, then packets as binary messages.
        /// </summary>
        private class WebSocketSession : WebSocketBehavior
        {
            private readonly Server server;
            private Session session;

            public WebSocketSession(Server server)
            {
                this.server = server;
            }

            protected override void OnMessage(MessageEventArgs e)
            {
                if (e.IsText)
                {
                    string[] login = e.Data.Split('\n');
                    session = server.Login(login[0], login.Length > 1 ? login[1] : string.Empty, Send, () => Sessions.CloseSession(ID));
                    return;
                }

                if (session == null)
                    return;

                MemoryStream ms = new MemoryStream(e.RawData);
                SerializationReader sr = new SerializationReader(ms);
                while (ms.Position < ms.Length)
                    server.HandlePacket(session, sr);
            }

            protected override void OnClose(CloseEventArgs e)
            {
                if (session != null)
                    server.Logout(session);
            }
        }
    }
}
