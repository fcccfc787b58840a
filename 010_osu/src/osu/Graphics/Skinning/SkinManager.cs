/*
 * The current skin and its art. Current is the folder Skins/<sSkin>/ with its skin.ini; the
 * "Default" skin has no folder, so its art is the game's own (TextureManager: blank placeholders
 * where there is no art). An image is looked up by name as name@2x.png (drawn at half its pixel
 * size), then name.png or name.jpg, first in the current beatmap's folder (unless beatmap skins
 * are ignored), then in the skin's folder, then among the game's own, as far as the SkinSource
 * asked for allows; a lookup that finds nothing gives null. Loaded skin images are kept until the
 * skin changes. Colours come from the beatmap (where asked for), the skin, then the defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Configuration;
using osu.GameplayElements.Beatmaps;

namespace osu.Graphics.Skinning
{
    internal static partial class SkinManager
    {
        internal static readonly Color NEW_SKIN_COLOUR_SECONDARY = new Color(255, 102, 170);

        /// <summary>
        /// The colours of the default skin, used where a skin sets none.
        /// </summary>
        private static readonly Dictionary<string, Color> defaultColours = new Dictionary<string, Color>
        {
            { "Combo1", new Color(255, 192, 0) },
            { "Combo2", new Color(0, 202, 0) },
            { "Combo3", new Color(18, 124, 255) },
            { "Combo4", new Color(242, 24, 57) },
            { "CrossMenuTopColour", new Color(81, 212, 255) },
            { "CrossMenuBottomColour", new Color(24, 36, 108) },
            { "Holiday2024PrimaryColour1", new Color(211, 47, 47) },
            { "Holiday2024PrimaryColour2", new Color(56, 142, 60) },
            { "Holiday2024AmbientColour1", new Color(255, 255, 204) },
            { "Holiday2024AmbientColour2", new Color(255, 228, 181) },
            { "VolumeRingForeground", new Color(255, 255, 255) },
            { "VolumeRingBackground", new Color(54, 72, 78) },
            { "VolumeRingGlow", new Color(17, 136, 170) },
            { "SliderBall", new Color(2, 170, 255) },
            { "SliderBorder", new Color(255, 255, 255) },
            { "SpinnerBackground", new Color(100, 100, 100) },
            { "StarBreakAdditive", new Color(255, 182, 193) },
            { "MenuGlow", new Color(0, 78, 155) },
            { "MenuKiaiGlow", new Color(0, 0, 255) },
        };

        private static readonly Dictionary<string, pTexture> loaded = new Dictionary<string, pTexture>();

        private static Skin current;

        private static ManiaSkin currentManiaSkin;

        /// <summary>
        /// The colours the current beatmap sets; they come before the skin's where a caller allows.
        /// </summary>
        internal static Dictionary<string, Color> BeatmapColours = new Dictionary<string, Color>();

        internal static bool IgnoreBeatmapSkin;

        internal static Skin Current
        {
            get
            {
                if (current == null)
                    LoadSkin();
                return current;
            }
        }

        internal static Skin CurrentCursor => Current;

        internal static Dictionary<string, Color> Colours => Current.Colours;

        internal static bool IsDefault => Current.IsDefault;

        internal static ManiaSkin CurrentManiaSkin
        {
            get
            {
                if (currentManiaSkin == null)
                    LoadManiaSkin(7, false);
                return currentManiaSkin;
            }
        }

        /// <summary>
        /// The names of the skin folders under Skins/, with "Default" first.
        /// </summary>
        internal static List<string> SkinNames()
        {
            List<string> names = new List<string> { Skin.DEFAULT_NAME };
            if (Directory.Exists(GameBase.SkinDirectory))
            {
                foreach (string folder in Directory.GetDirectories(GameBase.SkinDirectory))
                {
                    string name = Path.GetFileName(folder);
                    if (name != Skin.DEFAULT_NAME)
                        names.Add(name);
                }
            }

            names.Sort(1, names.Count - 1, StringComparer.OrdinalIgnoreCase);
            return names;
        }

        /// <summary>
        /// Reads a skin by its folder name; a name with no folder gives the default skin.
        /// </summary>
        internal static Skin ReadSkin(string name)
        {
            string folder = Path.Combine(GameBase.SkinDirectory, name ?? string.Empty);
            if (string.IsNullOrEmpty(name) || name == Skin.DEFAULT_NAME || !Directory.Exists(folder))
                return new Skin();

            Skin skin = new Skin(name, folder);
            skin.Load();
            return skin;
        }

        /// <summary>
        /// Makes the configured skin (sSkin) current, unless it already is and force is false.
        /// </summary>
        internal static void LoadSkin(bool force = false)
        {
            if (!force && current != null && current.RawName == ConfigManager.sSkin)
                return;

            current = ReadSkin(ConfigManager.sSkin);
            ConfigManager.sSkin = current.RawName;
            currentManiaSkin = null;

            foreach (pTexture texture in loaded.Values)
                texture.Dispose();
            loaded.Clear();
            Audio.AudioEngine.LoadAllSamples(true); // the hit sounds are read again, from this skin where it has them
        }

        /// <summary>
        /// The user's own skin: the configured one, read again from its folder.
        /// </summary>
        internal static void CreateUserSkin()
        {
            LoadSkin(true);
        }

        /// <summary>
        /// Reads the [Mania] section of the current skin for the given number of columns (the one
        /// whose Keys is that number), over the defaults.
        /// </summary>
        internal static void LoadManiaSkin(int columns, bool force)
        {
            if (!force && currentManiaSkin != null && currentManiaSkin.Column == columns)
                return;

            ManiaSkin skin = new ManiaSkin { Column = columns };
            for (int i = 0; i < columns; i++)
                skin.ColumnWidth.Add(30);
            for (int i = 0; i <= columns; i++)
                skin.ColumnLine.Add(true);

            Dictionary<string, string> section = Current.ManiaSections.Find(s => s.TryGetValue("Keys", out string keys) && keys == columns.ToString());
            if (section != null)
            {
                foreach (KeyValuePair<string, string> pair in section)
                    readMania(skin, pair.Key, pair.Value);
            }

            currentManiaSkin = skin;
        }

        private static void readMania(ManiaSkin skin, string key, string value)
        {
            if (key.StartsWith("Colour"))
            {
                if (Skin.TryParseColour(value, out Color colour))
                    skin.Colours[key] = colour;
                return;
            }

            if (key.StartsWith("Key") && key != "Keys")
            {
                if (Enum.TryParse(value, true, out Keys k))
                    skin.KeyDict[key] = k;
                return;
            }

            if (key.Contains("Image"))
            {
                skin.ImageMap[key] = value;
                return;
            }

            string[] list = value.Split(',');
            if (key == "ColumnWidth")
            {
                for (int i = 0; i < list.Length && i < skin.ColumnWidth.Count; i++)
                {
                    if (int.TryParse(list[i].Trim(), out int width))
                        skin.ColumnWidth[i] = width;
                }
                return;
            }

            if (key == "ColumnLine")
            {
                for (int i = 0; i < list.Length && i < skin.ColumnLine.Count; i++)
                    skin.ColumnLine[i] = list[i].Trim() != "0";
                return;
            }

            var field = typeof(ManiaSkin).GetField(key, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (field == null || field.Name == "Column")
                return;

            try
            {
                object parsed = field.FieldType == typeof(bool) ? value.Trim() == "1" : Convert.ChangeType(value.Trim(), field.FieldType, System.Globalization.CultureInfo.InvariantCulture);
                field.SetValue(skin, parsed);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
            }
        }

        internal static pTexture Load(string name, SkinSource source = SkinSource.All)
        {
            return Load(name, true, false, true, source);
        }

        /// <summary>
        /// The image of that name from the first source that has it; null when none of the sources
        /// asked for does. Without cache a skin image is read again and left to the caller.
        /// </summary>
        internal static pTexture Load(string name, bool cache, bool permanent = false, bool allowHighResolution = true, SkinSource source = SkinSource.All)
        {
            if ((source & SkinSource.Beatmap) > 0 && !IgnoreBeatmapSkin && BeatmapManager.Current != null)
            {
                pTexture texture = loadFile(BeatmapManager.Current.ContainingFolder, name, cache, allowHighResolution, SkinSource.Beatmap);
                if (texture != null)
                    return texture;
            }

            if ((source & SkinSource.Skin) > 0 && !Current.IsDefault)
            {
                pTexture texture = loadFile(Current.Directory, name, cache, allowHighResolution, SkinSource.Skin);
                if (texture != null)
                    return texture;
            }

            if ((source & SkinSource.Osu) > 0)
            {
                pTexture texture = permanent ? TextureManager.LoadPermanent(name) : TextureManager.Load(name);
                texture.Source = SkinSource.Osu;
                return texture;
            }

            return null;
        }

        /// <summary>
        /// The game's own image, kept for the whole run whatever the skin.
        /// </summary>
        internal static pTexture LoadPermanent(string name)
        {
            return Load(name, true, true, true, SkinSource.Osu);
        }

        internal static pTexture LoadCurrentMode(string name)
        {
            return Load(name);
        }

        /// <summary>
        /// The frames of an animation (name-0, name-1, ...) from the first source that has them, or
        /// else the single image of that name when loadSingle; null when the sources have neither.
        /// </summary>
        internal static pTexture[] LoadAll(string name, SkinSource source = SkinSource.All, bool loadSingle = true)
        {
            foreach (SkinSource single in new[] { SkinSource.Beatmap, SkinSource.Skin })
            {
                if ((source & single) == 0)
                    continue;

                List<pTexture> frames = new List<pTexture>();
                pTexture frame;
                while ((frame = Load(name + "-" + frames.Count, single)) != null)
                    frames.Add(frame);

                if (frames.Count == 0 && loadSingle && (frame = Load(name, single)) != null)
                    frames.Add(frame);

                if (frames.Count > 0)
                    return frames.ToArray();
            }

            if ((source & SkinSource.Osu) == 0)
                return null;

            pTexture[] textures = TextureManager.LoadAll(name, SkinSource.Osu, loadSingle);
            foreach (pTexture texture in textures)
                texture.Source = SkinSource.Osu;
            return textures.Length > 0 ? textures : null;
        }

        /// <summary>
        /// A colour by its skin.ini key: the beatmap's first when allowBeatmap, then the skin's, then
        /// the default skin's; transparent when none sets it.
        /// </summary>
        internal static Color LoadColour(string name, bool allowBeatmap)
        {
            if (allowBeatmap && !IgnoreBeatmapSkin && BeatmapColours.TryGetValue(name, out Color colour))
                return colour;

            // A skin with combo colours of its own takes none of the default ones.
            if (Current.Colours.TryGetValue(name, out colour) || (!(name.StartsWith("Combo") && Current.Colours.ContainsKey("Combo1")) && defaultColours.TryGetValue(name, out colour)))
                return colour;

            return Color.TransparentWhite;
        }

        /// <summary>
        /// One of the default combo colours, picked at random.
        /// </summary>
        internal static Color RandomDefaultColour()
        {
            return defaultColours["Combo" + GameBase.random.Next(1, 5)];
        }

        private static pTexture loadFile(string folder, string name, bool cache, bool allowHighResolution, SkinSource source)
        {
            if (string.IsNullOrEmpty(folder))
                return null;

            string path = null;
            float dpiScale = 1;
            if (allowHighResolution && File.Exists(Path.Combine(folder, name + "@2x.png")))
            {
                path = Path.Combine(folder, name + "@2x.png");
                dpiScale = 2;
            }
            else if (File.Exists(Path.Combine(folder, name + ".png")))
                path = Path.Combine(folder, name + ".png");
            else if (File.Exists(Path.Combine(folder, name + ".jpg")))
                path = Path.Combine(folder, name + ".jpg");

            if (path == null)
                return null;

            if (cache && loaded.TryGetValue(path, out pTexture texture))
                return texture;

            try
            {
                texture = pTexture.FromFile(path);
            }
            catch (ArgumentException)
            {
                // Not an image System.Drawing can read.
                return null;
            }

            texture.DpiScale = dpiScale;
            texture.AssetName = name;
            texture.Source = source;
            if (cache)
                loaded[path] = texture;
            return texture;
        }
    }
}
