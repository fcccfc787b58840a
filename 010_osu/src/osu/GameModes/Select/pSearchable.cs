/*
 * Contract for items that report, as a bool, whether they match a given search term.
 */
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Sprites;

namespace osu.GameModes.Select
{
    public interface pSearchable
    {
        bool Search(string term);
    }
}
