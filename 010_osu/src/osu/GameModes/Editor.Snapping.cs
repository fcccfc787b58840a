/*
 * Snaps hit object times to a beat grid and handles a few editor settings. The grid comes from the
 * timing points, with each beat length divided by beatSnapDivisor. beatSnapSong moves objects that
 * sit near a grid tick onto that tick, for the whole song or only the active section.
 * beatSnapValue rounds a single time to its nearest tick, and beatShiftCircle builds on it to move
 * the selection by whole ticks. Audio rate and grid size changes are stored and then reported to
 * GameBase.EditorControl.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using osu.Graphics.Primitives;
using System.Web;
using System.Media;
using System.ComponentModel.Design;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using osu.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.Renderers;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.Scoring;
using osu.Helpers;
using osu.GameplayElements.Beatmaps;
using osu.Graphics.Notifications;
using osu.Configuration;
using osu.GameplayElements;
using osu.Audio;
using osu.GameModes.Edit.Components;
using System.Security.Cryptography;
using osu.Input;
using osu.Input.Handlers;
using System.Security.Cryptography.X509Certificates;

namespace osu.GameModes.Edit
{
    internal partial class Editor : DrawableGameComponent
    {
        /// <summary>
        /// Walks every grid tick of each chosen section and moves an object to the tick only when
        /// exactly one object falls within half a snap of it, so crowded ticks are left alone.
        /// </summary>
        internal void beatSnapSong(bool currentTimingSectionOnly)
        {
            if (AudioEngine.TimingPoints.Count == 0)
                return;

            // Saves undo state before any object moves, so the whole snap can be reverted at once.
            UndoPush();

            int start = 0;
            int end;

            if (currentTimingSectionOnly)
            {
                start = AudioEngine.activeTimingPoint;
                end = start + 1;
            }
            else
                end = AudioEngine.TimingPoints.Count;

            for (int i = start; i < end; i++)
            {
                ControlPoint pt = AudioEngine.TimingPoints[i];
                double moment = pt.offset;

                // For the first section, steps back whole beats until the time is at or below
                // zero, so ticks before the first offset are also covered; for example, offset
                // 1200 and beatLength 500 start at -300.
                if (i == 0)
                    while (moment > 0)
                        moment -= pt.beatLength;

                // For example, beatLength 500 with divisor 4 gives snap 125, so the tick at 1000
                // claims start times from 937.5 to 1062.5.
                double snap = pt.beatLength / beatSnapDivisor;

                // A section ends at the next timing point's offset; the last one ends at
                // audioLength scaled by 1000.
                double max = (i < AudioEngine.TimingPoints.Count - 1) ? AudioEngine.TimingPoints[i + 1].offset : AudioEngine.audioLength * 1000d;

                List<HitObject> fitted = new List<HitObject>();

                while (moment < max)
                {
                    double min_ = moment - snap / 2;
                    double max_ = moment + snap / 2;

                    fitted.Clear();

                    bool hasEnd = false;

                    foreach (HitObject h in HitObjectManager.hitObjects)
                    {
                        if (h.StartTime >= min_ && h.StartTime <= max_)
                            fitted.Add(h);

                        // If a spinner's start and end both fall in the same window, it is added
                        // twice, the count becomes 2, and it is not moved.
                        if ((h.Type & HitObjectType.Spinner) > 0 && h.EndTime >= min_ && h.EndTime <= max_)
                        {
                            fitted.Add(h);
                            hasEnd = true;
                        }
                    }

                    if (fitted.Count == 1)
                    {
                        // With a single match, hasEnd means that match came from a spinner end, so
                        // only EndTime is moved.
                        if (hasEnd)
                            fitted[0].EndTime = (int)moment;
                        else
                            fitted[0].ModifyTime((int)moment);
                    }

                    moment += snap;
                }
            }

            // Sliders are refreshed once, after all the times have changed.
            HitObjectManager.UpdateSliders();
        }

        internal void TimingResetAll()
        {
            AudioEngine.TimingPoints.Clear();
            lastBeat = 0;
        }

        /// <summary>
        /// Rounds to the nearest tick of the section that holds the time, and ties go up; for
        /// example, offset 100, beatLength 400 and divisor 2 give ticks every 200, so 530 lies
        /// between 500 and 700 and becomes 500.
        /// </summary>
        static int beatSnapValue(double time)
        {
            if (AudioEngine.TimingPoints.Count == 0)
                return (int)time;

            double timingOffset = AudioEngine.beatOffsetAt(time);
            double timingBeatLength = AudioEngine.beatLengthAt(time) / beatSnapDivisor;

            int multiplier = (int)((time - timingOffset) / timingBeatLength);

            double lowerBound = multiplier * timingBeatLength + timingOffset;
            double upperBound = (multiplier + 1) * timingBeatLength + timingOffset;

            return time - lowerBound < upperBound - time ? (int)lowerBound : (int)upperBound;
        }

        internal void beatShiftCircle(int direction)
        {
            if (selectedObjects.Count > 0)
            {
                // The step is taken from the first selected object's time and used for every
                // object; each object is snapped first, then moved by direction ticks.
                double timingBeatLength = AudioEngine.beatLengthAt(selectedObjects[0].StartTime) / beatSnapDivisor;
                foreach (HitObject h in selectedObjects) h.ModifyTime(beatSnapValue(h.StartTime) + (int)(direction * timingBeatLength));
            }
        }

        #region Seekbar
        private static Rectangle seekbarRectangle
        {
            get
            {
                return new Rectangle((int)(120 * GameBase.WindowRatio), (int)(GameBase.WindowRatio * 460 + GameBase.WindowVOffset), (int)(GameBase.WindowRatio * 200), (int)(GameBase.WindowRatio * 20));
            }
        }

        private static Rectangle seekbarRectangle2
        {
            get
            {
                // This is the same area as seekbarRectangle, but twice as tall and starting 30
                // units higher, scaled the same way.
                return new Rectangle((int)(120 * GameBase.WindowRatio), (int)(GameBase.WindowRatio * 430 + GameBase.WindowVOffset), (int)(GameBase.WindowRatio * 200), (int)(GameBase.WindowRatio * 40));
            }
        }
        #endregion

        private static HitObjectSoundType soundAdditionSoundType
        {
            get
            {
                HitObjectSoundType s = HitObjectSoundType.Normal;

                if (soundAdditionStatus[SoundAdditions.Whistle]) s |= HitObjectSoundType.Whistle;
                if (soundAdditionStatus[SoundAdditions.Finish]) s |= HitObjectSoundType.Finish;

                return s;
            }
        }

        internal void ChangeAudioRate(int i)
        {
            // Rates outside 25 to 100 are ignored, and nothing changes.
            if (i < 25 || i > 100)
                return;

            AudioEngine.audioRate = i;

            // Maps a rate from 25 to 100 onto x from 480 to 600; for example, 50 gives 520.
            float v = ((i - 25) / 75f) * 120 + 480;

            rateArrow.MoveTo(new Vector2(v, 460), 300);
            GameBase.EditorControl.AudioRateChanged(i);
        }

        internal void ChangeGridSize(GridSizes size)
        {
            // Passes the enum's integer value on to the int overload.
            ChangeGridSize((int)size);
        }

        internal void ChangeGridSize(int size)
        {
            gridSize = size;
            GameBase.EditorControl.GridSizeChanged((GridSizes)size);
        }
    }
}
