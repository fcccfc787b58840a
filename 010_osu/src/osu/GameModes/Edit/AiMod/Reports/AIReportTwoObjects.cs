/*
 * Builds an editor report spanning two hit objects. While both objects are visible, each draw
 * renders a two-layer line from the first object's end position to the second object's start
 * position, in display coordinates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Primitives;
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Edit.AiMod.Reports
{
    public class AIReportTwoObjects: AIReport
    {
        private readonly HitObject h1;
        private readonly HitObject h2;

        /// <summary>
        /// The report time is the midpoint between h1 ending and h2 starting: an end of 1000 and a
        /// start of 1400 give (1000-1400)/2+1400 = 1200.
        /// </summary>
        internal AIReportTwoObjects(HitObject h1, HitObject h2, BeenCorrectedDelegate corrected, Severity severity, string information, int weblink)
            : base((h1.EndTime - h2.StartTime) / 2 + h2.StartTime,severity,information,weblink,corrected)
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
                bool correctedBool = corrected != null && corrected();
                // The 8-wide outer line is black when Time modulo 1000 exceeds 500 and white
                // otherwise, so it flashes; once the report is corrected it stays black.
                GameBase.LineManager.DrawLine(l, 8, GameBase.Time % 1000 > 500 || correctedBool ? Color.Black : Color.White);
                // The narrower line is drawn over the outer one, red until the corrected callback
                // returns true and yellow-green after that.
                GameBase.LineManager.DrawLine(l, 5, correctedBool ? Color.YellowGreen : Color.Red);

            }
            base.Draw();
        }
    }
}
