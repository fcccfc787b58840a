// Stand-in for OpenTabletDriver's plug-in API: what a tablet is and what it reports.
using System;

namespace OpenTabletDriver.Plugin.Tablet
{
    /// <summary>The digitizer's size in millimetres and its resolution in device units.</summary>
    public class DigitizerSpecifications
    {
        public float Width { get; set; }
        public float Height { get; set; }
        public float MaxX { get; set; }
        public float MaxY { get; set; }
    }

    public class TabletSpecifications
    {
        public DigitizerSpecifications Digitizer { get; set; }
    }

    public class TabletProperties
    {
        public string Name { get; set; }
        public TabletSpecifications Specifications { get; set; } = new TabletSpecifications();
    }

    public class TabletReference
    {
        public TabletReference(TabletProperties properties) => Properties = properties;

        public TabletProperties Properties { get; }
    }

    public interface ITabletReport : Devices.IDeviceReport
    {
        bool[] PenButtons { get; }
    }
}

namespace OpenTabletDriver.Plugin.Devices
{
    public interface IDeviceReport
    {
    }
}

namespace OpenTabletDriver.Plugin.Platform.Pointer
{
    public interface IAbsolutePointer
    {
        void SetPosition(System.Numerics.Vector2 pos);
    }

    public interface IPressureHandler
    {
        void SetPressure(float percentage);
    }
}

namespace OpenTabletDriver.Plugin.Output
{
    /// <summary>Maps the Input area of a tablet onto the Output area of the screen.</summary>
    public abstract class AbsoluteOutputMode
    {
        public abstract Platform.Pointer.IAbsolutePointer Pointer { get; set; }
        public Area Input { get; set; }
        public Area Output { get; set; }
        public Tablet.TabletReference Tablet { get; set; }
        public bool AreaClipping { get; set; }
        public bool AreaLimiting { get; set; }
    }
}

namespace OpenTabletDriver.Plugin.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginNameAttribute(string name) : Attribute
    {
        public string Name { get; } = name;
    }
}
