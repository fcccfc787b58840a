/*
 * The editor's view of a slider: its repeat count, curve length and per-edge sample lists, and moving it
 * with its curve.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.Audio;

namespace osu.GameplayElements.HitObjects
{
    public partial class Slider
    {
        internal List<SampleSet> SampleSetList = new List<SampleSet>();
        internal List<SampleSet> SampleSetAdditionList = new List<SampleSet>();

        internal int sliderRepeatCount => SegmentCount;

        internal double curveLength => sliderLength;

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
    }
}
