/*
 * Drives an overlay with a playback progress bar and a seek-target bar. While a seek target is
 * set, Update steers the audio playback rate toward it forward or backward and resets the rate to
 * 1 once the clock is within 100 ms; otherwise the target bar follows the progress bar.
 */
using System;
using Audio;
using Components;
using Dialogs;
using Gameplay;
using Settings;

namespace Overlays
{
    internal sealed class SyncAdjuster : OverlayComponent
    {
        protected override void Dispose(bool disposing)
        {
            spriteManager.Dispose();
            progressBar.Dispose();
            base.Dispose(disposing);
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        internal void Draw()
        {
            if (!OverlaySettings.IsVisible() || DialogManager.ActiveDialog != null || GameState.Seeking)
            {
                return;
            }
            spriteManager.Draw();
        }

        public override void Update()
        {
            base.Update();

            progressBar.SetValue((float)AudioClock.Time / AudioClock.GetLength(), true);

            if (seekTarget.HasValue)
            {
                int target = seekTarget.Value;
                int distance = Math.Abs(target - AudioClock.Time);
                if (distance < 100)
                {
                    // Leaves the target set while paused with the rate held, so the reset to 1
                    // happens on a later frame.
                    if (AudioClock.IsPaused() && GameState.HoldPausedRate)
                    {
                        return;
                    }
                    AudioClock.SetPlaybackRate(1f);
                    seekTarget = null;
                    return;
                }

                if (target > AudioClock.Time)
                {
                    // The rate rises by 1 per 2000 ms of distance: 4000 ms ahead gives 0.8 + 2 =
                    // 2.8, and from 18400 ms on it is capped at 10.
                    AudioClock.SetPlaybackRate(Math.Min(10f, 0.8f + distance / 2000f));
                    return;
                }
                // Going backward uses the same slope with a negative rate: 4000 ms behind gives
                // -2.2, with a floor of -10.
                AudioClock.SetPlaybackRate(Math.Max(-10f, -0.2f - distance / 2000f));
                return;
            }
            else
            {
                targetBar.SetValue(progressBar.Value, true);
            }
        }
    }
}
