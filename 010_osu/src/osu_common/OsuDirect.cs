/*
 * Protocol and experimental bit flags, a runtime version list, and display and seasonal settings,
 * all hidden from COM.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace osu_common
{
    /// <summary>
    /// Each flag is its own bit, so sets combine with |, for example Disable_TCP_Nagle | UDP_Relay
    /// = 33.
    /// </summary>
    [ComVisible(false)]
    [Flags]
    public enum ProtocolFlags
    {
        Disable_TCP_Nagle = 1,
        Ping_Keepalive_TcpConnection = 2,
        Periodic_Premissions_Check = 4,
        UseBigStructuresInGameModeSetup = 8,
        SendCursorDataForLocalTest = 16,
        UDP_Relay = 32
    }

    [ComVisible(false)]
    [Flags]
    public enum ExperimentalFlags
    {
        UseMsgReceiver = 1,
        FileAdder = 8,
        SomeExperimenting = 16,
        UntampeadAgr = 32
    }

    [ComVisible(false)]
    public enum FrameworkVersion
    {
        dotnet30,
        dotnet35,
        dotnet4,
        dotnet45
    }

    [ComVisible(false)]
    public enum ScaleMode
    {
        Letterbox,
        WidescreenConservative,
        WidescreenAlways
    }

    /// <summary>
    /// Sometimes is zero, so it is the default value.
    /// </summary>
    [ComVisible(false)]
    public enum SeasonalChoice
    {
        Sometimes,
        Never,
        Always
    }
}
