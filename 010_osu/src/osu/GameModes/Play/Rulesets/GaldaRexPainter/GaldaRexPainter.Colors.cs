/*
 * Holds named XNA colors for the painter component as static fields grouped by hue, and two small
 * private structs: PixelChange, which records one pixel edit on a layer as its color before and
 * after, and ToolBtn, which pairs a button with its icon sprite. Each color is built from 0–255
 * channel values, and the three-argument Color constructor yields a fully opaque color.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;

namespace osu.GameModes.Play.Rulesets.GaldaRexPainter
{
    internal partial class GaldaRexPainter : DrawableGameComponent
    {
        internal partial class Colors
        {
            // Grays
            public static Color ExtraDarkGray = new Color(50, 50, 50);
            /// <summary>
            /// The grays share equal red, green and blue values and rise in steps of 50, from
            /// ExtraDarkGray at 50 to ExtraLightGray at 200, so all four stay neutral and evenly
            /// spaced between black and white.
            /// </summary>
            public static Color DarkGray = new Color(100, 100, 100);
            public static Color LightGray = new Color(150, 150, 150);
            public static Color ExtraLightGray = new Color(200, 200, 200);
            // Special colors
            public static Color Transparent = new Color(0, 0, 0, 0);

            // Reds
            public static Color LightRed = new Color(255, 128, 128);
            /// <summary>
            /// Like every color here except Transparent, these are built with the three-argument
            /// constructor, so alpha is 255 and drawing them covers whatever lies beneath.
            /// </summary>
            public static Color Pink = new Color(255, 102, 204);
            public static Color Burgundy = new Color(128, 0, 32);
            public static Color Carmine = new Color(150, 0, 24);
            public static Color VenetianRed = new Color(200, 8, 21);
            public static Color BrickRed = new Color(203, 65, 84);
            public static Color Ruby = new Color(224, 17, 95);
            public static Color Scarlet = new Color(255, 36, 0);
            public static Color Rose = new Color(255, 0, 127);
            public static Color RedOrangeCrayola = new Color(255, 83, 73);

            // Blues
            public static Color NavyBlueDeep = new Color(0, 31, 63);
            public static Color PrussianBlue = new Color(0, 49, 83);
            public static Color Cobalt = new Color(0, 71, 171);
            public static Color Sapphire = new Color(15, 82, 186);
            public static Color Cerulean = new Color(42, 82, 190);
            public static Color BabyBlue = new Color(137, 207, 240);

            // Greens
            public static Color KellyGreen = new Color(76, 187, 23);
            public static Color ShamrockGreen = new Color(0, 158, 96);
            public static Color TealGreen = new Color(0, 130, 127);
            public static Color Jade = new Color(0, 168, 107);
            public static Color Emerald = new Color(80, 200, 120);

            // Yellows
            public static Color Gamboge = new Color(228, 155, 15);
            public static Color Amber = new Color(255, 191, 0);
            public static Color GoldenYellow = new Color(255, 223, 0);
            public static Color SchoolBusYellow = new Color(255, 236, 0);
            public static Color Maize = new Color(255, 243, 79);
            public static Color Saffron = new Color(244, 196, 48);
            public static Color PastelYellow = new Color(255, 255, 153);

            // Oranges
            public static Color Pumpkin = new Color(255, 117, 24);
            public static Color Tangerine = new Color(242, 133, 0);
            public static Color Carrot = new Color(237, 145, 33);
            public static Color BurntSienna = new Color(233, 116, 81);
            public static Color Peach = new Color(255, 203, 164);
            public static Color Apricot = new Color(251, 206, 177);

            // Purples
            public static Color TyrianPurple = new Color(102, 2, 60);
            public static Color Grape = new Color(111, 45, 168);
            public static Color RebeccaPurple = new Color(102, 51, 153);
            public static Color Amethyst = new Color(153, 102, 204);
            public static Color Phlox = new Color(223, 0, 255);
            public static Color Heliotrope = new Color(223, 115, 255);
            public static Color Wisteria = new Color(201, 160, 220);
            public static Color Mauve = new Color(224, 176, 255);

            // Browns
            public static Color Eggplant = new Color(97, 64, 81);
            public static Color Sepia = new Color(112, 66, 20);
            public static Color Taupe = new Color(72, 60, 50);
            public static Color Umber = new Color(99, 81, 71);
            public static Color Sand = new Color(194, 178, 128);

            // Teals
            public static Color TealBlue = new Color(54, 117, 136);
            /// <summary>
            /// PineGreen and JungleGreen belong to this teal group even though their names say
            /// green, so their group follows the comment above rather than the name.
            /// </summary>
            public static Color PineGreen = new Color(1, 121, 111);
            public static Color JungleGreen = new Color(41, 171, 135);
            public static Color Verdigris = new Color(67, 179, 174);
            public static Color TiffanyBlue = new Color(10, 186, 181);
            public static Color RobinEggBlue = new Color(0, 204, 204);
            public static Color CaribbeanGreen = new Color(0, 204, 153);
            public static Color Celeste = new Color(178, 255, 255);
            public static Color Celadon = new Color(172, 225, 175);
            public static Color Opal = new Color(168, 195, 188);
        }

        /// <summary>
        /// One recorded pixel edit; as a struct it is copied by value, so a stored PixelChange is
        /// not affected by later edits to another copy.
        /// </summary>
        private struct PixelChange
        {
            /// <summary>
            /// Layer picks which layer was edited, and Index locates the pixel within that layer.
            /// </summary>
            public int Layer;
            public int Index;
            /// <summary>
            /// OldColor and NewColor hold the pixel's color before and after the edit, so a single
            /// record carries enough to restore either state.
            /// </summary>
            public Color OldColor;
            public Color NewColor;
        }

        /// <summary>
        /// Keeps a tool's button and the sprite drawn as its icon together, so both can be handled
        /// as one entry.
        /// </summary>
        private struct ToolBtn
        {
            /// <summary>
            /// The clickable button for the tool.
            /// </summary>
            public pButton Btn;
            /// <summary>
            /// The icon sprite that belongs with Btn.
            /// </summary>
            public pSprite Icon;
        }
    }
}
