/*
 * Expands a loop of transformations, timed relative to the loop start, into a flat list of
 * absolute-time copies, one set per repetition, each marked as loop static. The trigger subclass
 * runs the same expansion as a single pass from time zero and keeps the result for later reads.
 */
using System.Collections.Generic;
using osu_common.Helpers;
using osu.GameplayElements.Events;

namespace osu.Graphics.Sprites
{
    public class TransformationLoop
    {
        internal int StartTime;
        internal int LoopCount = 1;
        internal pList<Transformation> Transformations = new pList<Transformation>();

        internal TransformationLoop(int startTime, int loopCount)
        {
            LoopCount = loopCount;
            StartTime = startTime;
        }

        internal TransformationLoop Clone()
        {
            TransformationLoop pc = new TransformationLoop(StartTime, LoopCount);
            foreach (Transformation t in Transformations)
                pc.Transformations.Add(t.Clone());
            return pc;
        }

        /// <summary>
        /// Copies are spaced by one iteration's span, from the earliest Time1 to the latest Time2:
        /// with transforms at 0–100 and 50–300, LoopCount 3 and StartTime 1000, the repetitions
        /// start at 1000, 1300 and 1600. It returns null, not an empty list, when there are no
        /// transformations.
        /// </summary>
        internal virtual List<Transformation> MakeStaticContent()
        {
            if (Transformations.Count == 0)
                return null;

            List<Transformation> templist = new List<Transformation>();

            int start = -1;
            int end = -1;

            for (int i = 0; i < Transformations.Count; i++)
            {

                // Despite the names, end collects the smallest Time1 and start the largest Time2,
                // with -1 meaning not yet set.
                if (Transformations[i].Time1 < end || end == -1)
                    end = Transformations[i].Time1;

                if (Transformations[i].Time2 > start || start == -1)
                    start = Transformations[i].Time2;
            }

            int offs = start - end;

            int timecur = StartTime;

            for (int j = 0; j < LoopCount; j++)
            {
                for (int i = 0; i < Transformations.Count; i++)
                {
                    // Cloning keeps the relative template unchanged, so the loop can be expanded
                    // or cloned again.
                    Transformation t = Transformations[i].Clone();
                    t.Time1 += timecur;
                    t.Time2 += timecur;
                    t.IsLoopStatic = true;
                    templist.Add(t);
                }
                timecur += offs;
            }

            return templist;
        }
    }

    public class TriggerLoop : TransformationLoop
    {
        internal readonly EventLoopTrigger Trigger;
        internal int TriggerEndTime;
        internal int TriggerStartTime;

        private List<Transformation> lastStatic;

        public TriggerLoop(EventLoopTrigger trigger, int startTime, int endTime)
            : base(0, 1)
        {
            Trigger = trigger;
            TriggerEndTime = endTime;
            TriggerStartTime = startTime;
        }

        internal override List<Transformation> MakeStaticContent()
        {
            // The result is cached for GetLastTransformations, which returns null until this has
            // run or when the loop is empty.
            return lastStatic = base.MakeStaticContent();
        }

        public List<Transformation> GetLastTransformations()
        {
            return lastStatic;
        }
    }
}
