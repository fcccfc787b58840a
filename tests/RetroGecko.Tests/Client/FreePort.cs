using System.Net;
using System.Net.Sockets;
using osu.Configuration;

namespace RetroGecko.Tests.Client;

/// <summary>
/// A TCP port of this machine that nothing listens on when asked: the tests' stand-in servers start there.
/// </summary>
internal static class FreePort
{
    internal static int Next()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}

/// <summary>
/// The games the client tests run in this process listen for the old TCP IPC on a free port, not the default one.
/// </summary>
public class ClientPorts
{
    public ClientPorts()
    {
        ConfigManager.sIpcPort = FreePort.Next();
    }
}
