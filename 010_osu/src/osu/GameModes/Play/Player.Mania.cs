/*
 * What the mania manager tells the player: the timing error of each press (and release) of a note, a
 * note hit (which bursts the cursor in Relax, as a clicked circle does), and a play whose Hidden or
 * FadeIn stage could not be masked, which counts as played with Flashlight.
 */
using System.Collections.Generic;
using osu.Audio;
using osu.GameplayElements.HitObjects;
using osu_common;

namespace osu.GameModes.Play
{
    internal partial class Player
    {
        internal readonly List<int> HitErrors = new List<int>();

        internal void LogHitError(HitObject h)
        {
            LogHitError(h, AudioEngine.Time - h.StartTime);
        }

        internal void LogHitError(HitObject h, int error)
        {
            HitErrors.Add(error);
        }

        internal void OnHitSuccess(HitObject h)
        {
            if (Relaxing)
                CursorBurst();
        }

        internal void AddFlashlightFlag()
        {
            currentScore.enabledMods |= Mods.Flashlight;
        }
    }
}
