// Stand-in for the Buttplug client library: plain. Connecting only marks the client connected, scanning
// finds no device, so nothing ever vibrates.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Buttplug.Client.Connectors.WebsocketConnector;

namespace Buttplug.Client
{
    public class ButtplugExceptionEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
    }

    public class ButtplugClient : IDisposable
    {
        public string Name { get; }
        public bool Connected { get; private set; }
        public ButtplugClientDevice[] Devices { get; } = new ButtplugClientDevice[0];
        public event EventHandler<ButtplugExceptionEventArgs> ErrorReceived;

        public ButtplugClient(string name)
        {
            Name = name;
        }

        public Task ConnectAsync(ButtplugWebsocketConnector connector)
        {
            Connected = true;
            return Task.CompletedTask;
        }

        public Task StartScanningAsync() => Task.CompletedTask;

        public Task StopScanningAsync() => Task.CompletedTask;

        public Task StopAllDevicesAsync() => Task.CompletedTask;

        public Task DisconnectAsync()
        {
            Connected = false;
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            Connected = false;
            ErrorReceived = null;
        }
    }

    /// <summary>A device; the stand-in never finds one.</summary>
    public class ButtplugClientDevice
    {
        public List<object> VibrateAttributes { get; } = new List<object>();
        public List<object> LinearAttributes { get; } = new List<object>();
        public uint MessageTimingGap { get; set; }

        public Task VibrateAsync(double speed) => Task.CompletedTask;

        public Task VibrateAsync(IEnumerable<double> speeds) => Task.CompletedTask;

        public Task LinearAsync(uint duration, double position) => Task.CompletedTask;
    }
}

namespace Buttplug.Client.Connectors.WebsocketConnector
{
    public class ButtplugWebsocketConnector
    {
        public Uri Address { get; }

        public ButtplugWebsocketConnector(Uri address)
        {
            Address = address;
        }
    }
}
