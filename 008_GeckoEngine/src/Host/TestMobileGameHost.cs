/*
 * Behaves as the desktop host except that IsMobile reports true.
 */
using GeckoEngine.Host;
using GeckoEngine.Host.Hardware;

namespace GeckoEngine.Host;

public sealed class TestMobileGameHost : DesktopGameHost
{
    public override bool IsMobile => true;
}
