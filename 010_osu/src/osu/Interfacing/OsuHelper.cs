/*
 * Gives static access to the currently loaded beatmap through one shared instance that a host
 * registers with Initialize. Deriving from MarshalByRefObject lets callers in another application
 * domain reach that instance by reference.
 */
using osu.GameplayElements.Beatmaps;
using System;
using BeatmapBase = osu.GameplayElements.Beatmaps.Beatmap;

namespace osu.Interfacing
{
    public abstract class OsuHelper : MarshalByRefObject
    {
        protected abstract BeatmapBase getCurrentBeatmap();

        protected static OsuHelper Instance;

        public static BeatmapBase GetCurrentBeatmap()
        {
            // Initialize must have been called with a non-null instance first, because Instance is
            // otherwise null.
            return Instance.getCurrentBeatmap();
        }

        public static void Initialize(OsuHelper instance = null)
        {
            Instance = instance;
        }
    }
}
