/*
 * Glyph codes of the two FontAwesome icon font generations, as the icon text sprites cast them to
 * a character. Only the glyphs the client shows are named.
 */
namespace osu.Graphics.Sprites
{
    enum FontAwesome
    {
        chevron_right = 0xF054,
        chevron_down = 0xF078,
        play_circle = 0xF144
    }

    enum FontAwesome2016
    {
    }
}
