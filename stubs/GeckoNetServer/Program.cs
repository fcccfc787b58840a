// Stand-in for the GeckoNet server: starts the UDP server on 127.0.0.1 and runs until killed.
namespace GeckoNetServer;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : GeckoNet.Common.GeckoNetConstants.PORT;
        using var server = new Server(port);
        server.Start();
        Console.WriteLine($"GeckoNet stand-in listening on udp 127.0.0.1:{port}");
        Thread.Sleep(Timeout.Infinite);
    }
}
