/*
 * The editor keeps its beat divisor slider among the game's components; the slider follows the
 * mouse through its sprites, so joining the components sets nothing up.
 */
using Microsoft.Xna.Framework;

namespace osu.Graphics.UserInterface
{
    internal partial class pSliderBar : IGameComponent
    {
        public void Initialize()
        {
        }
    }
}
