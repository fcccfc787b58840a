/*
 * The replay state the player reads and sets: the score whose replay is shown, the frame reached, a
 * replay streamed from a watched player (and the song time it started at), fast-forward, and whether a
 * replay runs on past a fail. The cursor sprite and its trail flash with the combo burst.
 * In ReplayMode the cursor and buttons follow the replay's frames at the audio time. Every frame passed
 * since the last update is taken in, as the window's clicks are: a button held in any of them counts as
 * held for this update, and a press among them puts the cursor where and the song's time when it was
 * made, so that a press shorter than a game frame still clicks there and is judged as it was in the play
 * the frames come from. Between frames the cursor moves in a straight line.
 * MouseButtonInstantRelease (a mode that hits on each press) lets a held button count only on the update
 * it goes down.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.GameplayElements.Scoring;
using osu.Graphics.Sprites;
using osu_common.Bancho.Objects;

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
        internal static bool MouseButtonInstantRelease;

        internal static pSprite cursor = new pSprite(null);
        internal static readonly List<pSprite> cursorTrail = new List<pSprite>();

        internal static bool leftCond => leftButton == ButtonState.Pressed;
        internal static bool rightCond => rightButton == ButtonState.Pressed;

        /// <summary>
        /// Moves the cursor and buttons on to the replay's frames up to the audio time; left and right come
        /// back with the replay's buttons added, as the mouse events see them.
        /// </summary>
        private static void UpdateReplay(ref bool left, ref bool right)
        {
            leftButtonLastBool = leftButton == ButtonState.Pressed;
            rightButtonLastBool = rightButton == ButtonState.Pressed;

            List<bReplayFrame> frames = ReplayScore?.replay;
            if (frames == null || frames.Count == 0)
                return;

            int time = AudioEngine.Time;
            if (ReplayFrame >= frames.Count)
                ReplayFrame = frames.Count - 1;

            bReplayFrame current = frames[ReplayFrame];
            bReplayFrame press = null;
            bool replayLeft = (current.buttonState & pButtonState.Left1) > 0;
            bool replayRight = (current.buttonState & pButtonState.Left2) > 0;
            while (ReplayFrame + 1 < frames.Count && frames[ReplayFrame + 1].time <= time)
            {
                bReplayFrame next = frames[++ReplayFrame];
                if ((next.buttonState & ~current.buttonState & (pButtonState.Left1 | pButtonState.Left2)) > 0)
                    press = next;
                replayLeft |= (next.buttonState & pButtonState.Left1) > 0;
                replayRight |= (next.buttonState & pButtonState.Left2) > 0;
                current = next;
            }

            if (press != null)
                AudioEngine.Time = press.time;

            Vector2 position = new Vector2((press ?? current).mouseX, (press ?? current).mouseY);
            if (press == null && ReplayFrame + 1 < frames.Count && current.time <= time)
            {
                bReplayFrame next = frames[ReplayFrame + 1];
                position += (new Vector2(next.mouseX, next.mouseY) - position) * ((time - current.time) / (float)(next.time - current.time));
            }

            // The play field's point in window pixels, as GameBase.DisplayToGamefield takes it back.
            CursorPosition = GameBase.GamefieldToDisplay(position);
            leftButton = replayLeft ? ButtonState.Pressed : ButtonState.Released;
            rightButton = replayRight ? ButtonState.Pressed : ButtonState.Released;
            left |= replayLeft;
            right |= replayRight;
        }
    }
}
