/*
 * A hit circle variant that, on each ruleset update, records how far the cursor sits from its
 * centre and turns that into an accuracy value before deferring to the base hit logic. It hides
 * the combo number and does nothing in Update. On a successful hit it strips transformations
 * tagged 148 from its sprites instead of running the base hit animation. Its dim sprites fade to
 * their full colour over 96 ms, ending one beat before StartTime.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using osu.Helpers;
using osu.Audio;
using osu.GameModes.Play.Rulesets;
using osu.GameModes.Play.Rulesets.Osu;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu.Graphics;
using osu.Input;

namespace osu.GameplayElements
{
    internal sealed class HitCircleOsuTarget : HitCircleOsu
    {
        internal Vector2 TargetDistance;
        internal float TargetAccuracy;

        internal HitCircleOsuTarget(HitObjectManager hom, Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, int comboOffset) : base(hom, startPosition, startTime, newCombo, soundType, comboOffset)
        {
            SpriteHitCircleText.Bypass = true;
        }

        internal override string FileNameHitCircle { get { return "inputiludbzdzdfnhjzaslgkqq.png"; } }
        protected override bool AllowDimExtraColours { get { return false; } }

        /// <summary>
        /// The empty override means nothing runs here per frame.
        /// </summary>
        internal override void Update()
        {
        }

        internal override IncreaseScoreType UpdateRuleset()
        {
            // Replay mode uses the recorded gamefield cursor. Live play converts the display
            // cursor to field coordinates so both compare with Position.
            Vector2 gamefieldPos = InputManager.ReplayMode ? InputManager.ReplayGamefieldCursor : GameBase.GameField.DisplayToField(InputManager.CursorPosition);
            TargetDistance = gamefieldPos - Position;
            // With radius 50 and distance 10, accuracy is 0.8. It is 0 at the edge and goes
            // negative outside, with no clamping.
            TargetAccuracy = 1 - Vector2.Distance(gamefieldPos, Position) / hitObjectManager.HitObjectRadius;

            return base.UpdateRuleset();
        }

        internal override void AnimateSuccessHit(bool isHit)
        {
            if (!isHit)
            {
                base.AnimateSuccessHit(isHit);
                return;
            }

            // Transformations tagged 148 are removed from every sprite instead of playing the base
            // hit animation.
            SpriteCollection.ForEach(p => { p.Transformations.RemoveAll(t => t.TagNumeric == 148); });
        }

        internal override void AddDimSprites()
        {
            // Scales each channel to 45%, so a red of 200 becomes 90.
            Color colourA = new Color((byte)Math.Max(0, Colour.R * 0.45f), (byte)Math.Max(0, Colour.G * 0.45f), (byte)Math.Max(0, Colour.B * 0.45f), 255);
            Color colourAF = new Color((byte)195, (byte)195, (byte)195, 255);

            Color colourB = Color.White;

            Transformation t;

            foreach (pSprite s in DimCollection)
            {
                int beatLength = (int)hitObjectManager.Beatmap.BeatLengthAt(StartTime, false);

                // Clears colour fades tagged 147 from earlier calls so repeated calls do not stack
                // them.
                s.Transformations.RemoveAll(t1 => t1.Type == TransformationType.Colour && t1.TagNumeric == 147);

                // Sprites tagged 0 go from grey 195 to white, and others go from the dimmed colour
                // to Colour. With StartTime 10000 and beat 500, the fade runs 9404–9500.
                s.Transformations.Add(t =
                                      new Transformation(s.TagNumeric == 0 ? colourAF : colourA, s.TagNumeric == 0 ? colourB : Colour,
                                                         StartTime - beatLength - 96,
                                                         StartTime - beatLength));
                if (t != null) t.TagNumeric = 147;
            }
        }
    }
}
