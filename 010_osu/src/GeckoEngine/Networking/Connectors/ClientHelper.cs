using System.Net.Sockets;

namespace GeckoEngine.Networking.Connectors
{
    public static class ClientHelper
    {
        /// <summary>
        /// Opens a TCP connection to the given host and port.
        /// </summary>
        public static TcpClient Connect(string host, int port)
        {
            TcpClient client = new TcpClient();
            client.Connect(host, port);
            return client;
        }
    }
}
