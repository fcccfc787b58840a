/*
 * Editor controls on sprites: a button that clicks again while held (IsClickRepeatable), and a
 * sprite whose texture is its own to free when it is disposed.
 */
namespace osu.Graphics.Sprites
{
    public partial class pSprite
    {
        internal bool IsClickRepeatable;
        internal bool Disposable;
    }
}
