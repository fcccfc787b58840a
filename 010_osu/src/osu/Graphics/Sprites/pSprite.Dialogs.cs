using System.Collections.Generic;

namespace osu.Graphics.Sprites
{
    public partial class pSprite
    {
        /// <summary>
        /// What plays when the pointer leaves, in place of the hover effect played backwards.
        /// </summary>
        internal List<Transformation> HoverLostEffects;
    }
}
