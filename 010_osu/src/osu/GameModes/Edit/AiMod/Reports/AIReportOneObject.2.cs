/*
 * A report tied to one note. Its time is the note's start, and drawing it selects the note
 * whenever the note is visible.
 */
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Edit.AIMod.Reports
{
    internal class AIReportOneObject : AIReport
    {
        readonly HitObject h1;

        internal AIReportOneObject(HitObject h1, BeenCorrectedDelegate corrected, Severity severity,
                                   string information, int weblink)
            : base(h1.StartTime, severity, information, weblink, corrected)
        {
            this.h1 = h1;

            RelatedHitObjects.Add(h1);
        }

        internal override void Draw()
        {
            if (h1.IsVisible)
                h1.Select();

            base.Draw();
        }
    }
}
