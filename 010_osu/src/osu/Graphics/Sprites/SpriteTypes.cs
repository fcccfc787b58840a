/*
 * The kind of sprite, for sprites built from something other than one texture.
 */
namespace osu.Graphics.Sprites
{
    public enum SpriteTypes
    {
        Sprite,
        SpriteText
    }
}
