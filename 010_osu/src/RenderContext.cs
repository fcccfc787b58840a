/*
 * The GL context the textures live in: the main window's. It counts as disposed once the window is
 * gone (or before it exists), and GL work queued on it runs on the game's update thread, which is
 * the thread that holds the context.
 */
using System;
using osu;

internal sealed class RenderContext
{
    internal static readonly RenderContext Instance = new RenderContext();

    internal static RenderContext Scheduler => Instance;

    internal bool IsDisposed => GameBase.Form == null || GameBase.Form.IsDisposed;

    internal void EnqueueAction(Action action, bool forceScheduled)
    {
        GameBase.Scheduler.Add(action, forceScheduled);
    }
}
