/*
 * Carries Bancho traffic over a WebSocket, with websocket-sharp doing the I/O on its own threads
 * and every socket event forwarded to BanchoClient. Initialize must run before Connect or Send,
 * since it creates the socket and wires the events. Dispose unhooks the events before closing, so
 * the close it causes does not reach BanchoClient.
 */
using System;
using System.IO;
using GeckoEngine;
using osu_common;
using WebSocketSharp;
using WebSocketSharp.Server;
using WebSocketState = WebSocketSharp.WebSocketState;

namespace osu.Online
{
    public class WebSocketBanchoConnector : IBanchoConnector, IDisposable
    {
        private WebSocket _websocket;

        public bool IsAlive => _websocket != null && _websocket.IsAlive;

        /// <summary>
        /// Always 0, because incoming data is pushed through OnBanchoMessage and never pulled.
        /// </summary>
        public int BytesAvailable => 0;

        public void Initialize()
        {
            GameBase.Instance.Logger.LogInfo(GeckoCategory.Network, "Using WebSocketBanchoConnector for this connection".AsSpan());

            _websocket = new WebSocket(Configuration.ConfigManager.sWebSocketBanchoHost);

            // Only secure (wss) connections get TLS 1.2 and 1.3 enabled.
            if (_websocket.IsSecure)
            {
                _websocket.SslConfiguration.EnabledSslProtocols =
                    System.Security.Authentication.SslProtocols.Tls12 | System.Security.Authentication.SslProtocols.Tls13;
            }

            // Packet-level compression is turned off and Deflate at the WebSocket layer is used
            // instead.
            OsuCommon.UseCompression = false;
            _websocket.Compression = CompressionMethod.Deflate;
            _websocket.OnClose += OnBanchoClose;
            _websocket.OnError += OnBanchoError;
            _websocket.OnMessage += OnBanchoMessage;
            _websocket.OnOpen += OnBanchoOpen;
            _websocket.WaitTime = TimeSpan.FromSeconds(30);
        }

        private void OnBanchoClose(object sender, CloseEventArgs e)
        {
            GameBase.Instance.Logger.LogInfo(GeckoCategory.Network, $"Connection closed: {e.Reason} ({e.Code})".AsSpan());
            // A closed socket queues a disconnect rather than failing the connection.
            BanchoClient.QueueDisconnect();
        }

        private void OnBanchoError(object sender, WebSocketSharp.ErrorEventArgs e)
        {
            GameBase.Instance.Logger.LogError(GeckoCategory.Network, ("Connection error: " + e.Message).AsSpan());
            // Errors fail the connection in BanchoClient after being logged.
            BanchoClient.FailConnection("Connection error.");
        }

        private void OnBanchoOpen(object sender, EventArgs e)
        {
            BanchoClient.OnBanchoOpen();
        }

        private void OnBanchoMessage(object sender, MessageEventArgs e)
        {
            using MemoryStream ms = new MemoryStream(e.RawData);
            BanchoClient.ProcessRawPacket(ms);
        }

        public void Send(string str) => _websocket.Send(str);

        /// <summary>
        /// ToArray copies the whole stream, whatever its current position.
        /// </summary>
        public void Send(MemoryStream data) => Send(data.ToArray());

        public void Send(byte[] data) => _websocket.Send(data);

        public void Poll() 
        { 
            // nothing to do here since websocket-sharp creates its own thread for polling
        }

        public void Connect() => _websocket.Connect();

        /// <summary>
        /// Null-safe, so Dispose works even when Initialize never ran.
        /// </summary>
        public void Close() => _websocket?.Close();

        public void Dispose()
        {
            if(_websocket != null)
            {
                _websocket.OnClose -= OnBanchoClose;
                _websocket.OnError -= OnBanchoError;
                _websocket.OnMessage -= OnBanchoMessage;
                _websocket.OnOpen -= OnBanchoOpen;
            }
            
            Close();
            GC.SuppressFinalize(this);
        }
    }
}
