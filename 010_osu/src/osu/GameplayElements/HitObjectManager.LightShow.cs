/*
 * The projection the Direct3D slider renderers draw the playfield in; the menu's light show sets its
 * own while it draws sliders and puts the previous one back.
 */
using Microsoft.Xna.Framework;

namespace osu.GameplayElements
{
    public partial class HitObjectManager
    {
        internal static Matrix projMatrix = Matrix.Identity;
    }
}
