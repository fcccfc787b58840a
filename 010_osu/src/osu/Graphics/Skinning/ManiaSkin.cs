/*
 * Holds mania skin settings as plain fields with default values; the empty constructor leaves
 * every field at its initializer, so any other values must be assigned from outside.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.Graphics.Sprites;
using osu.Helpers;
using osu_common.Helpers;
using Microsoft.Xna.Framework;

namespace osu.Graphics.Skinning
{
    class ManiaSkin
    {
        internal bool UpsideDown;
        internal bool SpecialStyle;

        internal int Column = 7;
        internal string ManiaKeyPrefix = "mania-key";
        internal string ManiaNotePrefix = "mania-note";
        internal string FontCombo = "score";
        internal string ManiaSpecial = "S";
        internal string ManiaNormal1 = "1";
        internal string ManiaNormal2 = "2";
        internal bool SpecialPositionLeft = true;
        /// <summary>
        /// Starts empty; the 10 is only the initial capacity, not a limit on how many column widths
        /// it can hold, and the same holds for the 11 of ColumnLine.
        /// </summary>
        internal List<int> ColumnWidth = new List<int>(10);
        internal int ColumnStart = 136;
        internal int HitPosition = 402;
        internal int ComboPosition = 111;
        internal int ScorePosition = 325;
        internal List<bool> ColumnLine = new List<bool>(11);
        internal float ColumnLineWidth = 0.7f;
        internal float BarlineWidth = 1.2f;
        internal int LightFramePerSecond = 24;
        internal bool JudgementLine = true;
        /// <summary>
        /// The three dictionaries start empty, keyed by string, and grow past their capacity of 10
        /// as entries are added.
        /// </summary>
        internal Dictionary<string, Color> Colours = new Dictionary<string, Color>(10);
        internal Dictionary<string, Keys> KeyDict = new Dictionary<string, Keys>(10);
        internal Dictionary<string, string> ImageMap = new Dictionary<string, string>(10);

        internal ManiaSkin()
        { }
    }
}
