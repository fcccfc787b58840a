/*
 * Holds the painter's built-in color tables and the record type for showcase pictures. Nine
 * palettes are stored as pairs of static arrays, one of XNA colors and one of display names,
 * matched by index, so a swatch's label is the name at the same position. A six-byte signature
 * constant sits beside them. The nested ShowcaseEntry class carries a picture's metadata, its flat
 * pixel buffer and optional per-layer data, and IsLayered tells the two shapes apart.
 */
using Microsoft.Xna.Framework;
using osu.Graphics;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using DateTime = System.DateTime;

namespace osu.GameModes.Play.Rulesets.GaldaRexPainter
{
    internal partial class GaldaRexPainter : DrawableGameComponent
    {
        /// <summary>
        /// General-purpose palette of grays, Transparent and basic hues. Entries written as
        /// Colors.X bind to the nested Colors class below, because a nested type name hides
        /// same-named types brought in by using directives.
        /// </summary>
        private static readonly Color[] DefaultPalette28 = { Color.Black, Color.White, Colors.ExtraDarkGray, Colors.DarkGray, Colors.LightGray, Colors.ExtraLightGray, Colors.Transparent, Color.Red, Color.DarkRed, Colors.LightRed, Color.Brown, Color.Orange, Color.Gold, Color.Olive, Color.Lime, Color.Green, Color.LightGreen, Color.Cyan, Color.Teal, Color.LightBlue, Color.LimeGreen, Color.Blue, Color.DarkBlue, Color.Purple, Color.Magenta, Colors.Pink, Color.Yellow, Color.Beige };
        /// <summary>
        /// Labels for DefaultPalette28, matched by position: index 6 is "Transparent" just as
        /// DefaultPalette28[6] is Color.Transparent. Inserting, removing or reordering an entry in
        /// either array needs the same edit in the other, or every later label shifts onto the
        /// wrong swatch.
        /// </summary>
        private static readonly string[] DefaultNames28 = { "Black", "White", "Extra Dark Gray", "Dark Gray", "Light Gray", "Extra Light Gray", "Transparent", "Red", "Dark Red", "Light Red", "Brown", "Orange", "Gold", "Olive", "Lime", "Green", "Light Green", "Cyan", "Teal", "Light Blue", "Lime Green", "Blue", "Dark Blue", "Purple", "Magenta", "Pink", "Yellow", "Beige" };
        /// <summary>
        /// Red family, running roughly from dark (Maroon) to pale (Misty Rose). Several of these
        /// colors also appear in other families, such as Tomato and Coral among the oranges.
        /// </summary>
        private static readonly Color[] Reds28 = { Color.Maroon, Colors.Burgundy, Color.DarkRed, Colors.Carmine, Color.Brown, Color.Firebrick, Colors.VenetianRed, Color.MediumVioletRed, Color.Crimson, Colors.BrickRed, Colors.Ruby, Color.IndianRed, Color.Red, Colors.Scarlet, Colors.Rose, Color.DeepPink, Color.OrangeRed, Color.PaleVioletRed, Colors.RedOrangeCrayola, Color.RosyBrown, Color.Tomato, Color.LightCoral, Color.HotPink, Color.Salmon, Color.Coral, Color.DarkSalmon, Color.LightSalmon, Color.MistyRose };
        /// <summary>
        /// At index 18, Colors.RedOrangeCrayola is paired with "Red-Orange (Crayola)", so a label
        /// can carry punctuation that its member name lacks.
        /// </summary>
        private static readonly string[] RedsNames28 = { "Maroon", "Burgundy", "Dark Red", "Carmine", "Brown", "Firebrick", "Venetian Red", "Medium Violet Red", "Crimson", "Brick Red", "Ruby", "Indian Red", "Red", "Scarlet", "Rose", "Deep Pink", "Orange Red", "Pale Violet Red", "Red-Orange (Crayola)", "Rosy Brown", "Tomato", "Light Coral", "Hot Pink", "Salmon", "Coral", "Dark Salmon", "Light Salmon", "Misty Rose" };
        /// <summary>
        /// Blue family from deep navies to Alice Blue and Azure; Teal and Cyan here also appear in
        /// the default and teal palettes.
        /// </summary>
        private static readonly Color[] Blues28 = { Colors.NavyBlueDeep, Color.Navy, Color.DarkBlue, Color.MidnightBlue, Colors.PrussianBlue, Color.Indigo, Color.MediumBlue, Colors.Cobalt, Color.Blue, Colors.Sapphire, Colors.Cerulean, Color.Teal, Color.SlateBlue, Color.RoyalBlue, Color.SteelBlue, Color.MediumSlateBlue, Color.DodgerBlue, Color.CornflowerBlue, Color.DeepSkyBlue, Color.LightSteelBlue, Color.SkyBlue, Colors.BabyBlue, Color.LightSkyBlue, Color.Turquoise, Color.PowderBlue, Color.Cyan, Color.AliceBlue, Color.Azure };
        /// <summary>
        /// Colors.NavyBlueDeep at index 0 is shown as "Navy Blue (Deep)", beside the framework's
        /// plain Navy at index 1.
        /// </summary>
        private static readonly string[] BluesNames28 = { "Navy Blue (Deep)", "Navy", "Dark Blue", "Midnight Blue", "Prussian Blue", "Indigo", "Medium Blue", "Cobalt", "Blue", "Sapphire", "Cerulean", "Teal", "Slate Blue", "Royal Blue", "Steel Blue", "Medium Slate Blue", "Dodger Blue", "Cornflower Blue", "Deep Sky Blue", "Light Steel Blue", "Sky Blue", "Baby Blue", "Light Sky Blue", "Turquoise", "Powder Blue", "Cyan", "Alice Blue", "Azure" };
        /// <summary>
        /// Green family from Dark Green to Mint Cream, mixing framework colors with extras from
        /// Colors such as Jade and Emerald.
        /// </summary>
        private static readonly Color[] Greens28 = { Color.DarkGreen, Color.Green, Colors.TealGreen, Color.ForestGreen, Color.SeaGreen, Color.Olive, Color.OliveDrab, Colors.ShamrockGreen, Colors.Jade, Color.MediumSeaGreen, Color.LightSeaGreen, Colors.KellyGreen, Color.LimeGreen, Colors.Emerald, Color.DarkSeaGreen, Color.MediumAquamarine, Color.YellowGreen, Color.Lime, Color.MediumSpringGreen, Color.LightGreen, Color.SpringGreen, Color.LawnGreen, Color.Chartreuse, Color.PaleGreen, Color.GreenYellow, Color.Aquamarine, Color.Honeydew, Color.MintCream };
        private static readonly string[] GreensNames28 = { "Dark Green", "Green", "Teal Green", "Forest Green", "Sea Green", "Olive", "Olive Drab", "Shamrock Green", "Jade", "Medium Sea Green", "Light Sea Green", "Kelly Green", "Lime Green", "Emerald", "Dark Sea Green", "Medium Aquamarine", "Yellow Green", "Lime", "Medium Spring Green", "Light Green", "Spring Green", "Lawn Green", "Chartreuse", "Pale Green", "Green Yellow", "Aquamarine", "Honeydew", "Mint Cream" };
        /// <summary>
        /// Yellow family ordered by tone, with the plain Yellow at index 19 among the light tints
        /// rather than first.
        /// </summary>
        private static readonly Color[] Yellows28 = { Color.DarkGoldenrod, Colors.Gamboge, Color.Goldenrod, Color.DarkKhaki, Colors.Saffron, Colors.Amber, Color.Gold, Colors.GoldenYellow, Color.Wheat, Color.PeachPuff, Color.Khaki, Color.NavajoWhite, Color.PaleGoldenrod, Colors.SchoolBusYellow, Color.Moccasin, Colors.Maize, Color.BlanchedAlmond, Color.PapayaWhip, Color.Beige, Color.Yellow, Color.OldLace, Color.LightGoldenrodYellow, Color.Cornsilk, Color.LemonChiffon, Colors.PastelYellow, Color.FloralWhite, Color.LightYellow, Color.Ivory };
        private static readonly string[] YellowsNames28 = { "Dark Goldenrod", "Gamboge", "Goldenrod", "Dark Khaki", "Saffron", "Amber", "Gold", "Golden Yellow", "Wheat", "Peach Puff", "Khaki", "Navajo White", "Pale Goldenrod", "School Bus Yellow", "Moccasin", "Maize", "Blanched Almond", "Papaya Whip", "Beige", "Yellow", "Old Lace", "Light Goldenrod Yellow", "Cornsilk", "Lemon Chiffon", "Pastel Yellow", "Floral White", "Light Yellow", "Ivory" };
        /// <summary>
        /// Orange family. It shares many entries with the yellows and browns, such as Goldenrod,
        /// Navajo White and Cornsilk, so one color can be chosen from more than one family.
        /// </summary>
        private static readonly Color[] Oranges28 = { Color.Chocolate, Color.DarkGoldenrod, Color.OrangeRed, Color.Peru, Colors.BurntSienna, Color.Tomato, Colors.Pumpkin, Colors.Tangerine, Color.Coral, Colors.Carrot, Color.DarkOrange, Color.Goldenrod, Color.SandyBrown, Color.Tan, Color.Orange, Color.BurlyWood, Colors.Amber, Colors.Peach, Colors.Apricot, Color.PeachPuff, Color.NavajoWhite, Color.Moccasin, Color.Bisque, Color.AntiqueWhite, Color.BlanchedAlmond, Color.PapayaWhip, Color.Linen, Color.Cornsilk };
        private static readonly string[] OrangesNames28 = { "Chocolate", "Dark Goldenrod", "Orange Red", "Peru", "Burnt Sienna", "Tomato", "Pumpkin", "Tangerine", "Coral", "Carrot", "Dark Orange", "Goldenrod", "Sandy Brown", "Tan", "Orange", "Burly Wood", "Amber", "Peach", "Apricot", "Peach Puff", "Navajo White", "Moccasin", "Bisque", "Antique White", "Blanched Almond", "Papaya Whip", "Linen", "Cornsilk" };
        /// <summary>
        /// Purple family. Indexes 17 and 18 hold Fuchsia and Magenta, which XNA defines with the
        /// same RGB value, so those two swatches render identically.
        /// </summary>
        private static readonly Color[] Purples28 = { Colors.TyrianPurple, Color.Indigo, Colors.Eggplant, Color.Purple, Colors.RebeccaPurple, Color.DarkMagenta, Colors.Grape, Color.DarkViolet, Color.BlueViolet, Color.DarkOrchid, Color.SlateBlue, Color.MediumVioletRed, Color.MediumSlateBlue, Colors.Amethyst, Color.MediumOrchid, Color.MediumPurple, Colors.Phlox, Color.Fuchsia, Color.Magenta, Color.Orchid, Colors.Heliotrope, Color.Violet, Colors.Wisteria, Color.Plum, Colors.Mauve, Color.Thistle, Color.Lavender, Color.LavenderBlush };
        private static readonly string[] PurplesNames28 = { "Tyrian Purple", "Indigo", "Eggplant", "Purple", "Rebecca Purple", "Dark Magenta", "Grape", "Dark Violet", "Blue Violet", "Dark Orchid", "Slate Blue", "Medium Violet Red", "Medium Slate Blue", "Amethyst", "Medium Orchid", "Medium Purple", "Phlox", "Fuchsia", "Magenta", "Orchid", "Heliotrope", "Violet", "Wisteria", "Plum", "Mauve", "Thistle", "Lavender", "Lavender Blush" };
        /// <summary>
        /// Brown family, which also takes olive and khaki tones. Entries such as Tan and Burly Wood
        /// repeat from Oranges28 at different indexes, so an index only identifies a color within
        /// one palette.
        /// </summary>
        private static readonly Color[] Browns28 = { Colors.Taupe, Color.Maroon, Colors.Sepia, Colors.Umber, Color.SaddleBrown, Color.Brown, Color.DarkOliveGreen, Color.Sienna, Color.Olive, Color.OliveDrab, Color.Chocolate, Color.DarkGoldenrod, Color.Peru, Color.RosyBrown, Color.Goldenrod, Colors.Sand, Color.DarkKhaki, Color.SandyBrown, Color.Tan, Color.BurlyWood, Color.Wheat, Color.Khaki, Color.NavajoWhite, Color.Bisque, Color.AntiqueWhite, Color.BlanchedAlmond, Color.Linen, Color.Cornsilk };
        private static readonly string[] BrownsNames28 = { "Taupe", "Maroon", "Sepia", "Umber", "Saddle Brown", "Brown", "Dark Olive Green", "Sienna", "Olive", "Olive Drab", "Chocolate", "Dark Goldenrod", "Peru", "Rosy Brown", "Goldenrod", "Sand", "Dark Khaki", "Sandy Brown", "Tan", "Burly Wood", "Wheat", "Khaki", "Navajo White", "Bisque", "Antique White", "Blanched Almond", "Linen", "Cornsilk" };
        /// <summary>
        /// Teal family bridging greens and blues, from Dark Slate Gray to Mint Cream.
        /// </summary>
        private static readonly Color[] Teals28 = { Color.DarkSlateGray, Colors.PineGreen, Colors.TealBlue, Color.Teal, Color.SeaGreen, Color.DarkCyan, Color.CadetBlue, Colors.JungleGreen, Color.MediumSeaGreen, Color.LightSeaGreen, Colors.Verdigris, Colors.TiffanyBlue, Colors.CaribbeanGreen, Colors.RobinEggBlue, Color.DarkTurquoise, Color.MediumAquamarine, Color.MediumTurquoise, Colors.Opal, Color.Turquoise, Colors.Celadon, Color.MediumSpringGreen, Color.SpringGreen, Color.PaleTurquoise, Color.Aquamarine, Colors.Celeste, Color.LightCyan, Color.Azure, Color.MintCream };
        private static readonly string[] TealsNames28 = { "Dark Slate Gray", "Pine Green", "Teal Blue", "Teal", "Sea Green", "Dark Cyan", "Cadet Blue", "Jungle Green", "Medium Sea Green", "Light Sea Green", "Verdigris", "Tiffany Blue", "Caribbean Green", "Robin Egg Blue", "Dark Turquoise", "Medium Aquamarine", "Medium Turquoise", "Opal", "Turquoise", "Celadon", "Medium Spring Green", "Spring Green", "Pale Turquoise", "Aquamarine", "Celeste", "Light Cyan", "Azure", "Mint Cream" };
        /// <summary>
        /// Six ASCII bytes forming a fixed signature, held as bytes so they can be matched directly
        /// against raw data. Being static readonly fixes only the array reference, not its
        /// contents, so users should only read it.
        /// </summary>
        private static readonly byte[] V3Magic = new byte[] { (byte)'M', (byte)'L', (byte)'B', (byte)'P', (byte)'I', (byte)'3' };

        /// <summary>
        /// One picture plus its metadata: a flat Pixels buffer with dimensions W and H, and
        /// optionally one format code and one uint buffer per layer.
        /// </summary>
        private class ShowcaseEntry
        {
            public string Title;
            public string Creator;
            /// <summary>
            /// Uses the System.DateTime alias declared at the top of the file.
            /// </summary>
            public DateTime Date;
            /// <summary>
            /// Width and height in pixels, declared together on one line.
            /// </summary>
            public int W, H;
            public string Client;
            /// <summary>
            /// Packed 32-bit pixel values stored in a single one-dimensional array rather than a 2D
            /// grid.
            /// </summary>
            public uint[] Pixels;
            public int[] LayerFormats;
            /// <summary>
            /// Jagged array, so each layer's buffer can have its own length; it is read alongside
            /// LayerFormats.
            /// </summary>
            public uint[][] LayerData;
            /// <summary>
            /// Texture used to show this entry, kept separate from the raw pixel data.
            /// </summary>
            public pTexture PreviewTex;
            /// <summary>
            /// True only when both layer arrays are set. If LayerFormats is set but LayerData is
            /// null, this gives false and the entry counts as a single flat image.
            /// </summary>
            public bool IsLayered => LayerFormats != null && LayerData != null;
        }

        internal partial class Colors
        {
        }
    }
}
