/*
 * The loading spinner of status dialogs and waiting panels: the small loading icon in the given colour, turning
 * once every 1.5 seconds for as long as it is shown.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;

namespace osu.Graphics.UserInterface
{
    internal static class pStatusDialog
    {
        internal static pSprite CreateSpinner(Color colour)
        {
            pSprite spinner = new pSprite(TextureManager.LoadPermanent(@"loading-small"), FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game, Vector2.Zero, 1, true, colour);
            spinner.IsLoopable = true;
            spinner.Transformations.Add(new Transformation(TransformationType.Rotation, 0, (float)Math.PI * 2, GameBase.Time, GameBase.Time + 1500) { Loop = true });
            return spinner;
        }
    }
}
