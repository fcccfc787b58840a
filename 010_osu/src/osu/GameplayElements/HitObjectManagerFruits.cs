/*
 * Manages hit objects for the catch ruleset. Combo colours are built from the skin entries Combo1
 * to Combo5. Sliders and spinners are broken up into their individual fruits, which are added in
 * place of the parent object. Hit scores an object, counts misses within the current combo and
 * moves the current index to the hit object. At the end of a combo it picks an audio tag and can
 * add a geki bonus.
 */
using System;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Fruits;
using osu.GameplayElements.HitObjects.Osu;
using osu.GameModes.Play.Rulesets;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Graphics;
using osu.Graphics.Primitives;
using osu.GameplayElements.Scoring;
using System.Windows.Forms;
using osu.GameModes.Play.Rulesets.Catch;
using osu.Audio;
using osu.GameplayElements.Beatmaps;
using Un4seen.Bass;
using osu.Helpers;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;
using osu.Input.Handlers;
using osu.Graphics.Skinning;
using osu.Online;
using osu.Input;
using osu_common.Helpers;
using osu.GameModes.Play;

namespace osu.GameplayElements
{
    public partial class HitObjectManagerFruits : HitObjectManager
    {
        internal HitObjectManagerFruits(bool withSpriteManager = true)
            : base()
        {
        }

        internal override HitFactory CreateHitFactory() { return new HitFactoryFruits(this); }

        internal override void ComboColoursReset()
        {
            ComboColours.Clear();

            Color tempColor;
            // i runs from 1 to 5. A colour whose alpha is 0 is not added, so the list can hold
            // fewer than five entries.
            for (int i = 1; i < 6; i++)
            {
                tempColor = SkinManager.LoadColour("Combo" + i.ToString(), true);

                if (tempColor.A != 0)
                {
                    ComboColours.Add(tempColor);
                }
            }
        }

        protected override void AddSlider(Slider s)
        {
            // The slider is updated before its Fruits are enumerated. Only the fruits are added,
            // never the slider itself.
            s.Update();
            SliderFruits sf = (SliderFruits)s;
            foreach (HitCircleFruits h in sf.Fruits)
            {
                Add(h);
            }
        }

        protected override void AddSpinner(Spinner s)
        {
            SpinnerFruits sf = (SpinnerFruits)s;
            // The spinner itself is not added, only its spin fruits. The cast throws if s is not a
            // SpinnerFruits.
            foreach (HitCircleFruitsSpin h in sf.Fruits)
            {
                Add(h);
            }
        }

        protected override void PostProcessing()
        {
        }

        internal override void UpdateVariables(bool redrawSliders, bool lazy)
        {
            base.UpdateVariables(redrawSliders, lazy);
        }

        internal override IncreaseScoreType Hit(HitObject h)
        {
            lastHitObject = h;

            //keep miss streak
            IncreaseScoreType result = h.Hit();
            // CurrentComboBad counts misses since the last combo ended and is reset below at each
            // combo end.
            if (result == IncreaseScoreType.Miss)
                CurrentComboBad++;

            //keep a barrier on hitObjects recognized by current time
            int index = hitObjects.BinarySearch(h);
            // BinarySearch returns the complement of the insertion point when there is no match,
            // and ~ recovers it; for example -4 becomes 3.
            currentHitObjectIndex = index < 0 ? ~index : index;

            string audio = string.Empty;

            //end of combo
            if (index == hitObjectsCount - 1 || hitObjects[index + 1].NewCombo)
            {
                // A combo ends when h is the last object or the next object starts a new combo.
                // With no misses it gets "g", otherwise "b". Only a 300 in a miss-free combo gains
                // GekiAddition.
                audio = CurrentComboBad == 0 ? "g" : "b";
                if (result == IncreaseScoreType.Hit300 && CurrentComboBad == 0)
                    result |= IncreaseScoreType.GekiAddition;
                CurrentComboBad = 0;
            }

            // audio stays empty for hits in the middle of a combo.
            OnHit(result, audio, h);
            return result;
        }
    }
}
