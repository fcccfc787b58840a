using System.Reflection;
using osu.Configuration;
using osu.Input;
using osu.Input.Handlers;
using Xunit;

namespace RetroGecko.Tests.Client.Input;

[Collection("Client statics")]
public class EloTouchscreenHandlerTests
{
    [Fact]
    public void TwoTouchesNearOppositeCornersCalibrateRawToWindowPixels()
    {
        if (osu.GameBase.Instance == null)
            new osu.GameBase(null);
        EloTouchscreenHandler handler = new EloTouchscreenHandler();
        MethodInfo calibrate = typeof(EloTouchscreenHandler).GetMethod("HandleCalibration", BindingFlags.Instance | BindingFlags.NonPublic);
        string saved = ConfigManager.sTouchCalibration;
        try
        {
            // The screen's driver moves the system pointer to the touch; the raw axes run 10 units a pixel from 1000 and 500.
            InputManager.windowMouse = new Microsoft.Xna.Framework.Vector2(100, 150);
            calibrate.Invoke(handler, new object[] { new TouchPoint { X = 2000, Y = 2000 } });
            Assert.False(handler.Calibrated);

            InputManager.windowMouse = new Microsoft.Xna.Framework.Vector2(700, 650);
            calibrate.Invoke(handler, new object[] { new TouchPoint { X = 8000, Y = 7000 } });
            Assert.True(handler.Calibrated);
            Assert.Equal("10:10:1000:500", (string)ConfigManager.sTouchCalibration);
        }
        finally
        {
            ConfigManager.sTouchCalibration.Value = saved;
            InputManager.windowMouse = Microsoft.Xna.Framework.Vector2.Zero;
        }
    }
}
