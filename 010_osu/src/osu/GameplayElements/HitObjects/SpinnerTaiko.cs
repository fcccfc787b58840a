/*
 * Taiko spinner hit by alternating left and right buttons instead of spinning. The constructor
 * scales the base rotation requirement by 1.5 and then by the speed mods, and shows the remaining
 * count in spriteBonus. Each accepted alternating hit lowers the count, pulses the number and adds
 * to velocityTheoretical; at zero the sprites fade and the spinner ends at the current time.
 */
using System;
using osu.GameModes.Play;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using osu.Graphics.Primitives;
using osu.Input;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Graphics;
using osu.GameplayElements.Scoring;
using osu_common;
using osu.Audio;

namespace osu.GameplayElements.HitObjects
{
    public class SpinnerTaiko : Spinner
    {
        /// <summary>
        /// Which side must be pressed next; it starts false, so the first hit must be on the right.
        /// </summary>
        bool left;

        public SpinnerTaiko(int startTime, int endTime, HitObjectSoundType soundType) : base(startTime, endTime, soundType, false)
        {
            // A base of 10 becomes 15, then 11 with DoubleTime (15 × 0.75 = 11.25) or 22 with
            // HalfTime; every step keeps at least 1.
            rotationRequirement = (int)Math.Max(1f, rotationRequirement * 1.5f);

            if (ModManager.CheckActive(Player.currentScore.enabledMods, Mods.DoubleTime))
                rotationRequirement = Math.Max(1, (int)(rotationRequirement * 0.75f));
            if (ModManager.CheckActive(Player.currentScore.enabledMods, Mods.HalfTime))
                rotationRequirement = Math.Max(1, (int)(rotationRequirement * 1.5f));

            // The same list instance is assigned, so both sprites share transformations, including
            // the scale pulses added on each hit.
            spriteBonus.Transformations = spriteCircle.Transformations;

            spriteBonus.Text = rotationRequirement.ToString();
        }

        internal override IncreaseScoreType GetScorePoints(Vector2 currentMousePos)
        {
            if (AudioEngine.Time < StartTime) return IncreaseScoreType.Ignore;

            int rotations = 0;

            // Only the expected side counts; pressing both buttons of that side in one frame gives
            // rotations 2 before the side flips.
            if (left)
            {
                if (InputManager.leftButton1) { rotations++; left = false; }
                if (InputManager.leftButton2) { rotations++; left = false; }
            }
            else
            {
                if (InputManager.rightButton1) { rotations++; left = true; }
                if (InputManager.rightButton2) { rotations++; left = true; }
            }

            int totalRotations;

            // However many buttons counted, one accepted frame removes one hit from the
            // requirement.
            if ((InputManager.leftButton1i || InputManager.leftButton2i || InputManager.rightButton1i || InputManager.rightButton2i) && rotations > 0)
            {
                totalRotations = 1;

                // One press adds 0.045 and two add 0.03, so single presses speed it up more.
                velocityTheoretical += 0.06 * (1 - (float)rotations / 4);
                rotationRequirement--;
                spriteBonus.Text = rotationRequirement.ToString();
                spriteBonus.Transformations.RemoveAll(t => t.Type == TransformationType.Scale);
                spriteBonus.Transformations.Add(new Transformation(TransformationType.Scale, 1.2f, 1f, AudioEngine.Time, AudioEngine.Time + 200, EasingTypes.In));
            }
            else
                totalRotations = 0;

            // Decays every call, so velocity falls off when hits stop.
            velocityTheoretical *= 0.99f;

            // Reaching zero ends the spinner early by moving EndTime to now.
            if (rotationRequirement == 0)
            {
                SpriteCollection.ForEach(s => s.FadeOut(500));
                EndTime = AudioEngine.Time;
            }

            if (totalRotations == 0) return IncreaseScoreType.Ignore;

            return IncreaseScoreType.SpinnerSpinPoints;
        }
    }
}
