/*
 * What the editor keeps on a hit object beside play: whether it is selected, its custom sample (file,
 * volume, sets), and its base position, the unstacked place the editor moves it from.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.HitObjects
{
    public abstract partial class HitObject
    {
        internal bool Selected;
        internal string SampleFile;
        internal int SampleVolume;
        internal SampleSet SampleSet;
        internal SampleSet SampleSetAdditions;

        internal Vector2 BasePosition => Position;

        /// <summary>
        /// The combo colour the editor's timeline draws the object in.
        /// </summary>
        internal Color Colour = Color.White;

        /// <summary>
        /// Set on the editor's preview objects, whose sound is not played.
        /// </summary>
        internal bool Sounded;

        /// <summary>
        /// Where the object ends on the play field.
        /// </summary>
        internal Vector2 Position2 => EndPosition;

        internal bool Whistle
        {
            get { return (SoundType & HitObjectSoundType.Whistle) > 0; }
            set { SoundType = value ? SoundType | HitObjectSoundType.Whistle : SoundType & ~HitObjectSoundType.Whistle; }
        }

        internal bool Finish
        {
            get { return (SoundType & HitObjectSoundType.Finish) > 0; }
            set { SoundType = value ? SoundType | HitObjectSoundType.Finish : SoundType & ~HitObjectSoundType.Finish; }
        }

        /// <summary>
        /// Brings the object's state up to date after an edit.
        /// </summary>
        internal virtual void Update()
        {
        }

        /// <summary>
        /// Moves the object, its sprites and their movements to another time.
        /// </summary>
        internal virtual void ModifyTime(int time)
        {
            int offset = time - StartTime;
            StartTime += offset;
            EndTime += offset;
            foreach (pSprite p in Sprites)
                foreach (Transformation t in p.Transformations)
                {
                    t.Time1 += offset;
                    t.Time2 += offset;
                }
        }

        /// <summary>
        /// Moves the object and its sprites to another place on the play field.
        /// </summary>
        internal virtual void ModifyPosition(Vector2 position)
        {
            SetBasePosition(position, false);
        }

        /// <summary>
        /// Moves the object, its sprites and their movements to a new base position; a slider's curve moves with it.
        /// </summary>
        internal virtual void SetBasePosition(Vector2 position, bool snap)
        {
            Vector2 offset = position - Position;
            Position = position;
            foreach (pSprite p in Sprites)
            {
                p.StartPosition += offset;
                p.CurrentPosition += offset;
                foreach (Transformation t in p.Transformations)
                    if (t.Type == TransformationType.Movement)
                    {
                        t.StartVector += offset;
                        t.EndVector += offset;
                    }
            }
        }

        /// <summary>
        /// A new object like this one, read back from its .osu line by the manager given.
        /// </summary>
        internal HitObject Clone(HitObjectManager manager)
        {
            return manager.ParseHitObject(HitObjectManager.ToOsuLine(this));
        }

        internal int ComboColourOffset => ComboOffset;
    }
}
