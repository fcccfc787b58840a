/*
 * One skin: a folder under Skins/ and what its skin.ini says. The file holds "Key: Value" lines in
 * [Sections], and "//" begins a comment. [General] names the skin and its author, [Colours] gives
 * colours as "R,G,B" (or R,G,B,A), [Fonts] the number prefixes and overlaps. The [Mania] sections,
 * one for each key count, are kept for ManiaSkin. Version is not read: this client ignores it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.Skinning
{
    [Serializable]
    internal partial class Skin
    {
        internal const string DEFAULT_NAME = "Default";

        /// <summary>
        /// The folder's name, which the config keeps as sSkin.
        /// </summary>
        internal string RawName = DEFAULT_NAME;

        internal string Directory;

        internal string SkinName = DEFAULT_NAME;
        internal string SkinAuthor = string.Empty;

        internal double Version = 1;

        /// <summary>
        /// Frames a second of the skin's animations, or 0 when the skin leaves it to each animation.
        /// </summary>
        internal int AnimationFramerate;

        internal string FontScore = "score";
        internal int FontScoreOverlap = -2;
        internal string FontCombo = "score";

        internal Dictionary<string, Color> Colours = new Dictionary<string, Color>();

        /// <summary>
        /// The key/value pairs of each [Mania] section, in file order.
        /// </summary>
        internal List<Dictionary<string, string>> ManiaSections = new List<Dictionary<string, string>>();

        private Dictionary<string, string> section;

        internal string FullPath => Directory;

        internal bool IsDefault => RawName == DEFAULT_NAME;

        internal Skin()
        {
        }

        internal Skin(string rawName, string directory)
        {
            RawName = SkinName = rawName;
            Directory = directory;
        }

        /// <summary>
        /// Reads the folder's skin.ini, if it has one.
        /// </summary>
        internal void Load()
        {
            string ini = Directory == null ? null : Path.Combine(Directory, "skin.ini");
            if (ini == null || !File.Exists(ini))
                return;

            Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> current = null;

            foreach (string raw in File.ReadAllLines(ini))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("//"))
                    continue;

                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string name = line.Substring(1, line.Length - 2);
                    current = new Dictionary<string, string>();
                    if (name == "Mania")
                        ManiaSections.Add(current);
                    else if (!sections.ContainsKey(name))
                        sections[name] = current;
                    continue;
                }

                int split = line.IndexOf(':');
                if (current == null || split < 0)
                    continue;

                current[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
            }

            sections.TryGetValue("General", out section);
            SkinName = readString("Name", SkinName);
            SkinAuthor = readString("Author", SkinAuthor);
            AnimationFramerate = readInt("AnimationFramerate", AnimationFramerate);

            sections.TryGetValue("Fonts", out section);
            FontScore = readString("ScorePrefix", FontScore);
            FontScoreOverlap = readInt("ScoreOverlap", FontScoreOverlap);
            FontCombo = readString("ComboPrefix", FontCombo);

            if (sections.TryGetValue("Colours", out section))
            {
                foreach (KeyValuePair<string, string> pair in section)
                {
                    if (TryParseColour(pair.Value, out Color colour))
                        Colours[pair.Key] = colour;
                }
            }

            section = null;
        }

        private string readString(string key, string fallback)
        {
            return section != null && section.TryGetValue(key, out string value) && value.Length > 0 ? value : fallback;
        }

        private int readInt(string key, int fallback)
        {
            return int.TryParse(readString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : fallback;
        }

        /// <summary>
        /// Reads "R,G,B" or "R,G,B,A", each part 0 to 255.
        /// </summary>
        internal static bool TryParseColour(string value, out Color colour)
        {
            colour = Color.TransparentWhite;
            string[] parts = value.Split(',');
            if (parts.Length < 3 || parts.Length > 4)
                return false;

            byte[] rgba = { 0, 0, 0, 255 };
            for (int i = 0; i < parts.Length; i++)
            {
                if (!byte.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out rgba[i]))
                    return false;
            }

            colour = new Color(rgba[0], rgba[1], rgba[2], rgba[3]);
            return true;
        }
    }
}
