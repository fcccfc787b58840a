using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using osu;
using osu.Framework;
using OpenTK.Graphics;
using Xunit;

namespace RetroGecko.Tests.Client;

/// <summary>
/// The host's message loop, run as the game runs it, with a modal dialog opened from a game tick.
/// </summary>
[Collection("Client statics")]
public class WindowsGameHostTests
{
    /// <summary>
    /// Queues a mouse message for the control at its point (5, 5), through Mono's internal PostMessage.
    /// </summary>
    private static void post(Control control, int message, int buttons)
    {
        Type xplatUI = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI");
        Type msg = typeof(Form).Assembly.GetType("System.Windows.Forms.Msg");
        xplatUI.GetMethod("PostMessage", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null)
            .Invoke(null, new object[] { control.Handle, Enum.ToObject(msg, message), (IntPtr)buttons, (IntPtr)(5 << 16 | 5) });
    }

    [Fact]
    public void DialogOpenedFromATickClosesOnItsOkClick()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        WindowsGameHost host = new WindowsGameHost(GameBase.Instance, GraphicsContextFlags.Default);
        using Form dialog = new Form();
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
        dialog.Controls.Add(ok);
        Stopwatch clicked = null;
        DialogResult? result = null;

        host.Idle += delegate
        {
            if (dialog.Visible)
            {
                // The click comes while the game ticks behind the dialog, as a user's does: its messages wait in the queue like a mouse's.
                if (clicked == null)
                {
                    clicked = Stopwatch.StartNew();
                    post(ok, 0x0201, 1);
                    post(ok, 0x0202, 0);
                }
                else if (clicked.Elapsed > TimeSpan.FromSeconds(10))
                    throw new TimeoutException("the dialog stayed open after its OK click");
                return;
            }

            if (result == null)
            {
                result = dialog.ShowDialog(host.Window.Form);
                host.Exit();
            }
        };
        try
        {
            host.Run();
        }
        finally
        {
            host.Window.Form.Dispose();
        }

        Assert.Equal(DialogResult.OK, result);
    }
}
