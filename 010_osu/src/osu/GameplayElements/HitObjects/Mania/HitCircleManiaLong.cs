/*
 * A mania hold: its head is pressed on time (HitStart) and the key held to its end. Released on time (or
 * held past it) the hold is judged by the larger of the press and release errors; let go early, it
 * gives at most a 50; a head never pressed is a miss. A missed head breaks the combo at once (without
 * a count). Its body and tail fall with the head; while held the head stays at the judgement line.
 */
using System;
using osu.Audio;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.HitObjects.Mania
{
    internal sealed class HitCircleManiaLong : HitCircleMania
    {
        internal pSprite s_body;
        internal pSprite s_rear;
        internal bool StartWasHit;
        internal bool IsFrozen;
        internal bool IsUnfrozen;
        internal int UnfreezeTime;
        internal int TimesPressed;
        internal int TimesReleased;
        internal HitObjectSoundType SoundTypeStart;
        internal HitObjectSoundType SoundTypeEnd;
        internal SampleSet SampleSetAtEnd;
        internal SampleSet SampleSetAdditionsAtEnd;

        private IncreaseScoreType head = IncreaseScoreType.Miss;

        internal HitCircleManiaLong(HitObjectManager hom, int column, int startTime, int endTime, HitObjectSoundType soundType)
            : base(hom, column, startTime, soundType)
        {
            EndTime = endTime;
            ManiaType = ManiaNoteType.Long;
            if (s_note == null)
                return;
            string suffix = ((int)Column % 2 + 1).ToString();
            Sprites.Insert(0, s_body = CreateSprite("NoteImage" + (int)Column + "L", "mania-note" + suffix + "L", 1));
            s_body.Alpha = 0.6f;
            Sprites.Insert(0, s_rear = CreateSprite("NoteImage" + (int)Column + "T", "mania-note" + suffix + "T", 4));
        }

        /// <summary>
        /// Still waiting for the key: never pressed yet.
        /// </summary>
        internal bool IsMissing => TimesPressed == 0;

        internal IncreaseScoreType HitStart()
        {
            if (StartWasHit)
                return IncreaseScoreType.Ignore;
            StartWasHit = true;
            head = Judge(TimePress - StartTime, Pressed);
            if (head > 0)
            {
                if (s_note != null)
                    hitObjectManager.FreezeNote(this);
                return IncreaseScoreType.Ignore;
            }
            return IncreaseScoreType.MissHpOnly;
        }

        /// <summary>
        /// A frame the key is held: nothing to judge until the end.
        /// </summary>
        internal IncreaseScoreType Holding()
        {
            return IncreaseScoreType.Ignore;
        }

        internal override IncreaseScoreType Hit()
        {
            if (IsHit)
                return IncreaseScoreType.Ignore;
            IsHit = true;
            if (IsFrozen)
                hitObjectManager.UnfreezeNote(this);
            if (!StartWasHit || head <= 0)
                return scoreValue = IncreaseScoreType.Miss;
            int release = Pressed ? EndTime : TimeRelease;
            if (release < EndTime - hitObjectManager.HitWindow50)
                return scoreValue = IncreaseScoreType.Hit50;
            return scoreValue = Judge(Math.Max(Math.Abs(TimePress - StartTime), Math.Abs(release - EndTime)), true);
        }
    }
}
