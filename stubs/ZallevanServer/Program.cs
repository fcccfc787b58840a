// Stand-in for the Zallevan multiplayer server: a WebSocket server on 127.0.0.1 at ws://127.0.0.1:<port>/zallevan_mp
// (port 80 by default, as the client's gServerUrl), each binary message one MessagePack packet.
using System;
using System.Net;
using MessagePack;
using WebSocketSharp;
using WebSocketSharp.Server;
using Zallevan.Multiplayer.Common;

namespace ZallevanServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 80;
            Start(new Server(), port);
            Console.WriteLine($"Zallevan multiplayer stand-in on ws://127.0.0.1:{port}/zallevan_mp. Enter quits.");
            Console.ReadLine();
        }

        /// <summary>
        /// Opens the WebSocket listener for the server; answers it so a caller can stop it.
        /// </summary>
        public static WebSocketServer Start(Server server, int port)
        {
            WebSocketServer ws = new WebSocketServer(IPAddress.Loopback, port);
            ws.AddWebSocketService("/zallevan_mp", () => new Session(server));
            ws.Start();
            return ws;
        }

        private class Session : WebSocketBehavior
        {
            private readonly Server server;

            public Session(Server server)
            {
                this.server = server;
            }

            protected override void OnOpen()
            {
                server.Open(ID, packet =>
                {
                    // A client that is going is logged out by its own close; what is sent to it meanwhile is dropped.
                    if (State == WebSocketState.Open)
                        Send(MessagePackSerializer.Serialize(packet));
                });
            }

            protected override void OnMessage(MessageEventArgs e)
            {
                if (e.IsBinary)
                    server.Handle(ID, MessagePackSerializer.Deserialize<IPacket>(e.RawData));
            }

            protected override void OnClose(CloseEventArgs e)
            {
                server.Close(ID);
            }
        }
    }
}
