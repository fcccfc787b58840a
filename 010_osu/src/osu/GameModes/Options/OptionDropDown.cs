/*
 * Options element, generic over a comparable T, that pairs a pDropdown with a Bindable<T> and an
 * OsuString.
 */
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using Microsoft.Xna.Framework;
using osu.GameplayElements.Scoring;
using osu.Localisation;
using osu.Audio;
using System;
using osu_common.Helpers;
using osu_common.Bancho.Objects;
using osu.Helpers;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using System.Windows.Forms;

namespace osu.GameModes.Options
{
    /// <summary>
    /// The IComparable constraint means any T used here can be compared with another value of its
    /// type.
    /// </summary>
    internal sealed class OptionDropdown<T> : OptionElement where T : System.IComparable
    {
        private OsuString osuString;
        internal pDropdown Dropdown;
        private Bindable<T> binding;
        internal bool NoDefault;
    }
}
