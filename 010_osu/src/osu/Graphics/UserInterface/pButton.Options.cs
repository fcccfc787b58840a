using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.UserInterface
{
    internal partial class pButton
    {
        /// <summary>
        /// The colour the caption is drawn in.
        /// </summary>
        internal Color TextColour
        {
            get => text.TextColour;
            set => text.TextColour = value;
        }
    }
}
