// Stand-in for OpenTabletDriver's driver: plain, as tablets are devices. Detect lists one stand-in
// tablet (152 x 95 mm, 100 device units per millimetre) whose pen never reports.
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using OpenTabletDriver.Plugin.Devices;
using OpenTabletDriver.Plugin.Output;
using OpenTabletDriver.Plugin.Tablet;

namespace OpenTabletDriver
{
    public class DriverServiceCollection : ServiceCollection
    {
    }

    public class DevicesChangedEventArgs(IEnumerable<InputDevice> additions, IEnumerable<InputDevice> removals) : EventArgs
    {
        public IEnumerable<InputDevice> Additions { get; } = additions;
        public IEnumerable<InputDevice> Removals { get; } = removals;
    }

    public class CompositeDeviceHub
    {
        public event EventHandler<DevicesChangedEventArgs> DevicesChanged;
    }

    public class InputDevice
    {
        public event EventHandler<IDeviceReport> Report;
        public event EventHandler<bool> ConnectionStateChanged;
    }

    public class InputDeviceTree(TabletProperties properties, IList<InputDevice> inputDevices)
    {
        public TabletProperties Properties { get; } = properties;
        public IList<InputDevice> InputDevices { get; } = inputDevices;
        public AbsoluteOutputMode OutputMode { get; set; }

        public TabletReference CreateReference() => new TabletReference(Properties);
    }

    public class Driver : IDisposable
    {
        public event EventHandler<IEnumerable<TabletReference>> TabletsChanged;

        public CompositeDeviceHub CompositeDeviceHub { get; } = new CompositeDeviceHub();

        public IEnumerable<InputDeviceTree> InputDevices { get; private set; } = Array.Empty<InputDeviceTree>();

        public bool Detect()
        {
            var digitizer = new DigitizerSpecifications { Width = 152, Height = 95, MaxX = 15200, MaxY = 9500 };
            var properties = new TabletProperties { Name = "Stand-in tablet", Specifications = new TabletSpecifications { Digitizer = digitizer } };
            InputDevices = new[] { new InputDeviceTree(properties, new List<InputDevice> { new InputDevice() }) };
            return true;
        }

        public void Dispose()
        {
        }
    }
}
