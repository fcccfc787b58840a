/*
 * Eases audio toward a pending seek target by raising or reversing the playback rate rather than
 * jumping, restores normal speed once within 100 of the target, and keeps the progress bars in
 * step with the audio position; drawing is skipped during transitions and loading.
 */
using System;
using osu_common;
using osu_common.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;
using osu.Configuration;
using Microsoft.Xna.Framework.Input;
using System.Security.Cryptography;

namespace Playback
{
    internal sealed class PlaybackRateAdjuster : DrawableGameComponent
    {
        protected override void Dispose(bool disposing)
        {
            this.spriteManager.Dispose();
            this.progress.Dispose();
            base.Dispose(disposing);
        }


        public override void Initialize()
        {
            base.Initialize();
        }

        public override void AdjustPlaybackRate()
        {
            base.AdjustPlaybackRate();

            progress.SetValue((float)AudioEngine.Time / AudioEngine.AudioLength(), true);

            if (seekTarget.HasValue)
            {
                int target = (int)seekTarget;
                int diff = Math.Abs(target - AudioEngine.Time);
                if (diff < 100)
                {
                    // On a paused touch device the target is kept and the rate left unchanged, so
                    // this check repeats on every later call.
                    if (AudioEngine.IsPaused() && GameState.IsTouchDevice)
                        return;

                    AudioEngine.SetPlaybackRate(1);
                    seekTarget = null;
                    return;
                }

                // Example: 3000 ahead gives 0.8 + 1.5 = 2.3, 1000 behind gives -0.2 - 0.5 = -0.7,
                // and gaps beyond 18400 in either direction hit the limit of 10 or -10.
                if (target > AudioEngine.Time)
                    AudioEngine.SetPlaybackRate(Math.Min(10, 0.8f + diff / 2000f));
                else
                    AudioEngine.SetPlaybackRate(Math.Max(-10, -0.2f - diff / 2000f));
            }
            else
                displayedProgress.SetValue(this.progress.CurrentValue, true);
        }

        internal void Draw()
        {
            if (DisplayConfig.ShouldDraw() && Director.ActiveTransition == null && !GameState.IsLoading)
            {
                this.spriteManager.Draw();
            }
        }
    }
}
