/*
 * Shows a clickable spinner in the options panel that calls the logout routine when clicked. The
 * constructor sizes the element, builds the spinner sprite and adds it to the sprite manager.
 * Dispose releases the base element first, then the spinner.
 */
using Microsoft.Xna.Framework;
using osu.Graphics.Skinning;
using osu.GameModes.Other;
using osu.GameModes.Play;
using osu.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace osu.GameModes.Options
{
    internal sealed class OptionSpinner : OptionElement
    {
        private pSprite spinner;

        public OptionSpinner()
        {
            Size = new Vector2(244, 30);

            spinner = pStatusDialog.CreateSpinner(SkinManager.RandomDefaultColour());
            spinner.Field = FieldTypes.StandardSnapTopCentre;
            spinner.VectorScale = new Vector2(0.5f, 0.5f);
            // Half of the 244 by 30 size places the spinner at (122, 15).
            spinner.Position = new Vector2(Size.X / 2, Size.Y / 2);
            spinner.IsClickable = true;
            spinner.OnClick += (_, __) => GameBase.Options.PerformLogout();

            spriteManager.Add(spinner);
        }
        public override void Dispose()
        {
            base.Dispose();
            spinner.Dispose();
        }
    }
}
