using System.Collections.Generic;

namespace osu.Graphics.Sprites
{
    /// <summary>
    /// The text sprites whose rendered textures track their use (pText.aggressiveCleanup).
    /// </summary>
    internal static class DynamicSpriteCache
    {
        private static readonly List<pText> loaded = new List<pText>();

        /// <summary>
        /// Takes in a text sprite that has just rendered its texture; one already held is not taken twice.
        /// </summary>
        internal static void Load(pText text, bool rendered)
        {
            if (rendered && !loaded.Contains(text))
                loaded.Add(text);
        }
    }
}
