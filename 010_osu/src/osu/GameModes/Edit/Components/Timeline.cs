/*
 * Declares a Timeline class whose only member is an empty parameterless constructor, so creating
 * one sets up no state or behavior.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using osu_common;

using osu.Configuration;
using osu.Input;
using osu.Graphics.Sprites;
using osu.Graphics.Primitives;
using osu.GameModes.Play;
using osu.Audio;

namespace osu.GameModes.Edit.Components
{
    public class Timeline
    {
        public Timeline()
        {

        }
    }
}
