/*
 * Groups a texture array, an int array and a delay into one holder whose fields are set once by
 * the constructor.
 */
using osu.Graphics.Sprites;
using osu.Graphics.Primitives;
using osu_common.Helpers;
using osu.Graphics.Skinning;
using osu.Graphics;

namespace osu.GameModes.Play.Rulesets.Taiko
{
    public class MascotAnimationSequence
    {
        internal readonly pTexture[] frames;
        internal readonly int[] sequence;
        internal readonly int delay;

        internal MascotAnimationSequence(pTexture[] frames, int[] sequence, int delay)
        {
            // The arrays are stored by reference, and readonly fixes only the fields, so the
            // caller can still change the array contents.
            this.frames = frames;
            this.sequence = sequence;
            this.delay = delay;
        }
    }
}
