using System;

namespace osu.Graphics.Sprites
{
    public partial class pText
    {
        /// <summary>
        /// The text was rendered again (so its measure may have changed).
        /// </summary>
        internal event EventHandler OnRefreshTexture;

        internal void SetVisible(bool visible)
        {
            CurrentAlpha = visible ? 1 : 0;
        }
    }
}
