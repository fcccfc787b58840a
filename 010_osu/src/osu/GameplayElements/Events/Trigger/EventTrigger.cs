/*
 * What starts a storyboard trigger loop: each trigger binds itself to the game event it waits for and,
 * when that comes within the loop's time window, plays the loop on the sprite from the current time.
 */
using System.Collections.Generic;
using osu.Audio;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.Events.Trigger
{
    internal abstract class EventTrigger
    {
        internal abstract TriggerGroup BaseTriggerGroup { get; }

        internal abstract void Bind(Event evt, TriggerLoop loop, pSprite sprite);

        /// <summary>
        /// Plays the loop on the sprite from now, in place of its last run unless keepLast is set.
        /// </summary>
        protected void Trigger(Event evt, TriggerLoop loop, pSprite sprite, bool keepLast)
        {
            if (loop.TriggerEndTime != 0 && (AudioEngine.Time < loop.TriggerStartTime || AudioEngine.Time > loop.TriggerEndTime))
                return;
            List<Transformation> last = loop.GetLastTransformations();
            if (!keepLast && last != null)
                sprite.Transformations.RemoveAll(last.Contains);
            loop.StartTime = AudioEngine.Time;
            sprite.MakeLoopStatic(loop);
        }
    }
}
