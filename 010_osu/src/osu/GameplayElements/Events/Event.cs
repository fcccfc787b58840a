/*
 * Abstract base for timed storyboard events, ordered by start time and then by type. Trigger loops
 * are first collected per trigger in EventLoopTriggers. BindAllEvents then rebinds each of them
 * through BindEvent, which subscribes a handler to the matching EventManager event. When that
 * handler fires inside the loop's trigger window, the loop's previous run is removed from the
 * sprite. The loop is then restarted at the current audio time and baked into the sprite with
 * MakeLoopStatic. Passing and Failing are exclusive: firing either one strips the loops of the
 * other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Microsoft.Xna.Framework.Graphics;
using Xna = Microsoft.Xna.Framework;
using osu.Graphics.Sprites;
using osu.GameplayElements.HitObjects;
using osu.Graphics;
using osu.GameplayElements.Beatmaps;
using osu.Graphics.Primitives;
using osu.Graphics.Notifications;
using osu.GameModes.Play;
using osu.Helpers;
using osu_common.Helpers;
using osu.Audio;

namespace osu.GameplayElements.Events
{
    /// <summary>
    /// Sorts by StartTime, with ties broken by the EventTypes order. Passing a null other throws,
    /// because other.StartTime is read without a check.
    /// </summary>
    public abstract class Event : IComparable<Event>
    {
        internal int EndTime;
        internal string Filename;
        internal StoryLayer Layer;
        internal bool Loaded;
        internal pSprite Sprite;
        internal int StartTime;
        public bool StoryboardIgnore;
        internal EventTypes Type;
        internal bool WriteToOsu;
        /// <summary>
        /// Holds each trigger's loops. BindEvent appends to it, and BindAllEvents replaces it
        /// before rebinding.
        /// </summary>
        internal Dictionary<EventLoopTrigger, List<TriggerLoop>> EventLoopTriggers = new Dictionary<EventLoopTrigger, List<TriggerLoop>>();

        internal abstract void SetStartTime(int time);
        internal abstract void SetEndTime(int time);
        internal abstract bool Load();
        internal abstract Event Clone();

        internal virtual int Length
        {
            // Can go negative if EndTime is set before StartTime, since nothing here clamps it.
            get { return EndTime - StartTime; }
        }

        /// <summary>
        /// Requires Sprite to be set, because it is written to below. Each call adds one more
        /// anonymous handler to a static EventManager event, and nothing here ever unsubscribes it.
        /// </summary>
        internal void BindEvent(TriggerLoop loop)
        {
            List<TriggerLoop> loops;
            if (!EventLoopTriggers.TryGetValue(loop.Trigger, out loops))
            {
                loops = new List<TriggerLoop>();
                EventLoopTriggers.Add(loop.Trigger, loops);
            }

            loops.Add(loop);

            //make sure we don't get optimised away!
            Sprite.DontOptimisedRemove = true;

            switch (loop.Trigger)
            { 
                case EventLoopTrigger.HitSoundClap:
                    EventManager.OnHitSound += delegate(HitSoundInfo t)
                    {
                        if ((t.SoundType & HitObjectSoundType.Clap) > 0)
                        {
                            // && binds tighter than ||, so the loop restarts either when
                            // TriggerEndTime is 0 (no window) or when the time is inside the
                            // inclusive window. For example, with a window of 1000–5000, a clap at
                            // 3000 restarts the loop and one at 6000 is ignored.
                            if (loop.TriggerEndTime == 0 || AudioEngine.Time >= loop.TriggerStartTime && AudioEngine.Time <= loop.TriggerEndTime)
                            {
                                // Drops the previous run's transformations first, so the restarted
                                // run does not overlap it.
                                RemoveLoop(loop);
                                loop.StartTime = AudioEngine.Time;
                                Sprite.MakeLoopStatic(loop);
                            }
                        }
                    };
                    break;
                case EventLoopTrigger.HitSoundFinish:
                    EventManager.OnHitSound += delegate(HitSoundInfo t)
                    {
                        if ((t.SoundType & HitObjectSoundType.Finish) > 0)
                        {
                            if (loop.TriggerEndTime == 0 || AudioEngine.Time >= loop.TriggerStartTime && AudioEngine.Time <= loop.TriggerEndTime)
                            {
                                RemoveLoop(loop);
                                loop.StartTime = AudioEngine.Time;
                                Sprite.MakeLoopStatic(loop);
                            }
                        }
                    };
                    break;
                case EventLoopTrigger.HitSoundWhistle:
                    EventManager.OnHitSound += delegate(HitSoundInfo t)
                    {
                        if ((t.SoundType & HitObjectSoundType.Whistle) > 0)
                        {
                            if (loop.TriggerEndTime == 0 || AudioEngine.Time >= loop.TriggerStartTime && AudioEngine.Time <= loop.TriggerEndTime)
                            {
                                RemoveLoop(loop);
                                loop.StartTime = AudioEngine.Time;
                                Sprite.MakeLoopStatic(loop);
                            }
                        }
                    };
                    break;
                case EventLoopTrigger.Passing:
                    // Passing and Failing handlers first remove every loop bound to the opposite
                    // trigger, and only then check their own window.
                    EventManager.OnPassing += delegate()
                    {
                        RemoveAllLoops(EventLoopTrigger.Failing);
                        if (loop.TriggerEndTime == 0 || AudioEngine.Time >= loop.TriggerStartTime && AudioEngine.Time <= loop.TriggerEndTime)
                        {
                            RemoveLoop(loop);
                            loop.StartTime = AudioEngine.Time;
                            Sprite.MakeLoopStatic(loop);
                        }
                    };
                    break;
                case EventLoopTrigger.Failing:
                    EventManager.OnFailing += delegate()
                    {
                        RemoveAllLoops(EventLoopTrigger.Passing);
                        if (loop.TriggerEndTime == 0 || AudioEngine.Time >= loop.TriggerStartTime && AudioEngine.Time <= loop.TriggerEndTime)
                        {
                            RemoveLoop(loop);
                            loop.StartTime = AudioEngine.Time;
                            Sprite.MakeLoopStatic(loop);
                        }
                    };
                    break;
            }
        }

        /// <summary>
        /// Does nothing when no loops are bound to the given trigger.
        /// </summary>
        private void RemoveAllLoops(EventLoopTrigger trigger)
        {
            List<TriggerLoop> loops;
            if (!EventLoopTriggers.TryGetValue(trigger, out loops))
                return;

            foreach (TriggerLoop l in loops)
            {
                RemoveLoop(l);
            }
        }

        private void RemoveLoop(TriggerLoop loop)
        {
            // A null result means the loop has no earlier run to undo.
            List<Transformation> list = loop.GetLastTransformations();
            if (list == null)
                return;

            foreach (Transformation t in list)
            {
                Sprite.Transformations.Remove(t);
            }
        }

        internal void BindAllEvents()
        {
            if (EventLoopTriggers.Count <= 0)
                return;

            // Swaps in a fresh dictionary before iterating, because BindEvent writes back into
            // EventLoopTriggers. Enumerating the old dictionary while adding to it would throw,
            // and each loop ends up re-added exactly once.
            Dictionary<EventLoopTrigger, List<TriggerLoop>> loopTriggers = EventLoopTriggers;
            EventLoopTriggers = new Dictionary<EventLoopTrigger,List<TriggerLoop>>();

            foreach (List<TriggerLoop> lt in loopTriggers.Values)
                lt.ForEach(BindEvent);
        }

        public int CompareTo(Event other)
        {
            int i = StartTime.CompareTo(other.StartTime);
            
            if (i != 0)
                return i;

            return Type.CompareTo(other.Type);
        }
    }
}
