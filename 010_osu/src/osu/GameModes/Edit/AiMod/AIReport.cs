/*
 * One finding of an AiMod check: when in the song it lies (-1 for the whole map), how grave it is,
 * its text, the objects it is about and the callback that tells whether it has since been fixed.
 * A report of the whole map draws nothing on the play field; those of objects mark them.
 */
using System.Collections.Generic;
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Edit.AiMod
{
    public class AIReport
    {
        internal int Time;
        internal readonly Severity Severity;
        internal readonly string Information;
        internal readonly int WebLink;
        internal readonly List<HitObject> RelatedHitObjects = new List<HitObject>();
        protected readonly BeenCorrectedDelegate corrected;

        internal AIReport(int time, Severity severity, string information, int weblink, BeenCorrectedDelegate corrected)
        {
            Time = time;
            Severity = severity;
            Information = information;
            WebLink = weblink;
            this.corrected = corrected;
        }

        internal AIReport(int time, Severity severity, string information, int weblink = 0)
            : this(time, severity, information, weblink, null)
        {
        }

        internal AIReport(Severity severity, string information)
            : this(-1, severity, information, 0, null)
        {
        }

        internal virtual void Draw()
        {
        }
    }
}
