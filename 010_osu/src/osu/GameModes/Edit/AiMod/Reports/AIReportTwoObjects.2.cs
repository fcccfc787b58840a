/*
 * A report tied to two notes. It adds both notes as related objects and, while both are visible,
 * draws an outlined line from the first note's end to the second note's start.
 */
using osu.GameplayElements.HitObjects;
using osu.Graphics.Primitives;
using Microsoft.Xna.Framework.Graphics;

namespace osu.GameModes.Edit.AIMod.Reports
{
    internal class AIReportTwoObjects : AIReport
    {
        readonly HitObject h1;
        readonly HitObject h2;

        /// <summary>
        /// The report time is the midpoint between h1 ending and h2 starting. For example, h1
        /// ending at 1000 and h2 starting at 1400 gives (1000-1400)/2+1400 = 1200.
        /// </summary>
        internal AIReportTwoObjects(HitObject h1, HitObject h2, BeenCorrectedDelegate corrected,
                                    Severity severity, string information, int weblink)
            : base((h1.EndTime - h2.StartTime) / 2 + h2.StartTime, severity, information, weblink, corrected)
        {
            this.h1 = h1;
            this.h2 = h2;

            RelatedHitObjects.Add(h1);
            RelatedHitObjects.Add(h2);
        }

        internal override void Draw()
        {
            if (h1.IsVisible && h2.IsVisible)
            {
                Line l = new Line(GameBase.GamefieldToDisplay(h1.EndPosition), GameBase.GamefieldToDisplay(h2.Position));
                bool correctedTrue = (corrected != null && corrected());
                // The outline blinks between black and white every half second until the callback
                // reports the problem corrected, and then it stays black.
                GameBase.LineManager.DrawLine(l, 8f, (GameBase.Time % 1000 > 500 || correctedTrue) ? Color.Black : Color.White);
                GameBase.LineManager.DrawLine(l, 5f, (correctedTrue) ? Color.YellowGreen : Color.Red);
            }

            base.Draw();
        }
    }
}
