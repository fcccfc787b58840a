/*
 * Wraps a NativeForm behind the WindowBase members. The constructor creates the form and routes
 * its notifications into private handlers, which forward to base-class members or to the Started
 * and Stopped delegate lists. The ljy flag ties visibility and display-mode changes to painting.
 * After CloseForm drops the form, most members fall back to neutral results, and screens are
 * matched by device name with trailing NUL characters cut off.
 */
#pragma warning disable CS0067
#pragma warning disable CS0169
#pragma warning disable CS0649
#pragma warning disable CS8632

using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

[ComVisible(false)]
public sealed partial class NativeFullScreenWindow : WindowBase
{
    public NativeFullScreenWindow()
    {
        // Each handler is passed to a NativeForm registration method, while Closing and Paint are
        // subscribed as ordinary events.
        lka = new NativeForm();
        lka.skm(new EventHandler(HandleStopped));
        lka.ski(HandleStarted);
        lka.skk(new EventHandler(HandleResized));
        lka.ske(new EventHandler(HandleActivated));
        lka.skg(HandleDeactivated);
        lka.sko(new EventHandler(HandleScreenChanged));
        lka.Closing += HandleClosing;
        lka.Paint += HandlePaint;
        lka.BackColor = Color.Black;
    }

    /// <summary>
    /// Adds a handler without a lock. The combined list is swapped into lkb only if lkb still holds
    /// the value that was read; if another thread changed it in between, the loop retries with the
    /// newer value. Combining with a null list yields the handler alone.
    /// </summary>
    internal void AddStarted(EventHandler handler)
    {
        EventHandler current = lkb;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<EventHandler>(ref lkb, combined, previous);
        }
        while ((object)current != (object)previous);
    }

    /// <summary>
    /// Uses the same compare-and-swap retry as AddStarted. Removing a handler that is not in the
    /// list leaves lkb unchanged.
    /// </summary>
    internal void RemoveStarted(EventHandler handler)
    {
        EventHandler current = lkb;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<EventHandler>(ref lkb, remaining, previous);
        }
        while ((object)current != (object)previous);
    }

    /// <summary>
    /// Counterpart of AddStarted for the Stopped list, working on lkc.
    /// </summary>
    internal void AddStopped(EventHandler handler)
    {
        EventHandler current = lkc;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<EventHandler>(ref lkc, combined, previous);
        }
        while ((object)current != (object)previous);
    }

    internal void RemoveStopped(EventHandler handler)
    {
        EventHandler current = lkc;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<EventHandler>(ref lkc, remaining, previous);
        }
        while ((object)current != (object)previous);
    }

    /// <summary>
    /// Setting ljy after lka.skr stops HandlePaint from calling zxy until SetDisplayMode clears the
    /// flag again.
    /// </summary>
    public override void SetVisible(bool visible)
    {
        lka.skr(visible);
        ljy = true;
    }

    /// <summary>
    /// After this the window has no form: IsActive and IsFullScreen report false, Handle returns
    /// IntPtr.Zero and DeviceName returns an empty string. A second call does nothing.
    /// </summary>
    internal void CloseForm()
    {
        if (lka != null)
        {
            lka.Close();
            lka = null;
        }
    }

    /// <summary>
    /// Cuts the name at its first NUL character, so "DISPLAY1" followed by NULs becomes "DISPLAY1".
    /// A name without a NUL is returned as is.
    /// </summary>
    internal static string GetDeviceName(Screen screen)
    {
        string result = screen.DeviceName;
        int terminator = screen.DeviceName.IndexOf('\0');
        if (terminator != -1)
        {
            result = screen.DeviceName.Substring(0, terminator);
        }

        return result;
    }

    /// <summary>
    /// The finally block clears ljy even when lka.sks throws, so paint handling resumes calling zxy
    /// either way.
    /// </summary>
    public override void SetDisplayMode(string deviceName, int width, int height)
    {
        try
        {
            lka.sks(deviceName, width, height);
        }
        finally
        {
            ljy = false;
        }
    }

    private void HandleActivated(object sender, EventArgs e)
    {
        zxv();
    }

    private void HandleDeactivated(object sender, EventArgs e)
    {
        zxx();
    }

    private void HandleClosing(object sender, CancelEventArgs e)
    {
        zxx();
    }

    private void HandlePaint(object sender, PaintEventArgs e)
    {
        if (!ljy)
        {
            zxy();
        }
    }

    private void HandleStarted(object sender, EventArgs e)
    {
        OnStarted();
    }

    private void HandleResized(object sender, EventArgs e)
    {
        zxz();
    }

    private void HandleStopped(object sender, EventArgs e)
    {
        OnStopped();
    }

    private void HandleScreenChanged(object sender, EventArgs e)
    {
        zxw();
    }

    /// <summary>
    /// Raises the event with this as sender and EventArgs.Empty; nothing happens when no handler is
    /// registered.
    /// </summary>
    protected void OnStarted()
    {
        if (lkb != null)
        {
            lkb(this, EventArgs.Empty);
        }
    }

    protected void OnStopped()
    {
        if (lkc != null)
        {
            lkc(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Rejects a null or empty name, then compares it by exact, case-sensitive equality with each
    /// screen's trimmed device name. If nothing matches, an ArgumentException is thrown with a
    /// parameter name taken from resources.
    /// </summary>
    internal static Screen FindScreenByName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            throw new ArgumentException(MessageTable.cwl());
        }

        foreach (Screen screen in Screen.AllScreens)
        {
            if (GetDeviceName(screen) == name)
            {
                return screen;
            }
        }

        throw new ArgumentException(MessageTable.cvz(), Resources.goj(1644618350));
    }

    /// <summary>
    /// The handle is not read; the result is always the first entry of Screen.AllScreens.
    /// </summary>
    internal static Screen GetFirstScreen(nint handle)
    {
        return Screen.AllScreens[0];
    }

    protected override void __nffee7630df47446312ac56b0(string title)
    {
        if (lka != null)
        {
            lka.Text = title;
        }
    }

    public override bool IsActive
    {
        get
        {
            return lka != null && lka.sli();
        }

        set
        {
            if (lka != null)
            {
                lka.slj(value);
            }
        }
    }

    public override Microsoft.Xna.Framework.Rectangle Bounds
    {
        get
        {
            return lka.slk();
        }
    }

    internal Form GetForm()
    {
        return lka;
    }

    public override nint Handle
    {
        get
        {
            if (lka != null)
            {
                return lka.Handle;
            }

            return IntPtr.Zero;
        }
    }

    public override bool IsFullScreen
    {
        get
        {
            if (lka == null)
            {
                return false;
            }

            return lka.slm();
        }
    }

    /// <summary>
    /// ljz keeps the requested value even while no form exists, so the getter always returns the
    /// last value set.
    /// </summary>
    internal override bool IsTopMost
    {
        get
        {
            return ljz;
        }

        set
        {
            ljz = value;
            if (lka != null)
            {
                lka.slo(value);
            }
        }
    }

    /// <summary>
    /// Returns an empty string when there is no form or lka.sll() yields no screen; otherwise
    /// returns that screen's device name without NUL padding.
    /// </summary>
    public override string DeviceName
    {
        get
        {
            if (lka == null)
            {
                return string.Empty;
            }

            if (lka.sll() == null)
            {
                return string.Empty;
            }

            return GetDeviceName(lka.sll());
        }
    }
}
