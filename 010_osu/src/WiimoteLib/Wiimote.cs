// Stand-in for the Wiimote device of WiimoteLib: a plain stand-in, as no Wiimote is paired with this
// machine. Connect finds none and says so as WiimoteLib does; the state stays at rest.
using System;

namespace WiimoteLib
{
    public class WiimoteNotFoundException : Exception
    {
        public WiimoteNotFoundException(string message) : base(message)
        {
        }
    }

    public class WiimoteState
    {
        public ButtonState ButtonState;
        public IRState IRState;
    }

    public class Wiimote : IDisposable
    {
        public WiimoteState WiimoteState { get; } = new WiimoteState();

        public void Connect()
        {
            throw new WiimoteNotFoundException("No Wiimotes found in HID device list.");
        }

        public void Disconnect()
        {
        }

        public void Dispose()
        {
        }
    }
}

namespace WiimoteLib
{
    public struct Point
    {
        public int X, Y;
    }

    public struct PointF
    {
        public float X, Y;
    }

    public struct Point3
    {
        public int X, Y, Z;
    }

    public struct Point3F
    {
        public float X, Y, Z;
    }

    public struct IRSensor
    {
        public bool Found;
        public PointF Position;
    }
}

namespace WiimoteLib
{
    /// <summary>
    /// The serialisation marks the state types carry where System.Windows.Serialization is not built in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
    public class DataContractAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DataMemberAttribute : Attribute
    {
    }
}
