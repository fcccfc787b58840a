/*
 * Editor controls on sprites: a button that clicks again while held (IsClickRepeatable), and a
 * sprite whose texture is its own to free when it is disposed.
 */
namespace osu.Graphics.Sprites
{
    public partial class pSprite
    {
        private bool isClickRepeatable;

        /// <summary>
        /// A control that clicks again while held is a clickable one.
        /// </summary>
        internal bool IsClickRepeatable
        {
            get => isClickRepeatable;
            set => IsClickable = isClickRepeatable = value;
        }
        internal bool Disposable;
    }
}
