/*
 * What the managers of the other play modes build on: the skin's combo colours, the loader's steps a
 * mode may take its own way (a slider or spinner may stand as several objects of that mode, and the loaded
 * objects may be processed once more), and the report of a judgement a mode makes itself.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using osu.GameplayElements.Events;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu.GameplayElements.Scoring;
using osu.Graphics.Skinning;

namespace osu.GameplayElements
{
    public partial class HitObjectManager
    {
        [System.ThreadStatic] private static List<Color> comboColours;

        internal static List<Color> ComboColours => comboColours ??= new List<Color>();

        /// <summary>
        /// Fills ComboColours for a mode whose objects take their colour from it: the beatmap's or skin's
        /// Combo1 to Combo5, those that are set.
        /// </summary>
        internal virtual void ComboColoursReset()
        {
            ComboColours.Clear();
            for (int i = 1; i < 6; i++)
            {
                Color colour = SkinManager.LoadColour("Combo" + i, true);
                if (colour.A != 0)
                    ComboColours.Add(colour);
            }
        }

        internal void Add(HitObject h)
        {
            hitObjects.Add(h);
        }

        protected virtual void AddSlider(Slider s)
        {
            Add(s);
        }

        protected virtual void AddSpinner(Spinner s)
        {
            Add(s);
        }

        /// <summary>
        /// The standard mode's circles and sliders take their combo's colour.
        /// </summary>
        protected virtual void PostProcessing()
        {
            foreach (HitObject h in hitObjects)
                if ((h is HitCircleOsu || h is SliderOsu) && ComboColours.Count > 0)
                    h.SetColour(ComboColours[h.ComboColourIndex]);
        }

        internal virtual void UpdateVariables(bool redrawSliders, bool lazy)
        {
            UpdateVariables(PlayMods);
        }

        /// <summary>
        /// Reports a judgement the mode made on h, with the combo-end sound ("g", "b" or none); objects that
        /// count for no combo leave it alone.
        /// </summary>
        protected void OnHit(IncreaseScoreType value, string comboBonus, HitObject h)
        {
            h.scoreValue = value;
            ForcedHit?.Invoke(value, h.CountCombo, comboBonus);
            if (value > 0)
            {
                EventManager.InvokeOnHitObjectHit(h);
                EventManager.InvokeOnHitSound(h);
            }
        }
    }
}
