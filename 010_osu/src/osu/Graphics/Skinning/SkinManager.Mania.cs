/*
 * The mania stage's skin for a key count: the current skin's [Mania] section for that count read over
 * the defaults. Co-op play (KeyCoop) splits the keys over two stages.
 */
using osu_common;

namespace osu.Graphics.Skinning
{
    internal static partial class SkinManager
    {
        internal static SkinMania LoadManiaSkin(int columns, Mods mods)
        {
            SkinMania skin = new SkinMania(columns) { ManiaKeys = columns };
            skin.ReadFrom(Current);
            if ((mods & Mods.KeyCoop) > 0)
                skin.SplitStages = true;
            return skin;
        }
    }
}
