/*
 * Holds static layout state for a tournament view. Client count and the two client boxes are
 * computed from TeamSize and ClientScale on every access, while positions, sizes and working-space
 * values are plain static fields.
 */
using osu.Graphics.Primitives;
using Microsoft.Xna.Framework;

namespace osu.GameModes.Other.Tournament
{
    sealed partial class TournamentLayout
    {
        internal static Vector2[] ClientPositions;

        internal static Vector2 ClientSize;

        /// <summary>
        /// There are two teams, so a TeamSize of 4 gives 8 clients.
        /// </summary>
        internal static int ClientCount => TeamSize * 2;

        internal static int TeamSize;

        internal static float ClientSizeRatio => ClientBoxLeft.Height / (ClientSize.Y * 2);

        internal static RectangleF ClientBoxLeft => new RectangleF(0, 170, 960, 720) / ClientScale;

        /// <summary>
        /// The right box starts at the left box's right edge, with the same top and size.
        /// </summary>
        internal static RectangleF ClientBoxRight => new RectangleF(ClientBoxLeft.Right, ClientBoxLeft.Y, ClientBoxLeft.Width, ClientBoxLeft.Height);

        internal static int Height;

        internal static float Width, ClientScale;

        internal static Vector2 WorkingSpace, CompleteWorkingSpace;

        private static string[] layoutFormat =
        {
            "Left",
            "Right",
            "Top",
            "Bottom",
        };
    }
}
