using System;
using System.Collections.Generic;
using System.Reflection;
using OpenTK.Input;
using osu.Input.Handlers;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace RetroGecko.Tests.Client.Input;

[Collection("Client statics")]
public class JoystickHandlerTests
{
    /// <summary>
    /// A pad's state as OpenTK's driver fills it in.
    /// </summary>
    private static object state(Action<object> fill)
    {
        object s = new JoystickState();
        typeof(JoystickState).GetMethod("SetIsConnected", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(s, new object[] { true });
        fill(s);
        return s;
    }

    private static void set(object s, string method, params object[] args) =>
        typeof(JoystickState).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, Array.ConvertAll(args, a => a.GetType()), null).Invoke(s, args);

    [Fact]
    public void ButtonsAndAxesPastHalfWayAreKeysAndARelease()
    {
        JoystickHandler handler = new JoystickHandler();
        object caps = Activator.CreateInstance(typeof(JoystickCapabilities), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { 2, 4, 0, true }, null);
        object rest = state(s => { });
        MethodInfo update = typeof(JoystickHandler).GetMethod("updateDevice", BindingFlags.Instance | BindingFlags.NonPublic);

        List<Keys> down = null, pressed = null;
        JoyStickHandler onDown = (sender, keys) => down = keys;
        JoyStickHandler onPressed = (sender, keys) => pressed = keys;
        JoystickHandler.OnButtonDown += onDown;
        JoystickHandler.OnButtonPressed += onPressed;
        try
        {
            update.Invoke(handler, new[] { caps, state(s =>
            {
                set(s, "SetButton", JoystickButton.Button2, true);
                set(s, "SetAxis", JoystickAxis.Axis0, (short)-20000); // -0.61: past half way to its end
                set(s, "SetAxis", JoystickAxis.Axis1, (short)6000); // 0.18: inside the dead zone
            }), rest });

            Assert.Equal(new[] { Keys.Joy1 + 2, Keys.JoyAxis0A }, down.ToArray());
            Assert.True(JoystickHandler.IsKeyDown(Keys.Button0 + 2));
            Assert.Equal(new[] { Keys.Joy1 + 2, Keys.JoyAxis0A }, pressed.ToArray());

            pressed = null;
            update.Invoke(handler, new[] { caps, state(s => { }), rest });

            Assert.Null(pressed);
            Assert.False(JoystickHandler.IsKeyDown(Keys.Joy1 + 2));
            Assert.True(JoystickHandler.IsLastKeyDown(Keys.Joy1 + 2));
        }
        finally
        {
            JoystickHandler.OnButtonDown -= onDown;
            JoystickHandler.OnButtonPressed -= onPressed;
        }
    }
}
