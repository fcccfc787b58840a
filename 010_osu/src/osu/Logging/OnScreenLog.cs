/*
 * Shows live log output at the top-left of the window, taken from two sources: Logger.OnLog
 * events, handled as they arrive, and Trace output, captured by a custom listener and drained into
 * a concurrent queue during updates. Each line becomes a DrawableLogLine built on the graphics
 * scheduler. Building it shifts existing sprites down by the new row's height and removes a sprite
 * once it is past Y 480. Visibility comes from a config bindable; while it is off, new lines are
 * dropped, not kept for later.
 */
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Helpers;
using System.Collections.Concurrent;
using System.Diagnostics;
using Zallevan.Engine;
using Zallevan.Engine.Graphics.Sprites;
using Zallevan.Engine.Logging;
using Logger = Zallevan.Engine.Logging.Logger;

namespace osu.Logging;

/// <summary>
/// A component that keeps tracks of the current logs and realtime presents it at the top-left of the window.
/// </summary>
internal class OnScreenLog : pDrawableComponent
{
    private readonly OsuTraceListener _traceListener;
    
    private readonly ConcurrentQueue<LogLine> _log = new();
    private static BindableBool isVisible => ConfigManager.dShowOnScreenLog;
    
    internal OnScreenLog() : base(true)
    {
        _traceListener = new OsuTraceListener();

        // Removes the listener named Default, so Trace output goes to the custom listener rather
        // than to it.
        Trace.Listeners.Remove("Default");
        Trace.Listeners.Add(_traceListener);

        // Unsubscribed in Dispose along with the listener removal.
        Logger.OnLog += onLoggerLog;
    }

    internal void ToggleVisibility()
    {
        isVisible.Value = !isVisible;
        NotificationManager.ShowMessage("Debug messages are now " + (isVisible ? "visible" : "hidden") + ". Press F11 to toggle.");
    }

    internal override void Update()
    {
        base.Update();

        // Everything below runs only on frames the engine flags as sixty-per-second frames, which
        // limits how often the queue is drained.
        if (!GameBase.SixtyFramesPerSecondFrame) return;
        
        if (spriteManager != null)
            spriteManager.Alpha = isVisible ? 1 : 0;
        
        // Trace lines are tagged with the Console target and go through the same queue as other
        // lines.
        foreach (var consoleLine in _traceListener.GetPendingMessages())
            _log.Enqueue(new LogLine(consoleLine, LoggingTarget.Console));

        while (_log.TryDequeue(out var logLine))
            addLogLine(logLine);
    }

    private void onLoggerLog(LogLine line) => addLogLine(line);

    private void addLogLine(LogLine line)
    {
        // Lines that arrive while hidden are discarded, so turning the log on shows only lines
        // that come after.
        if (!isVisible) return;
        
        Engine.GraphicsScheduler.Add(() =>
        {
            var drawableLine = new DrawableLogLine(line);
            
            // Every sprite moves down by the new row's height, leaving room at the top for the row
            // added below.
            spriteManager.SpriteList.ForEach(spr => spr.Position.Y += DrawableLogLine.Padding.Y + drawableLine.TextHeight);

            // Removes at most one sprite per added line, the first in the list, and only once its
            // Y is past 480.
            if (spriteManager.SpriteList.Count > 0 && spriteManager.SpriteList[0].Position.Y > 480)
                spriteManager.Remove(spriteManager.SpriteList[0]);
            
            spriteManager.Add(drawableLine.Drawables);
        }, true);
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        Logger.OnLog -= onLoggerLog;
        Trace.Listeners.Remove(_traceListener);
    }
}
