/*
 * A storyboard trigger with no options that fires the bound event on its sprite each time a hit
 * object is hit with a score above zero.
 */
using System;
using osu.Graphics.Sprites;
using osu.GameplayElements.HitObjects;

namespace osu.GameplayElements.Events.Trigger
{
    // Called whenever a HitObject is hit.
    internal sealed class EventTriggerHitObjectHit : EventTrigger
    {
        public EventTriggerHitObjectHit(string description)
        {
            // Any non-empty description is rejected, because this trigger takes no parameters.
            if (description.Length > 0) throw new ArgumentException("Not supported: " + description);
        }

        internal override TriggerGroup BaseTriggerGroup
        {
            get { return TriggerGroup.HitObjectHit; }
        }

        internal override void Bind(Event evt, TriggerLoop loop, pSprite sprite)
        {
            // Every Bind call adds another handler.
            EventManager.OnHitObjectHit += h =>
            {
                if (h.scoreValue > 0) Trigger(evt, loop, sprite, false);
            };
        }
    }
}
