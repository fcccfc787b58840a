/*
 * The game's own textures that are named by value rather than by string: each is the resource of its
 * name.
 */
namespace osu.Graphics
{
    internal enum OsuTexture
    {
        bg_scanline,
        mask_stage
    }
}
