/*
 * The player's layers: one whose sprites all draw additively (the combo fire and bursts), and the
 * storyboard's, dimmed by Blackness (0 none, 1 black) while the play runs; a dim-immune sprite keeps its
 * colour.
 */
namespace osu.Graphics.Sprites
{
    public partial class SpriteManager
    {
        internal bool Additive;
        internal float Blackness;
    }
}
