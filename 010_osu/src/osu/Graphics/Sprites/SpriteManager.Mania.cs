/*
 * The mania stage's hints to its notes' manager that sprites are added and played in time order. This
 * manager updates and draws every sprite it holds, so it needs neither.
 */
namespace osu.Graphics.Sprites
{
    public partial class SpriteManager
    {
        internal bool ForwardPlayOptimisations;
        internal bool ForwardPlayOptimisedAdd;
    }
}
