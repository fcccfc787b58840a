/*
 * The realtime pp counter of a play: the counts of the hits so far (a snapshot), the map's max combo and
 * the pp they give, worked out by PPCounterCache and shown by a PPDisplay while the counter is switched on.
 */
using osu.Configuration;
using osu.GameplayElements;
using osu.GameplayElements.Scoring;
using osu.Graphics;

namespace osu.GameModes.Play
{
    internal class PPCounter
    {
        internal static readonly PPCounter LivePP = new PPCounter();

        private static PPDisplay display;

        internal double CurrentPP;
        internal ushort MapMaxCombo;
        internal PPSnapshot Snapshot;

        internal void UpdateSnapshot(PPSnapshot snapshot)
        {
            Snapshot = snapshot;
        }

        /// <summary>
        /// Once a frame of a play: the pp of the hits so far, onto the display.
        /// </summary>
        internal static void Update(Score score, HitObjectManager hitObjectManager)
        {
            if (!ConfigManager.sPPCounter)
                return;

            PPCounterCache.Update(score, hitObjectManager);
            if (display == null)
                display = new PPDisplay();
            display.UpdatePP(LivePP.CurrentPP);
            display.Update();
        }

        internal static void Draw()
        {
            display?.Draw();
        }

        /// <summary>
        /// A new play starts from 0pp.
        /// </summary>
        internal static void Reset()
        {
            PPCounterCache.Reset();
            LivePP.CurrentPP = 0;
            display?.Reset();
        }

        internal struct PPSnapshot
        {
            internal ushort Count300;
            internal ushort Count100;
            internal ushort Count50;
            internal ushort CountMiss;
            internal ushort MaxCombo;
            internal ushort CurrentCombo;
            internal uint Mods;
            internal int PassedObjects;
            internal double Accuracy;
            internal string BeatmapChecksum;
        }
    }
}
