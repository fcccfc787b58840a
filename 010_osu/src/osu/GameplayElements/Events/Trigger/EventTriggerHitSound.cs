/*
 * Builds a storyboard trigger from a hit-sound description and fires it when a matching hit sound
 * is played. The constructor peels optional parts off the front of the description in a fixed
 * order: main sample set, additions sample set, sound type, then a trailing number for the custom
 * sample set. ToString rebuilds the description from the parsed fields. The constructor throws
 * unless that rebuild equals the group name plus the original text. Bind subscribes to the
 * hit-sound event and tests each hit against every field that was set.
 */
using System;
using osu.GameplayElements.HitObjects;
using osu.Graphics.Sprites;
using osu.Audio;

using osu.Helpers;

namespace osu.GameplayElements.Events.Trigger
{
    /// <summary>
    /// Triggers a sprite transformation when the user hits a hitobject with specific properties attached.
    /// </summary>
    internal sealed class EventTriggerHitSound : EventTrigger
    {
        internal SampleSet SampleSet;
        internal SampleSet SampleSetAdditions;
        internal bool MainSampleSetDefined;
        internal bool AdditionsSampleSetDefined;
        internal HitObjectSoundType SoundType;
        internal CustomSampleSet CustomSampleSet;
        internal bool CheckCustomSampleSet;

        internal EventTriggerHitSound(string description)
        {
            // All in either field means that field is not filtered on.
            SampleSet = SampleSet.All;
            SampleSetAdditions = SampleSet.All;
            string remaining = description;
            SampleSet sampleSet;
            if (EnumHelper.TryParseStartsWith(remaining, out sampleSet) && sampleSet != SampleSet.None)
            {
                SampleSet = sampleSet;
                MainSampleSetDefined = true;
                // The parsed name's length is cut from the front, so the next parse sees only the
                // remaining text.
                remaining = remaining.Substring(SampleSet.ToString().Length, remaining.Length - SampleSet.ToString().Length);
                if (EnumHelper.TryParseStartsWith(remaining, out sampleSet) && sampleSet != SampleSet.None)
                {
                    SampleSetAdditions = sampleSet;
                    AdditionsSampleSetDefined = true;
                    remaining = remaining.Substring(SampleSetAdditions.ToString().Length, remaining.Length - SampleSetAdditions.ToString().Length);
                }
            }
            HitObjectSoundType soundType;
            // None and Normal are not accepted here, so text starting with either stays unparsed
            // and makes the round-trip check below fail.
            if (EnumHelper.TryParseStartsWith(remaining, out soundType) && soundType != HitObjectSoundType.None && soundType != HitObjectSoundType.Normal)
            {
                SoundType = soundType;
                remaining = remaining.Substring(SoundType.ToString().Length, remaining.Length - SoundType.ToString().Length);
            }
            int customSampleSet;
            // Anything left over must be a whole integer; any other text is ignored here and
            // caught by the round-trip check.
            if (int.TryParse(remaining, out customSampleSet))
            {
                CustomSampleSet = (CustomSampleSet) customSampleSet;
                CheckCustomSampleSet = true;
            }
            // A single sample set followed by a sound type is read as the additions set, and the
            // main set goes back to All.
            if (SoundType != HitObjectSoundType.None && MainSampleSetDefined && !AdditionsSampleSetDefined)
            {
                SampleSetAdditions = SampleSet;
                SampleSet = SampleSet.All;
                MainSampleSetDefined = false;
                AdditionsSampleSetDefined = true;
            }
            // The rebuild prints each field only when it was defined, so leftover or reordered
            // text makes the two strings differ.
            if (!ToString().Equals(BaseTriggerGroup.ToString() + description))
            {
                throw new Exception("Unusual destructing pattern in Event HitSound: " + ToString());
            }
        }

        internal override TriggerGroup BaseTriggerGroup => TriggerGroup.HitSound;

        internal override void Bind(Event evt, TriggerLoop loop, pSprite sprite)
        {
            EventManager.OnHitSound += delegate (HitSoundInfo hitSoundInfo)
            {
                if (SampleSet != SampleSet.All)
                {
                    if (hitSoundInfo.SampleSet != SampleSet)
                    {
                        return;
                    }
                }
                if (SampleSetAdditions != SampleSet.All)
                {
                    // The additions filter also passes when the hit has no additions set (None)
                    // and its main set equals the wanted additions set.
                    if (hitSoundInfo.SampleSetAdditions != SampleSetAdditions && (hitSoundInfo.SampleSetAdditions != SampleSet.None || hitSoundInfo.SampleSet != SampleSetAdditions))
                    {
                        return;
                    }
                }
                if (SoundType != HitObjectSoundType.None && !hitSoundInfo.SoundType.IsType(SoundType))
                {
                    return;
                }
                if (CheckCustomSampleSet && hitSoundInfo.CustomSampleSet != CustomSampleSet)
                {
                    return;
                }
                Trigger(evt, loop, sprite, false);
            };
        }

        public override string ToString()
        {
            string text = BaseTriggerGroup.ToString();
            if (MainSampleSetDefined)
            {
                text += SampleSet.ToString();
            }
            if (AdditionsSampleSetDefined)
            {
                text += SampleSetAdditions.ToString();
            }
            if (SoundType != HitObjectSoundType.None)
            {
                text += SoundType.ToString();
            }
            if (CheckCustomSampleSet)
            {
                text += ((int)CustomSampleSet).ToString();
            }
            return text;
        }
    }
}
