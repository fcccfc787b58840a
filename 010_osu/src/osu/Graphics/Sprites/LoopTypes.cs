/*
 * Whether an animation starts over after its last frame or stays on it.
 */
namespace osu.Graphics.Sprites
{
    public enum LoopTypes
    {
        LoopForever,
        LoopOnce
    }
}
