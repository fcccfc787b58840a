/*
 * The editor's view of a slider: its repeat count, curve length and per-edge sample lists, and moving it
 * with its curve.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.Audio;
using Un4seen.Bass;

namespace osu.GameplayElements.HitObjects
{
    public partial class Slider
    {
        internal List<SampleSet> SampleSetList = new List<SampleSet>();
        internal List<SampleSet> SampleSetAdditionList = new List<SampleSet>();

        internal int sliderRepeatCount => SegmentCount;

        internal double curveLength => sliderLength;

        /// <summary>
        /// Keeps the slide sound going while the slider is followed: its whistle when it has one.
        /// </summary>
        internal void InitSlide()
        {
            int channel = (SoundType & HitObjectSoundType.Whistle) > 0 ? AudioEngine.ch_sliderWhistle : AudioEngine.ch_sliderSlide;
            if (Bass.BASS_ChannelIsActive(channel) == BASSActive.BASS_ACTIVE_PLAYING)
                return;
            Bass.BASS_ChannelSetAttribute(channel, BASSAttribute.BASS_ATTRIB_VOL, AudioEngine.VolumeSample / 100f);
            Bass.BASS_ChannelPlay(channel, true);
        }

        /// <summary>
        /// Every edge sounds the same when no edge has its own sound.
        /// </summary>
        internal bool unifiedSoundAddition => SoundTypeList == null || SoundTypeList.Count == 0;

        internal override void SetBasePosition(Vector2 position, bool snap)
        {
            Vector2 offset = position - Position;
            for (int i = 0; i < sliderCurvePoints.Count; i++)
                sliderCurvePoints[i] += offset;
            for (int i = 0; i < sliderCurveSmoothLines.Count; i++)
                sliderCurveSmoothLines[i] += offset;
            base.SetBasePosition(position, snap);
        }

        /// <summary>
        /// Works out the path, its length and the times again from the curve points, and builds the
        /// sprites anew. A sliderLength of 0 takes the curve's own length; a curve of no length stays 0.
        /// </summary>
        internal void ForceUpdate()
        {
            sliderRepeatPoints.Clear();
            sliderScoreTimingPoints.Clear();
            CalculatePath(sliderLength);
            if (sliderCurveSmoothLines.Count < 2)
                sliderLength = 0;
            CalculateTimes();
            if (!(this is Osu.SliderOsu) || hitObjectManager == null)
                return;
            Slider fresh = hitObjectManager.ParseHitObject(HitObjectManager.ToOsuLine(this)) as Slider;
            if (fresh == null)
                return;
            hitObjectManager.spriteManager.RemoveRange(Sprites);
            Sprites.Clear();
            Sprites.AddRange(fresh.Sprites);
            sliderStartCircle = fresh.sliderStartCircle;
            if (hitObjectManager.hitObjects.Contains(this))
                hitObjectManager.spriteManager.AddRange(Sprites);
        }

        internal override void ModifyTime(int time)
        {
            base.ModifyTime(time);
            ForceUpdate();
        }

        internal override void ModifyPosition(Vector2 position)
        {
            base.ModifyPosition(position);
            ForceUpdate();
        }

        /// <summary>
        /// Sets the number of passes so that the slider ends nearest the time given, at least one.
        /// </summary>
        internal void AdjustRepeats(int time)
        {
            if (SpanDuration <= 0)
                return;
            int count = Math.Max(1, (int)Math.Round((time - StartTime) / SpanDuration));
            if (count == SegmentCount)
                return;
            SegmentCount = count;
            ForceUpdate();
        }

        /// <summary>
        /// While a slider is placed: the passes that fit up to the time, at least one.
        /// </summary>
        internal void AdjustRepeats2(int time)
        {
            if (SpanDuration <= 0)
                return;
            int count = Math.Max(1, (int)((time - StartTime) / SpanDuration) + 1);
            if (count == SegmentCount)
                return;
            SegmentCount = count;
            ForceUpdate();
        }

        /// <summary>
        /// While a slider is placed, its last point follows the cursor.
        /// </summary>
        internal void PlacePointNext(Vector2 point)
        {
            if (sliderCurvePoints[sliderCurvePoints.Count - 1] == point)
                return;
            sliderCurvePoints[sliderCurvePoints.Count - 1] = point;
            sliderLength = 0;
            ForceUpdate();
        }
    }
}
