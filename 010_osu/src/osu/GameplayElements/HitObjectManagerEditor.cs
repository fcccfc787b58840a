/*
 * Drives editor playback of hit objects and their sounds. sliderActive is cleared before the base
 * UpdateHitObjects pass and checked after it, so only UpdateHitObject calls made during that pass
 * keep slider slide and whistle sounds going. For each object, UpdateHitObject starts a slider's
 * slide sound when the current time lies inside it. While audio plays, it fires each object's hit
 * sound once as playback crosses the object's start or end time.
 */
using System;
using osu.GameplayElements;
using osu.Helpers;
using osu.GameplayElements.HitObjects;
using osu.GameModes.Play.Rulesets;
using Microsoft.Xna.Framework;
using osu.Graphics;
using osu.Graphics.Primitives;
using osu.GameplayElements.Scoring;
using osu.GameModes.Play.Rulesets.Catch;
using osu.GameplayElements.HitObjects.Osu;
using osu.Audio;
using osu.GameplayElements.HitObjects.Fruits;
using osu.Graphics.Sprites;
using osu.Graphics.Skinning;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects.Mania;
using osu.Graphics.Renderers;
using osu.Input.Handlers;
using osu.Online;
using osu.Input;
using Un4seen.Bass;
using osu_common;
using osu.GameModes.Play.Components;
using osu.GameModes.Play;

namespace osu.GameplayElements
{
    public class HitObjectManagerEditor : HitObjectManager
    {
        /// <summary>
        /// Set when the current time lies inside a slider's span.
        /// </summary>
        bool sliderActive;

        internal HitObjectManagerEditor()
            : base(true)
        {
        }

        internal override HitFactory CreateHitFactory() { return new HitFactoryOsu(this); }
      

        internal override void UpdateHitObjects()
        {
            sliderActive = false;
            base.UpdateHitObjects();
            
            // If no slider covered the current time, still-playing slide or whistle channels are
            // paused so they stop once playback leaves every slider.
            if (!sliderActive)
                if (Bass.BASS_ChannelIsActive(AudioEngine.ch_sliderWhistle) == BASSActive.BASS_ACTIVE_PLAYING || Bass.BASS_ChannelIsActive(AudioEngine.ch_sliderSlide) == BASSActive.BASS_ACTIVE_PLAYING)
                {
                    Bass.BASS_ChannelPause(AudioEngine.ch_sliderSlide);
                    Bass.BASS_ChannelPause(AudioEngine.ch_sliderWhistle);
                }
        }

        protected override void UpdateHitObject(HitObject currHitObject)
        {
            SliderOsu so = currHitObject as SliderOsu;
            if (so != null)
            {
                // Both bounds are inclusive: for a slider from 1000 to 2000, times 1000 and 2000
                // both count as inside.
                if (AudioEngine.Time >= so.StartTime && AudioEngine.Time <= so.EndTime)
                {
                    so.InitSlide();
                    sliderActive = true;
                }
            }

            // Hit sounds are handled only while audio is playing and the frame average is under
            // 300.
            if (AudioEngine.AudioState == AudioEngine.AudioStates.Playing && AudioEngine.FrameAverage < 300)
            {
                // A sound fires when the start time (spinners excluded) or the end time was
                // crossed since the previous frame, e.g. last frame 990, now 1010, start 1000.
                if ((currHitObject.StartTime <= AudioEngine.Time && currHitObject.StartTime >= AudioEngine.TimeLastFrame && (currHitObject.Type & HitObjectType.Spinner) == 0) ||
                    (currHitObject.EndTime <= AudioEngine.Time && currHitObject.EndTime >= AudioEngine.TimeLastFrame))
                {
                    if (!currHitObject.Sounded)
                    {
                        currHitObject.PlaySound();
                        currHitObject.Sounded = true;
                    }
                }
                else
                {
                    // Re-arms the sound once the start time is more than four average frames away;
                    // with FrameAverage 16 that is beyond 64 ms, so crossing the object again
                    // plays it again.
                    if (currHitObject.Sounded && Math.Abs(currHitObject.StartTime - AudioEngine.Time) > AudioEngine.FrameAverage * 4)
                        currHitObject.Sounded = false;
                }
            }

            base.UpdateHitObject(currHitObject);
        }
    }
}
