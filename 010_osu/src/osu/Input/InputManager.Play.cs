/*
 * The replay state the player reads and sets: the score whose replay is shown, the frame reached, a
 * replay streamed from a watched player (and the song time it started at), fast-forward, and whether a
 * replay runs on past a fail. The cursor sprite and its trail flash with the combo burst.
 */
using System.Collections.Generic;
using osu.GameplayElements.Scoring;
using osu.Graphics.Sprites;

namespace osu.Input
{
    internal static partial class InputManager
    {
        internal static Score ReplayScore;
        internal static int ReplayFrame;
        internal static bool ReplayStreaming;
        internal static int ReplayStreamingStart;
        internal static bool ReplayModeFF;
        internal static bool ReplayToEnd;

        internal static pSprite cursor = new pSprite(null);
        internal static readonly List<pSprite> cursorTrail = new List<pSprite>();
    }
}
