/*
 * Extends the tap note into a hold note with three sprites: the head s_note at index 0, a
 * vertically flipped tail s_rear at index 1 and a stretched body s_body at index 2. ScaleAdjust
 * turns the duration into a scroll distance and stretches the body to match. During play HitStart
 * starts the body animation and the tick clock, Holding gives a ComboAddition every
 * JudgementBemani.ComboIntv ms, and Hit clears that state and judges once the release is settled,
 * combining press and release errors. SoundStart loops a slider channel and plays the start sound,
 * StopSound pauses the loops, and PlaySound gives the end sound while SoundAtEnd is set.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.GameModes.Play;
using osu.GameModes.Play.Rulesets;
using osu.GameModes.Play.Rulesets.Bemani;
using osu.GameplayElements.Beatmaps;
using osu_common;
using Un4seen.Bass;

namespace osu.GameplayElements.HitObjects.Bemani
{
    internal class HitCircleBemaniLong : HitCircleBemani
    {
        internal HitObjectSoundType SoundTypeEnd;
        internal HitObjectSoundType SoundTypeStart;
        /// <summary>
        /// Gates the release hitsound in PlaySound(); the hold subclass clears it.
        /// </summary>
        internal bool SoundAtEnd;
        internal pAnimation s_body;
        internal pAnimation s_rear;
        /// <summary>
        /// Holds the current grey state, so UpdateMissing fades only when the state changes.
        /// </summary>
        internal bool Missing;
        /// <summary>
        /// -1 means no hold is being timed, and Holding then gives no ticks; HitStart sets it and
        /// Hit resets it.
        /// </summary>
        internal int lastScoreTime = -1;
        /// <summary>
        /// Set by an early release, and caps the final grade at BemaniHit200.
        /// </summary>
        private bool hasHoldBreak = false;
        public HitCircleBemaniLong(HitObjectManager hom, int column, int startTime, int endTime, HitObjectSoundType soundType)
            : base(hom, column, startTime, soundType)
        {
            SoundType = soundType;
            SoundTypeStart = soundType;
            SoundTypeEnd = soundType;
            BemaniType = BemaniNoteType.Long;
            EndTime = endTime;
            SoundAtEnd = true;
            // Head textures use the column key with an "H" suffix, replacing the ones the base
            // constructor loaded.
            s_note.TextureArray = (LoadCustomImages(string.Format("NoteImage{0}H", column), ConfigMania.ColumnNoteStr[Column] + "H"));
            // The tail shares the head's textures and origin and is drawn flipped vertically.
            s_rear = new pAnimation(s_note.TextureArray, FieldTypes.Standard, s_note.OriginType, ClockTypes.Audio, Position, (float)0.8, false, Color.White);
            s_rear.CurrentAlpha = s_note.CurrentAlpha;
            s_rear.UseVectorScale = true;
            s_rear.SpriteEffect = SpriteEffects.FlipVertically;
            SpriteCollection.Add(s_rear);
            // The body uses "L"-suffixed textures and stays still until HitStart sets
            // RunAnimation.
            s_body = new pAnimation((LoadCustomImages(string.Format("NoteImage{0}L", column), ConfigMania.ColumnNoteStr[Column] + "L")), FieldTypes.Standard, s_note.OriginType, ClockTypes.Audio, Position, (float)0.795, false, Color.White);
            s_body.SetFrameDelay(30f);
            s_body.RunAnimation = false;
            s_body.CurrentAlpha = s_note.CurrentAlpha;
            s_body.UseVectorScale = true;
            SpriteCollection.Add(s_body);
            // ScaleAdjust must run here, after all three sprites are added, because its
            // sprite-count guard returns early before that.
            ScaleAdjust(Column);
        }
        internal override void ScaleAdjust(int col)
        {
            // Returns early unless all three sprites exist, since it indexes sprites 0 to 2.
            if (SpriteCollection.Count != 3) return;
            if (BeatmapManager.Current.PlayMode == osu_common.PlayModes.OsuMania)
                Length = getLength();
            else
                Length = ConfigMania.DistanceAt(StartTime, EndTime - StartTime);
            // The head and body sprites carry the computed length in their Tag.
            SpriteCollection[0].Tag = Length;
            SpriteCollection[2].Tag = Length;
            SpriteCollection[0].VectorScale = new Vector2(ConfigMania.WidthFactor[col], ConfigMania.MinFactor);
            SpriteCollection[1].VectorScale = new Vector2(ConfigMania.WidthFactor[col], ConfigMania.MinFactor);
            // Only the body is stretched. With Length 200, HeightFactor 0.5, WidthFactor 1 and
            // MinFactor 0.1, its vertical scale is 200 * 0.5 * 1 + 0.1 = 100.1.
            SpriteCollection[2].VectorScale = new Vector2(ConfigMania.WidthFactor[col], Length * ConfigMania.HeightFactor[col] * ConfigMania.WidthFactor[col] + ConfigMania.MinFactor);
        }
        internal override void GraphicAdjust(int col)
        {
            s_note.TextureArray = (LoadCustomImages(string.Format("NoteImage{0}H", col), ConfigMania.ColumnNoteStr[col] + "H"));
            s_rear.TextureArray = (LoadCustomImages(string.Format("NoteImage{0}H", col), ConfigMania.ColumnNoteStr[col] + "H"));
            s_body.TextureArray = (LoadCustomImages(string.Format("NoteImage{0}L", col), ConfigMania.ColumnNoteStr[col] + "L"));
        }
        /// <summary>
        /// Sums distance segment by segment between the control points inside [StartTime, EndTime),
        /// each at the beat length in force. A note from 1000 to 3000 with one point at 2000 gives
        /// DistanceAt(beat length at 1000, 1000) + DistanceAt(that point's beat length, 1000); with
        /// no points it is one segment.
        /// </summary>
        private float getLength()
        {
            List<ControlPoint> list = AudioEngine.ControlPoints.FindAll(t => t.offset >= StartTime && t.offset < EndTime);
            double time = StartTime;
            double beatLength = AudioEngine.beatLengthAt(StartTime, true);
            double distance = 0.0;
            for (int i = 0; i < list.Count; i++)
            {
                distance += ConfigMania.DistanceAt(beatLength, (int)(list[i].offset - time));
                time = list[i].offset;
                // A negative beat length is resolved with beatLengthAt at that point's time
                // instead of being used directly.
                beatLength = ((list[i].beatLength < 0.0) ? AudioEngine.beatLengthAt(time, true) : list[i].beatLength);
            }
            distance += ConfigMania.DistanceAt(beatLength, (int)(EndTime - time));
            return (float)distance;
        }
        internal override void SoundStart()
        {
            if (!Player.IgnoreSample)
            {
                // Without whistle the slide loop is used, and with whistle the whistle loop; each
                // starts from the beginning only if not already playing, at VolumeSample / 100.
                if ((SoundType & HitObjectSoundType.Whistle) == HitObjectSoundType.None && BASSActive.BASS_ACTIVE_PLAYING != Bass.BASS_ChannelIsActive(AudioEngine.ch_sliderSlide))
                {
                    Bass.BASS_ChannelSetAttribute(AudioEngine.ch_sliderSlide, BASSAttribute.BASS_ATTRIB_VOL, AudioEngine.VolumeSample / 100f);
                    Bass.BASS_ChannelPlay(AudioEngine.ch_sliderSlide, true);
                }
                if ((SoundType & HitObjectSoundType.Whistle) > HitObjectSoundType.None && BASSActive.BASS_ACTIVE_PLAYING != Bass.BASS_ChannelIsActive(AudioEngine.ch_sliderWhistle))
                {
                    Bass.BASS_ChannelSetAttribute(AudioEngine.ch_sliderWhistle, BASSAttribute.BASS_ATTRIB_VOL, AudioEngine.VolumeSample / 100f);
                    Bass.BASS_ChannelPlay(AudioEngine.ch_sliderWhistle, true);
                }
                PlaySound(true);
            }
        }
        internal override void StopSound()
        {
            if (!Player.IgnoreSample)
            {
                Bass.BASS_ChannelPause(AudioEngine.ch_sliderSlide);
                Bass.BASS_ChannelPause(AudioEngine.ch_sliderWhistle);
            }
        }
        /// <summary>
        /// The release sound plays only while SoundAtEnd is set.
        /// </summary>
        internal override void PlaySound()
        {
            if (SoundAtEnd)
            {
                PlaySound(false);
            }
        }
        /// <summary>
        /// Picks StartTime and SoundTypeStart for the start sound, or EndTime and SoundTypeEnd for
        /// the end sound, then resolves the volume and sample sets the same way as PlaySoundOnly.
        /// </summary>
        internal void PlaySound(bool start)
        {
            if (Player.IgnoreSample)
                return;
            HitObjectManager.OnHitSound(start ? SoundTypeStart : SoundTypeEnd);
            ControlPoint controlPointAtBin = AudioEngine.controlPointAtBin((start ? StartTime : EndTime) + 2);
            if (controlPointAtBin == null) return;
            int volume = SampleVolume != 0 ? SampleVolume : controlPointAtBin.volume;
            if (SampleAddr != -1)
            {
                AudioEngine.PlaySample(SampleAddr, volume, PositionalSound);
                return;
            }
            HitObjectSoundType finalSoundType = start ? SoundTypeStart : SoundTypeEnd;
            if (finalSoundType == HitObjectSoundType.None) finalSoundType |= HitObjectSoundType.Normal;
            SampleSet sampleSet = SampleSet == SampleSet.None ? controlPointAtBin.sampleSet : SampleSet;
            CustomSampleSet customSampleSet = CustomSampleSet == CustomSampleSet.None ? controlPointAtBin.customSamples : CustomSampleSet;
            AudioEngine.PlayHitSamples(new HitSoundInfo(finalSoundType, sampleSet, customSampleSet, volume / Siblings, sampleSet == SampleSet.None ? sampleSet : SampleSetAdditions), PositionalSound, true);
        }
        /// <summary>
        /// Gives one tick per call at most. With ComboIntv 100, lastScoreTime 1000 and time 1250, a
        /// call returns ComboAddition and moves the mark to 1100, and the next call moves it to
        /// 1200, so missed ticks come back over later calls.
        /// </summary>
        internal IncreaseScoreType Holding()
        {
            IncreaseScoreType result = IncreaseScoreType.Ignore;
            if (lastScoreTime != -1 && (int)AudioEngine.Time <= EndTime && (int)AudioEngine.Time >= StartTime && ((int)AudioEngine.Time - this.lastScoreTime) >= JudgementBemani.ComboIntv)
            {
                lastScoreTime += JudgementBemani.ComboIntv;
                result = IncreaseScoreType.ComboAddition;
            }
            return result;
        }
        internal IncreaseScoreType HitStart()
        {
            s_body.RunAnimation = true;
            this.lastScoreTime = (int)AudioEngine.Time;
            return IncreaseScoreType.Ignore;
        }
        /// <summary>
        /// Missing means graded as a miss, or not pressed, not hit and past StartTime +
        /// hitWindow50. On a change every sprite fades to grey, or back to white, over 60 ms.
        /// </summary>
        internal void UpdateMissing()
        {
            bool missing = hitValue == IncreaseScoreType.MissBemani || (!Pressed && (int)AudioEngine.Time > StartTime + HitObjectManager.hitWindow50 && !IsHit);
            if (Missing != missing)
            {
                Missing = missing;
                SpriteCollection.ForEach(p => p.FadeColour(missing ? Color.Gray : Color.White, 60));
            }
        }
        internal override IncreaseScoreType Hit()
        {
            // Every call stops the body animation and the tick clock, even when it returns Ignore.
            s_body.RunAnimation = false;
            lastScoreTime = -1;
            UpdateMissing();
            if (IsHit) return hitValue;
            // A TimePress of 0 counts as no press, and the result waits until the head window has
            // passed.
            if ((int)AudioEngine.Time < StartTime + HitObjectManager.hitWindow50 && TimePress == 0) return IncreaseScoreType.Ignore;
            // Before the release window opens, a held note waits. A released note pauses the loops
            // and returns a hold break without setting IsHit, so a later call still gives the
            // final grade.
            if ((int)AudioEngine.Time < EndTime - HitObjectManager.hitWindow50)
            {
                if (Pressed) return IncreaseScoreType.Ignore;
                StopSound();
                hasHoldBreak = true;
                return IncreaseScoreType.MissBemaniHoldBreak;
            }
            // A note still held inside the release window waits for release or for the window to
            // end.
            if ((int)AudioEngine.Time < EndTime + HitObjectManager.hitWindow50 && Pressed) return IncreaseScoreType.Ignore;
            StopSound();
            IsHit = true;
            hitValue = IncreaseScoreType.MissBemani;

            int numPress = 0;
            // A press before the head window is moved to EndTime - 1, which makes errP nearly the
            // whole duration. A press early within the window is mirrored, so StartTime 1000 and
            // TimePress 980 give 1020 and errP 20.
            if (TimePress < StartTime - HitObjectManager.hitWindow50)
            {
                numPress = EndTime - 1;
            }
            else if (TimePress < StartTime)
            {
                numPress = StartTime + (StartTime - TimePress);
            }
            else
            {
                numPress = TimePress;
            }

            int numReleased = 0;
            // A note still held here is past the release window, so the current time is its
            // release. A late release is mirrored: EndTime 3000 and TimeRelease 3040 give 2960 and
            // errR 40.
            if (Pressed)
            {
                numReleased = (int)AudioEngine.Time;
            }
            else if (TimeRelease > EndTime)
            {
                numReleased = EndTime - (TimeRelease - EndTime);
            }
            else
            {
                numReleased = TimeRelease;
            }
            int errP = Math.Abs(numPress - StartTime);
            int errR = Math.Abs(numReleased - EndTime);
            int errT = errP + errR;
            // A release before EndTime - hitWindow50 is a miss. Each other tier needs both the
            // head error and the summed error within its bounds; the 300g tier allows errP up to
            // 1.2 windows and errT up to 2.4.
            if (numReleased < EndTime - HitObjectManager.hitWindow50)
                hitValue = IncreaseScoreType.MissBemani;
            else if (errP <= HitObjectManagerBemani.hitWindow300g * 1.2 && errT <= HitObjectManagerBemani.hitWindow300g * 2.4)
                hitValue = IncreaseScoreType.BemaniHit300g;
            else if (errP <= HitObjectManager.hitWindow300 * 1.1 && errT <= HitObjectManager.hitWindow300 * 2.2)
                hitValue = IncreaseScoreType.BemaniHit300;
            else if (errP <= HitObjectManagerBemani.hitWindow200 && errT <= HitObjectManagerBemani.hitWindow200 * 2)
                hitValue = IncreaseScoreType.BemaniHit200;
            else if (errP <= HitObjectManager.hitWindow100 && errT <= HitObjectManager.hitWindow100 * 2)
                hitValue = IncreaseScoreType.BemaniHit100;
            else
                hitValue = IncreaseScoreType.BemaniHit50;
            // After a hold break, any grade ordered above BemaniHit200 is lowered to BemaniHit200.
            if ((int)hitValue > (int)IncreaseScoreType.BemaniHit200 && hasHoldBreak)
                hitValue = IncreaseScoreType.BemaniHit200;

            // Only grades ordered above ComboAddition play the release sound.
            if ((int)hitValue > (int)IncreaseScoreType.ComboAddition)
            {
                PlaySound();
            }
            return hitValue;
        }
    }
}
