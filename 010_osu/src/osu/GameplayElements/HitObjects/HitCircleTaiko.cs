/*
 * A drum hit of the taiko mode: a don (red), or a kat (blue) when it sounds a whistle or clap, big with a
 * finish, drawn with the skin's hitcircle. It scrolls to the hit point with the others (HitFactoryTaiko) and is hit by time alone: a press
 * of the left button (the first and third key) hits a don, of the right button (the second and fourth) a
 * kat, judged by how far from its time it comes; the wrong button misses it. Relax's own click strikes the right drum.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.GameplayElements.HitObjects.Osu;
using osu.Input;

namespace osu.GameplayElements.HitObjects
{
    public class HitCircleTaiko : HitCircle
    {
        internal HitCircleTaiko(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, int comboOffset)
            : base(startPosition, startTime, newCombo, soundType, comboOffset)
        {
            float size = HitObjectManager.HitObjectRadius * ((SoundType & HitObjectSoundType.Finish) > 0 ? 2.8f : 2);
            Sprites.Add(HitCircleOsu.CreateSprite(@"hitcircle", Position, size, StartTime, 0.6f));
            SetColour(Kat ? new Color(68, 141, 171) : new Color(235, 69, 44));
        }

        internal bool Kat => (SoundType & (HitObjectSoundType.Whistle | HitObjectSoundType.Clap)) > 0;

        internal override bool HitTest(Vector2 testPosition, bool hittableRangeOnly, float radius)
        {
            return !IsHit && Math.Abs(AudioEngine.Time - StartTime) <= HitObjectManager.hitWindow50;
        }

        internal override IncreaseScoreType Hit()
        {
            if (IsHit)
                return IncreaseScoreType.Ignore;
            bool left = InputManager.leftButton == ButtonState.Pressed && !InputManager.leftButtonLastBool;
            bool right = InputManager.rightButton == ButtonState.Pressed && !InputManager.rightButtonLastBool;
            IsHit = true;
            Disarm();
            return scoreValue = (Kat ? right : left) || GameModes.Play.Player.Relaxing ? Judge(AudioEngine.Time - StartTime) : IncreaseScoreType.Miss;
        }
    }
}
