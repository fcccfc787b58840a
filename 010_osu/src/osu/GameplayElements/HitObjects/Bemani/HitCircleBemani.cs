/*
 * Represents a single-column tap note for the mania ruleset. The constructor puts one note sprite
 * at its column's horizontal offset and sizes it with the per-column width factor. Its textures
 * come from the mania skin's image map, or else from the column's default note image. Hit grades
 * the press offset against nested timing windows once and caches the grade, then plays the hit
 * sound through PlaySound, which reports the sound type to the manager before PlaySoundOnly
 * resolves the sample set and volume from the control point. SetColumn moves every sprite and
 * reruns the virtual ScaleAdjust and GraphicAdjust so subclasses can refit their extra sprites.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Helpers;
using osu.GameModes.Play;
using osu.GameModes.Play.Rulesets;
using osu.GameModes.Play.Rulesets.Bemani;
using osu_common;
using Un4seen.Bass;

namespace osu.GameplayElements.HitObjects.Bemani
{
    internal class HitCircleBemani : HitCircle
    {
        /// <summary>
        /// Maps the column to a stereo pan around zero; with ConfigMania.Column at 4, column 0
        /// gives 1/4 - 0.5 = -0.25 and column 3 gives 4/4 - 0.5 = 0.5.
        /// </summary>
        protected override float PositionalSound => (Column + 1.0f) / ConfigMania.Column - 0.5f;
        internal int Column;
        internal BemaniNoteType BemaniType;
        /// <summary>
        /// Hit reads this to get the press offset from StartTime; nothing in this class assigns it.
        /// </summary>
        internal int TimePress;
        internal int TimeRelease;
        /// <summary>
        /// Hit grades and plays the sound only when this is true; otherwise the result stays
        /// MissBemani.
        /// </summary>
        internal bool Pressed;
        internal float Length;
        protected pAnimation s_note;
        /// <summary>
        /// Always reports combo number 0, and the setter throws away any value it is given.
        /// </summary>
        public override int ComboNumber
        {
            get
            {
                return 0;
            }

            set
            {
            }
        }
        public override bool NewCombo { get; set; }
        /// <summary>
        /// The note has no travel, so its end is its start position.
        /// </summary>
        public override Vector2 EndPosition
        {
            get
            {
                return Position;
            }
        }
        /// <summary>
        /// Visibility follows the first sprite, the note head.
        /// </summary>
        internal override bool IsVisible => SpriteCollection[0].IsVisible;
        /// <summary>
        /// Turns a playfield position into a column index through ConfigMania.ColumnAt; newCombo is
        /// not used.
        /// </summary>
        public HitCircleBemani(HitObjectManager hom, Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType)
            : this(hom, ConfigMania.ColumnAt(startPosition), startTime, soundType) { }
        /// <summary>
        /// PlaySoundOnly divides the sample volume by this with integer division, so volume 60 with
        /// 2 siblings plays at 30.
        /// </summary>
        internal int Siblings = 1;
        internal bool HasAdded = true;
        public HitCircleBemani(HitObjectManager hom, int column, int startTime, HitObjectSoundType soundType)
            : base(hom)
        {
            Position = new Vector2(ConfigMania.ColumnOffset[column] + .2f, -100f);
            Column = column;
            BasePosition = Position;
            StartTime = startTime;
            EndTime = startTime;
            SoundType = soundType;
            // The note is anchored at its bottom-left corner, or at its top-left when
            // ConfigMania.UpsideDown is set, and runs on the audio clock.
            s_note = new pAnimation((LoadCustomImages("NoteImage" + column.ToString(), ConfigMania.ColumnNoteStr[column])), FieldTypes.Standard, ConfigMania.UpsideDown ? OriginTypes.TopLeft : OriginTypes.BottomLeft, ClockTypes.Audio, Position, (float)0.8, false, Color.White);
            s_note.UseVectorScale = true;
            s_note.CurrentAlpha = 1.0f;
            // Width follows the column's width factor, and height stays at the minimum factor.
            s_note.VectorScale = new Vector2(ConfigMania.WidthFactor[Column], ConfigMania.MinFactor);
            SpriteCollection.Add(s_note);
        }
        /// <summary>
        /// Uses the skin's textures only when the image map has a non-empty name for the key and
        /// loading that name from the skin returns textures. A missing or empty mapping, or a
        /// failed load, falls through to the fallback name loaded from any source except the
        /// beatmap.
        /// </summary>
        protected pTexture[] LoadCustomImages(string key, string fallback)
        {
            string imageName = "";
            SkinManager.CurrentManiaSkin.ImageMap.TryGetValue(key, out imageName);
            if (!string.IsNullOrEmpty(imageName))
            {
                pTexture[] textures;
                if ((textures = SkinManager.LoadAll(imageName, SkinSource.Skin, true)) != null)
                {
                    return textures;
                }
            }
            return SkinManager.LoadAll(fallback, SkinSource.ExceptBeatmap, true);
        }
        /// <summary>
        /// Hook that SetColumn calls after ScaleAdjust to reload textures for the new column.
        /// </summary>
        internal virtual void GraphicAdjust(int col)
        {
            s_note.TextureArray = LoadCustomImages("NoteImage" + col.ToString(), ConfigMania.ColumnNoteStr[col]);
        }
        /// <summary>
        /// Hook that SetColumn calls to resize sprites for the new column.
        /// </summary>
        internal virtual void ScaleAdjust(int col)
        {
            s_note.VectorScale = new Vector2(ConfigMania.WidthFactor[col], ConfigMania.MinFactor);
        }
        internal virtual void PlaySoundOnly()
        {
            // Returns without sound when samples are ignored or no control point is found 2 ms
            // after StartTime.
            if (Player.IgnoreSample) return;
            ControlPoint controlPointAtBin = AudioEngine.controlPointAtBin(StartTime + 2);
            if (controlPointAtBin == null) return;
            // A SampleVolume of 0 means the control point's volume is inherited.
            int volume = SampleVolume != 0 ? SampleVolume : controlPointAtBin.volume;
            // A custom sample address replaces the whole hitsound lookup.
            if (SampleAddr != -1)
            {
                AudioEngine.PlaySample(SampleAddr, volume, PositionalSound);
                return;
            }
            HitObjectSoundType finalSoundType = SoundType;
            // A note with no sound flags still plays the normal sound.
            if (finalSoundType == HitObjectSoundType.None) finalSoundType |= HitObjectSoundType.Normal;
            SampleSet sampleSet = (SampleSet == SampleSet.None) ? controlPointAtBin.sampleSet : SampleSet;
            CustomSampleSet customSampleSet = (CustomSampleSet == CustomSampleSet.None) ? controlPointAtBin.customSamples : CustomSampleSet;
            // The additions set is passed as None when the resolved sample set is None; otherwise
            // SampleSetAdditions is used.
            AudioEngine.PlayHitSamples(new HitSoundInfo(finalSoundType, sampleSet, customSampleSet, volume / Siblings, sampleSet == SampleSet.None ? sampleSet : SampleSetAdditions), PositionalSound, true);
        }
        internal override void PlaySound()
        {
            HitObjectManager.OnHitSound(SoundType);
            PlaySoundOnly();
        }
        internal override IncreaseScoreType Hit()
        {
            // Only the first call grades the note; later calls return the cached value.
            if (IsHit)
                return hitValue;
            IsHit = true;
            hitValue = IncreaseScoreType.MissBemani;
            // Windows are checked from tightest to widest. With StartTime 1000 and TimePress 1030,
            // the offset is 30 and the first window that is at least 30 sets the grade; past
            // hitWindow50 it stays MissBemani.
            int offset = Math.Abs(TimePress - StartTime);
            if (Pressed)
            {
                if (offset <= HitObjectManagerBemani.hitWindow300g)
                    hitValue = IncreaseScoreType.BemaniHit300g;
                else if (offset <= HitObjectManager.hitWindow300)
                    hitValue = IncreaseScoreType.BemaniHit300;
                else if (offset <= HitObjectManagerBemani.hitWindow200)
                    hitValue = IncreaseScoreType.BemaniHit200;
                else if (offset <= HitObjectManager.hitWindow100)
                    hitValue = IncreaseScoreType.BemaniHit100;
                else if (offset <= HitObjectManager.hitWindow50)
                    hitValue = IncreaseScoreType.BemaniHit50;
            }
            if (Pressed)
            {
                PlaySound();
            }
            return hitValue;
        }
        /// <summary>
        /// Moves the note and every sprite's current and start X to the new column, then refits
        /// scale before reloading textures.
        /// </summary>
        internal void SetColumn(int col)
        {
            Column = col;
            Position.X = ConfigMania.ColumnOffset[col];
            using (List<pSprite>.Enumerator enumerator = SpriteCollection.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    pSprite current = enumerator.Current;
                    current.CurrentPosition.X = ConfigMania.ColumnOffset[col];
                    current.StartPosition.X = ConfigMania.ColumnOffset[col];
                }
            }
            ScaleAdjust(col);
            GraphicAdjust(col);
        }
        /// <summary>
        /// Plain taps start no sound when pressed; hold notes override this.
        /// </summary>
        internal virtual void SoundStart()
        {
        }
        /// <summary>
        /// Tints only the head sprite. With store set to false the Colour field keeps its old
        /// value, so the tint does not replace the stored colour.
        /// </summary>
        internal override void SetColour(Color colour, bool store = true)
        {
            SpriteCollection[0].StartColour = colour;
            if (store)
                Colour = colour;
        }
        /// <summary>
        /// After the base update, each sprite's current position is set to the new position.
        /// </summary>
        internal override void ModifyPosition(Vector2 newPosition, bool isOffset = false)
        {
            base.ModifyPosition(newPosition, isOffset);
            SpriteCollection.ForEach(p => p.CurrentPosition = newPosition);
            SpriteCollection.ForEach(p => p.CurrentPosition = newPosition);
        }
    }
}
