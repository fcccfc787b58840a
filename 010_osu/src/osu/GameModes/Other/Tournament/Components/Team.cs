/*
 * One team's display beside the centre of the tournament screen: its name, the wins it needs of the
 * best-of count as filled and empty marks, and its score in the running beatmap. The left team's
 * display runs from the centre leftwards, the right team's rightwards.
 */
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;

namespace osu.GameModes.Other.Tournament.Components
{
    internal sealed class Team
    {
        private readonly pText name, wins, score;

        private bool visible = true, scoreVisible = true;

        /// <summary>
        /// Beatmaps the match lasts at most; the team that wins more than half of them wins the match.
        /// </summary>
        internal int BestOf
        {
            get { return bestOf; }
            set
            {
                bestOf = value;
                showWins();
            }
        }

        private int bestOf = 11;

        internal int Wins { get; private set; }

        /// <summary>
        /// The score in the running beatmap; null while none is running.
        /// </summary>
        internal int? CurrentScore { get; private set; }

        internal int WinsNeeded => BestOf / 2 + 1;

        internal Team(SpriteManager spriteManager, Vector2 position, FlowDirection direction)
        {
            OriginTypes origin = direction == FlowDirection.LeftToRight ? OriginTypes.TopRight : OriginTypes.TopLeft;

            name = new pText(string.Empty, 16, position, 1.01f, true, Color.White) { Field = FieldTypes.Window, OriginType = origin, TextBold = true };
            wins = new pText(string.Empty, 12, position + new Vector2(0, 18), 1.01f, true, Color.Gold) { Field = FieldTypes.Window, OriginType = origin };
            score = new pText(string.Empty, 14, position + new Vector2(0, 32), 1.01f, true, Color.White) { Field = FieldTypes.Window, OriginType = origin };
            spriteManager.Add(name);
            spriteManager.Add(wins);
            spriteManager.Add(score);

            showWins();
        }

        internal bool Visible
        {
            set
            {
                visible = value;
                updateAlpha();
            }
        }

        internal bool ScoreVisible
        {
            set
            {
                scoreVisible = value;
                updateAlpha();
            }
        }

        internal void SetName(string text)
        {
            name.Text = text;
        }

        internal void SetNameBounds(Vector2 bounds)
        {
            name.TextBounds = bounds;
        }

        /// <summary>
        /// Starts the team's match afresh: no wins, no score.
        /// </summary>
        internal void Reset()
        {
            Wins = 0;
            showWins();
            SetScore(null, false);
        }

        /// <param name="flash">The new score flashes, to draw the eye to a change.</param>
        internal void SetScore(int? value, bool flash)
        {
            CurrentScore = value;
            score.Text = value?.ToString(@"N0") ?? string.Empty;
            if (flash)
                score.FlashColour(Color.Yellow, 300);
        }

        /// <summary>
        /// Counts a won beatmap, up to the wins that decide the match.
        /// </summary>
        internal void IncrementWins()
        {
            if (Wins < WinsNeeded)
                Wins++;
            showWins();
        }

        private void showWins()
        {
            wins.Text = new string('\u25cf', Wins) + new string('\u25cb', WinsNeeded - Wins);
        }

        private void updateAlpha()
        {
            name.Alpha = wins.Alpha = visible ? 1 : 0;
            score.Alpha = visible && scoreVisible ? 1 : 0;
        }
    }
}
