/*
 * A hit object in play: its sprites, whether it has been judged, and the health the play had after it in
 * the perfect run. Hit judges a click on it; GetScorePoints gives what holding or spinning on it earns this
 * frame (Ignore when nothing); CheckEnd gives the final judgement once it is over and unjudged.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.Graphics.Sprites;
using osu.Input;

namespace osu.GameplayElements.HitObjects
{
    public abstract partial class HitObject : HitObjectBase
    {
        internal bool IsHit;
        internal IncreaseScoreType scoreValue;
        internal double MaxHp;
        internal List<pSprite> Sprites = new List<pSprite>();

        /// <summary>
        /// On screen from its approach until it fades after its end.
        /// </summary>
        internal virtual bool IsVisible => AudioEngine.Time >= StartTime - HitObjectManager.PreEmpt && AudioEngine.Time <= EndTime + HitObjectManager.hitWindow50;

        internal abstract IncreaseScoreType Hit();

        internal virtual IncreaseScoreType GetScorePoints(Vector2 cursorPosition)
        {
            return IncreaseScoreType.Ignore;
        }

        /// <summary>
        /// The judgement of an object nobody finished in time: a miss unless the object says otherwise.
        /// </summary>
        internal virtual IncreaseScoreType CheckEnd()
        {
            IsHit = true;
            Disarm();
            return IncreaseScoreType.Miss;
        }

        internal virtual void PlaySound()
        {
            PlaySound(SoundType);
        }

        internal static void PlaySound(HitObjectSoundType soundType)
        {
            int volume = AudioEngine.VolumeSample;
            string set = AudioEngine.CurrentSampleSet.ToString().ToLowerInvariant();
            AudioEngine.PlaySample(set + @"-hitnormal", volume);
            if ((soundType & HitObjectSoundType.Whistle) > 0)
                AudioEngine.PlaySample(set + @"-hitwhistle", volume);
            if ((soundType & HitObjectSoundType.Finish) > 0)
                AudioEngine.PlaySample(set + @"-hitfinish", volume);
            if ((soundType & HitObjectSoundType.Clap) > 0)
                AudioEngine.PlaySample(set + @"-hitclap", volume);
        }

        internal virtual void StopSound()
        {
        }

        /// <summary>
        /// Wobbles the object sideways to tell a click came too early.
        /// </summary>
        internal virtual void Shake()
        {
            int now = AudioEngine.Time;
            foreach (pSprite p in Sprites)
            {
                Vector2 pos = p.CurrentPosition;
                for (int i = 0; i < 4; i++)
                    p.Transformations.Add(new Transformation(pos + new Vector2(i % 2 == 0 ? 8 : -8, 0), i == 3 ? pos : pos + new Vector2(i % 2 == 0 ? -8 : 8, 0), now + i * 20, now + (i + 1) * 20));
            }
        }

        /// <summary>
        /// Fades the sprites out from now, once the object is judged.
        /// </summary>
        internal virtual void Disarm()
        {
            int now = AudioEngine.Time;
            foreach (pSprite p in Sprites)
            {
                p.Transformations.RemoveAll(t => (t.Type & TransformationType.Fade) > 0 && t.Time1 >= now);
                p.Transformations.Add(new Transformation(TransformationType.Fade, p.CurrentAlpha, 0, now, now + 150));
            }
        }

        /// <summary>
        /// Whether a button is held, as a slider or spinner needs; with Relax, where no button is pressed, always.
        /// </summary>
        internal static bool ButtonHeld => InputManager.leftButton == ButtonState.Pressed || InputManager.rightButton == ButtonState.Pressed || GameModes.Play.Player.Relaxing;

        /// <summary>
        /// A position in window pixels on the 512x384 gamefield, which the 640x480 field centres with three
        /// quarters of its spare height above.
        /// </summary>
        internal static Vector2 WindowToGamefield(Vector2 position)
        {
            return new Vector2((position.X - GameBase.WindowOffsetX) / GameBase.WindowRatio - 64, position.Y / GameBase.WindowRatio - 72);
        }

        /// <summary>
        /// The judgement of a hit error in milliseconds.
        /// </summary>
        internal static IncreaseScoreType Judge(int error)
        {
            error = Math.Abs(error);
            if (error <= HitObjectManager.hitWindow300) return IncreaseScoreType.Hit300;
            if (error <= HitObjectManager.hitWindow100) return IncreaseScoreType.Hit100;
            if (error <= HitObjectManager.hitWindow50) return IncreaseScoreType.Hit50;
            return IncreaseScoreType.Miss;
        }
    }
}
