/*
 * Holds the settings of a mania skin for a fixed column count, with defaults filled in before any
 * skin data is read. The constructor sizes the per-column lists and seeds every known key in four
 * dictionaries, so that Read can overwrite entries and later lookups by a seeded key always find a
 * value, even if it is null. Read binds a section, loads the values and clamps several into range,
 * and Write emits the same section. The lookup methods fall back from a column-specific entry to a
 * generic one and then to a built-in default, and several return fixed results for skins below
 * version 2.5. Clone gives the copy its own lists and dictionaries.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Helpers;
using osu.Resources;

namespace osu.Graphics.Skinning
{
    [Serializable]
    internal sealed class SkinMania : Skin
    {
        /// <summary>
        /// Has Columns + 1 entries, one more than the column count, each defaulting to 2.
        /// </summary>
        internal List<float> ColumnLineWidth;

        /// <summary>
        /// Has Columns - 1 entries, one per gap between neighbouring columns, defaulting to 0;
        /// after Read no entry is below the negated width of the column to its right.
        /// </summary>
        internal List<float> ColumnSpacing;

        internal List<float> ColumnWidth;

        /// <summary>
        /// A default of 0 here and in LightingLWidth makes getLightingScale use the column's own
        /// width instead.
        /// </summary>
        internal List<float> LightingNWidth;

        internal List<float> LightingLWidth;

        internal ManiaSpecialStyle SpecialStyle;

        internal bool UpsideDown;

        internal bool KeysUnderNotes;

        private bool splitStages;

        /// <summary>
        /// When it has a value it overrides splitStages in the SplitStages getter; null leaves the
        /// choice to the setter.
        /// </summary>
        internal bool? SplitStagesFromSkin;

        internal ComboBurstStyle ComboBurstStyle = ComboBurstStyle.Right;

        internal float WidthForNoteHeightScale;

        internal float BarlineHeight = 1.2f;

        internal readonly int Columns;

        internal bool JudgementLine = true;

        internal bool SeparateScore = true;

        internal float ColumnStart = 136;

        internal float ColumnRight = 19;

        /// <summary>
        /// Read clamps this to the range 240 to 480.
        /// </summary>
        internal int HitPosition = 402; //mania specific

        internal int LightPosition = 413; //mania specific

        internal int ComboPosition = 111;

        internal int ScorePosition = 325;

        internal float StageSeparation = 40;

        internal int LightFramePerSecond = 60;

        private Dictionary<string, string> imageMap;

        private Dictionary<string, Color> colours;

        private Dictionary<string, bool?> flip;

        private Dictionary<string, ManiaNoteBodyStyle?> noteBodyStyle;

        /// <summary>
        /// Every list and dictionary is built here, so Read, Write and the lookup methods assume
        /// this constructor ran first. For example, with 4 columns ColumnLineWidth holds five 2s,
        /// ColumnSpacing three 0s and ColumnWidth four 30s.
        /// </summary>
        public SkinMania(int columns)
        {
            Columns = columns;

            fillList(out ColumnLineWidth, Columns + 1, 2);
            fillList(out ColumnSpacing, Columns - 1);
            fillList(out ColumnWidth, Columns, 30);
            fillList(out LightingNWidth, Columns);
            fillList(out LightingLWidth, Columns);

            fillDictionary(out imageMap, dict =>
            {
                // Note image keys use zero-based column numbers, while the colour keys below use
                // one-based numbers.
                for (int i = 0; i < Columns; i++)
                {
                    dict[$"NoteImage{i}"] = dict[$"NoteImage{i}H"] = null;
                    dict[$"NoteImage{i}L"] = dict[string.Format(ContentManager.S.G.est(-505747176), i)] = dict[string.Format(ContentManager.S.G.est(-505747008), i)] = dict[string.Format(ContentManager.S.G.est(-505746964), i)] = null;
                }
                dict["LightingN"] = null;
                dict["LightingL"] = null;
                dict["Hit0"] = null;
                dict["Hit50"] = null;
                dict["Hit100"] = null;
                dict["Hit100k"] = null;
                dict["Hit300"] = null;
                dict["Hit300g"] = null;
                dict["Hit300k"] = null;
                dict["StageLeft"] = null;
                dict["StageRight"] = null;
                dict["StageBottom"] = null;
                dict["StageHint"] = null;
                dict["StageLight"] = null;
            });


            fillDictionary(out colours, dict =>
            {
                // Runs from 1 to Columns inclusive, so a 4-column skin seeds Column1 to Column4
                // and their Dark variants.
                for (int i = 1; i <= Columns; i++)
                {
                    dict[$"Column{i}"] = Color.Black;
                    dict[$"Column{i}Dark"] = Color.White;
                }
                dict["HPBar"] = Color.White;
                dict["KeyWhite"] = Color.White;
                dict["KeyBlack"] = Color.White;

                dict["JudgementLine"] = Color.Red;
                dict["Hold"] = new Color(255, 199, 51);
                dict["HoldActive"] = Color.Black;
            });

            fillDictionary(out flip, dict =>
            {
                // Starting at -1 adds one set of entries with no column number, which
                // GetFlipVertical uses as the fallback for every column.
                for (int i = -1; i < Columns; i++)
                {
                    string key = i < 0 ? string.Empty : i.ToString();

                    dict["NoteFlipWhenUpsideDown" + key] = null;
                    dict[ContentManager.S.G.est(-505752908) + key] = dict[ContentManager.S.G.est(-505752908) + key + ContentManager.S.G.est(-505745073)] = dict[ContentManager.S.G.est(-505752908) + key + ContentManager.S.G.est(-505741671)] = dict[ContentManager.S.G.est(-505752908) + key + ContentManager.S.G.est(-505826595)] = null;
                }
            });

            fillDictionary(out noteBodyStyle, dict =>
            {
                for (int i = -1; i < Columns; i++)
                {
                    string key = i < 0 ? string.Empty : i.ToString();

                    dict["NoteBodyStyle" + key] = null;
                }
            });
        }

        /// <summary>
        /// Only the column count is taken from fromSkin; every other setting starts at its default.
        /// Use Clone to copy the values as well.
        /// </summary>
        public SkinMania(SkinMania fromSkin) : this(fromSkin.Columns)
        {
        }

        internal bool SplitStages
        {
            // The setter writes only splitStages, so once SplitStagesFromSkin has a value, setting
            // this property has no visible effect.
            get => !SplitStagesFromSkin.HasValue ? splitStages : SplitStagesFromSkin.Value;

            set
            {
                splitStages = value;
            }
        }

        private static void fillList<T>(out List<T> list, int count, T value = default(T))
        {
            // The capacity is clamped because a skin with 0 columns asks for Columns - 1 = -1
            // entries, and a negative capacity would throw; the loop then adds nothing.
            list = new List<T>(Math.Max(count, 0));

            for (int i = 0; i < count; i++) 
                list.Add(value);
        }

        private static void fillDictionary<T>(out Dictionary<string, T> dict, Action<Dictionary<string, T>> fillDict)
        {
            // The out parameter is assigned inside the call expression, so the callback fills the
            // same instance the caller receives.
            fillDict(dict = new Dictionary<string, T>());
        }

        protected override void Read()
        {
            // Binding comes first so that every following read takes its value from this section.
            BindSection(ContentManager.S.G.est(-505749629));

            ReadList(ContentManager.S.G.est(-505753290), ColumnLineWidth,
                w => w > 0 && w < 2 ? 2 : w); //allow 0 to hide the line, but don't allow below 2 otherwise.

            ReadValue<float>(ContentManager.S.G.est(-505753336), ref BarlineHeight);

            ReadValue(ContentManager.S.G.est(-505871695), ref SpecialStyle);
            // Widths are clamped to the range 5 to 100. They must be read before the spacing loop
            // below, which depends on them.
            ReadList(ContentManager.S.G.est(-505753316), ColumnWidth, w => OsuMathHelper.Clamp(w, 5, 100));
            ReadList<float>(ContentManager.S.G.est(-505753102), ColumnSpacing);

            // Spacing i may overlap column i + 1 by at most that column's full width. For example,
            // with ColumnWidth[1] = 30, a spacing of -40 becomes -30, and positive values are left
            // alone.
            for (int i = 0; i < Columns - 1; i++)
                ColumnSpacing[i] = OsuMathHelper.Clamp(ColumnSpacing[i], -ColumnWidth[i + 1], float.MaxValue);

            ReadList(ContentManager.S.G.est(-505753146), LightingNWidth);
            ReadList(ContentManager.S.G.est(-505753125), LightingLWidth);
            // Only keys seeded in the constructor are read here, so a skin cannot add keys that
            // the lookup methods would not expect.
            ReadValues(imageMap);
            ReadValues(colours);
            ReadValues(flip);
            ReadValues(noteBodyStyle);
            ReadValue(ContentManager.S.G.est(-505753172), ref WidthForNoteHeightScale);

            ReadValue(ContentManager.S.G.est(-505753202), ref StageSeparation);
            // Any value below 5, including a negative one, is raised to 5.
            StageSeparation = Math.Max(StageSeparation, 5);

            ReadValue(ContentManager.S.G.est(-505753504), ref SeparateScore);
            ReadValue(ContentManager.S.G.est(-505753484), ref SplitStagesFromSkin);
            ReadValue(ContentManager.S.G.est(-505753526), ref KeysUnderNotes);

            ReadValue(ContentManager.S.G.est(-505753505), ref ColumnStart);
            ReadValue(ContentManager.S.G.est(-505753555), ref ColumnRight);
            ReadValue(ContentManager.S.G.est(-505862327), ref JudgementLine);

            ReadValue(ContentManager.S.G.est(-505753597), ref HitPosition);
            // For example, 500 becomes 480 and 100 becomes 240.
            HitPosition = Math.Max(240, Math.Min(HitPosition, 480));

            ReadValue(ContentManager.S.G.est(-505753583), ref LightPosition);
            ReadValue(ContentManager.S.G.est(-505753371), ref ComboPosition);
            ReadValue(ContentManager.S.G.est(-505753351), ref ScorePosition);
            ReadValue(ContentManager.S.G.est(-505753395), ref UpsideDown);
            ReadValue(ContentManager.S.G.est(-505753438), ref LightFramePerSecond);

            // A zero or negative rate falls back to 24 frames per second.
            if (LightFramePerSecond <= 0)
                LightFramePerSecond = 24;

            ReadValue(ContentManager.S.G.est(-505753416), ref ComboBurstStyle);
        }

        protected override void Write()
        {
            BindSection(ContentManager.S.G.est(-505749629));
            // The column count is written first, ahead of the remaining settings of the same
            // section.
            WriteValue(ContentManager.S.G.est(-505749918), Columns, 0, true);

            WriteValue(ContentManager.S.G.est(-505753316), ContentManager.S.G.est(-505753316));
            WriteValue(ContentManager.S.G.est(-505753290), ContentManager.S.G.est(-505753290));
            WriteValue(ContentManager.S.G.est(-505753102), ContentManager.S.G.est(-505753102));
            WriteValue(ContentManager.S.G.est(-505753146), ContentManager.S.G.est(-505753146));
            WriteValue(ContentManager.S.G.est(-505753125), ContentManager.S.G.est(-505753125));

            WriteValue(ContentManager.S.G.est(-505871695), ContentManager.S.G.est(-505871695));
            WriteValue(ContentManager.S.G.est(-505753505), ContentManager.S.G.est(-505753505));
            WriteValue(ContentManager.S.G.est(-505753555), ContentManager.S.G.est(-505753555));
            WriteValue(ContentManager.S.G.est(-505862327), ContentManager.S.G.est(-505862327));
            WriteValue(ContentManager.S.G.est(-505753336), ContentManager.S.G.est(-505753336));

            WriteValue(ContentManager.S.G.est(-505753597), ContentManager.S.G.est(-505753597));
            WriteValue(ContentManager.S.G.est(-505753583), ContentManager.S.G.est(-505753583));
            WriteValue(ContentManager.S.G.est(-505753371), ContentManager.S.G.est(-505753371));
            WriteValue(ContentManager.S.G.est(-505753351), ContentManager.S.G.est(-505753351));

            WriteValue(ContentManager.S.G.est(-505753395), ContentManager.S.G.est(-505753395));
            WriteValue(ContentManager.S.G.est(-505753438), ContentManager.S.G.est(-505753438));

            WriteValue(ContentManager.S.G.est(-505753504), ContentManager.S.G.est(-505753504));
            WriteValue(ContentManager.S.G.est(-505753526), ContentManager.S.G.est(-505753526));
            WriteValue(ContentManager.S.G.est(-505753484), ContentManager.S.G.est(-505753454));

            WriteValue(ContentManager.S.G.est(-505753202), ContentManager.S.G.est(-505753202));
            WriteValue(ContentManager.S.G.est(-505753172), ContentManager.S.G.est(-505753172));
            WriteValue(ContentManager.S.G.est(-505753416), ContentManager.S.G.est(-505753416));

            // The type argument picks which of the four dictionaries is written.
            WriteValues<string>(ContentManager.S.G.est(-505752728));
            WriteValues<Color>(ContentManager.S.G.est(-505752709));
            WriteValues<bool?>(ContentManager.S.G.est(-505752763));
            WriteValues<ManiaNoteBodyStyle?>(ContentManager.S.G.est(-505752752));
        }

        internal Color GetColour(string colourName)
        {
            // A fixed prefix is added to colourName. A name that was never seeded throws a
            // KeyNotFoundException, because the dictionary indexer is used rather than
            // TryGetValue.
            return colours[ContentManager.S.G.est(-505858407) + colourName];
        }

        /// <summary>
        /// Loads the mapped texture name first if one is set. If there is no mapping, or the mapped
        /// load returns null, it loads defaultName instead.
        /// </summary>
        internal pTexture Load(string imageMapName, string defaultName, SkinSource skinSource)
        {
            pTexture returnTexture = null;

            if (imageMap.TryGetValue(imageMapName, out string mapped) && mapped != null)
                returnTexture = TextureManager.Load(mapped, skinSource, null);

            return returnTexture ?? TextureManager.Load(defaultName, skinSource, null);
        }

        /// <summary>
        /// Works the same way as Load, but returns the frame array from TextureManager.LoadAll.
        /// </summary>
        internal pTexture[] LoadAll(string imageMapName, string defaultName, SkinSource skinSource)
        {
            pTexture[] returnTexture = null;

            if (imageMap.TryGetValue(imageMapName, out string mapped) && mapped != null)
                returnTexture = TextureManager.LoadAll(mapped, skinSource, true);

            return returnTexture ?? TextureManager.LoadAll(defaultName, skinSource, true);
        }

        /// <summary>
        /// Returns false whenever UpsideDown is off, whatever the stored settings. Otherwise, for
        /// example flipName "Note", number 2 and postfix "H" check "NoteWhenUpsideDown2H", then
        /// "NoteWhenUpsideDownH", then defaultBool.
        /// </summary>
        internal bool GetFlipVertical(string flipName, int flipNumber, string flipPostfix, bool defaultBool)
        {
            if (!UpsideDown)
                return false;

            string partialFlipName = flipName + "WhenUpsideDown" + flipPostfix;
            flipName = $"{flipName}WhenUpsideDown{flipNumber}{flipPostfix}";

            // Uses the indexer, so a column number or postfix that was never seeded throws rather
            // than falling back.
            bool? returnBool = flip[flipName];

            return returnBool ?? (flip[partialFlipName] ?? defaultBool);
        }

        internal bool GetNoteFlipVertical(int flipNumber, string flipPostfix, bool defaultBool)
        {
            // Skins below version 2.5 never flip notes.
            if (SkinManager.Current.Version < 2.5)
                return false;

            return GetFlipVertical(ContentManager.S.G.est(-505752605), flipNumber, flipPostfix, defaultBool);
        }

        /// <summary>
        /// Below version 2.5 this is always Stretch. Otherwise the column's own style is used, then
        /// the style seeded without a number, then RepeatBottom.
        /// </summary>
        internal ManiaNoteBodyStyle GetNoteBodyStyle(int styleNumber)
        {
            if (SkinManager.Current.Version < 2.5)
                return ManiaNoteBodyStyle.Stretch;

            ManiaNoteBodyStyle? values = noteBodyStyle[$"NoteBodyStyle{styleNumber}"];

            return values ?? (noteBodyStyle[ContentManager.S.G.est(-505752639)] ?? ManiaNoteBodyStyle.RepeatBottom);
        }

        internal float GetLightingNScale(int column)
        {
            return getLightingScale(column, LightingNWidth);
        }

        internal float GetLightingLScale(int column)
        {
            return getLightingScale(column, LightingLWidth);
        }

        private float getLightingScale(int column, List<float> lightingWidth)
        {
            if (SkinManager.Current.Version < 2.5)
                return 1f;

            // The scale is relative to the default column width of 30. For example, a lighting
            // width of 0 with a column width of 45 gives 45 / 30 = 1.5, and a lighting width of 60
            // gives 2.
            return (lightingWidth[column] > 0 ? lightingWidth[column] : ColumnWidth[column]) / 30f;
        }

        internal SkinMania Clone()
        {
            // MemberwiseClone shares reference-type fields, so each list and dictionary is rebuilt
            // below to keep edits on the copy from changing this skin.
            SkinMania returnSkin = (SkinMania)MemberwiseClone();

            returnSkin.imageMap = new Dictionary<string, string>(imageMap);
            returnSkin.colours = new Dictionary<string, Color>(colours);
            returnSkin.flip = new Dictionary<string, bool?>(flip);
            returnSkin.noteBodyStyle = new Dictionary<string, ManiaNoteBodyStyle?>(noteBodyStyle);
            returnSkin.ColumnLineWidth = new List<float>(ColumnLineWidth);
            returnSkin.ColumnWidth = new List<float>(ColumnWidth);
            returnSkin.ColumnSpacing = new List<float>(ColumnSpacing);
            returnSkin.LightingNWidth = new List<float>(LightingNWidth);
            returnSkin.LightingLWidth = new List<float>(LightingLWidth);

            return returnSkin;
        }
    }
}
