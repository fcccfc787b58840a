/*
 * A spinner: the cursor circles the centre of the field while a button is held. It needs
 * rotationRequirement full turns (more on a harder overall difficulty); each turn after the first earns
 * spin points, each beyond the requirement a bonus. Its judgement at the end goes by the share of turns made.
 */
using System;
using Microsoft.Xna.Framework;
using osu.Audio;
using osu.GameplayElements.Beatmaps;

namespace osu.GameplayElements.HitObjects
{
    public partial class Spinner : HitObject
    {
        internal static readonly Vector2 Centre = new Vector2(256, 192);

        internal int rotationRequirement;
        internal double rotationCount;
        private int scoredRotations;
        private double lastAngle = double.NaN;

        internal Spinner(int startTime, int endTime, HitObjectSoundType soundType)
        {
            Position = Centre;
            StartTime = startTime;
            EndTime = endTime;
            Type = HitObjectType.Spinner | HitObjectType.NewCombo;
            SoundType = soundType;
            double rotationsPerSecond = BeatmapManager.MapDifficultyRange(HitObjectManager.OverallDifficulty, 3, 5, 7.5);
            rotationRequirement = Math.Max(1, (int)(Length / 1000.0 * rotationsPerSecond));
        }

        internal override IncreaseScoreType Hit()
        {
            return IncreaseScoreType.Ignore;
        }

        internal override IncreaseScoreType GetScorePoints(Vector2 cursorPosition)
        {
            Vector2 pos = WindowToGamefield(cursorPosition);
            return Spin(pos, AudioEngine.Time >= StartTime && AudioEngine.Time < EndTime && ButtonHeld);
        }

        /// <summary>
        /// Follows the cursor at pos round the centre; only angle turned while held counts.
        /// </summary>
        internal IncreaseScoreType Spin(Vector2 pos, bool held)
        {
            if (IsHit)
                return IncreaseScoreType.Ignore;
            double angle = Math.Atan2(pos.Y - Centre.Y, pos.X - Centre.X);
            if (held && !double.IsNaN(lastAngle))
            {
                double delta = angle - lastAngle;
                if (delta > Math.PI) delta -= 2 * Math.PI;
                if (delta < -Math.PI) delta += 2 * Math.PI;
                rotationCount += Math.Abs(delta) / (2 * Math.PI);
            }
            lastAngle = held ? angle : double.NaN;

            if ((int)rotationCount <= scoredRotations)
                return IncreaseScoreType.Ignore;
            scoredRotations++;
            if (scoredRotations > rotationRequirement)
            {
                AudioEngine.PlaySample(@"spinnerbonus");
                return IncreaseScoreType.SpinnerBonus;
            }
            return scoredRotations > 1 ? IncreaseScoreType.SpinnerSpinPoints : IncreaseScoreType.SpinnerSpin;
        }

        internal override IncreaseScoreType CheckEnd()
        {
            IsHit = true;
            Disarm();
            IncreaseScoreType result;
            if (rotationCount >= rotationRequirement)
                result = IncreaseScoreType.Hit300;
            else if (rotationCount >= rotationRequirement - 1 && rotationCount > 0)
                result = IncreaseScoreType.Hit100;
            else if (rotationCount >= rotationRequirement / 4.0 && rotationCount > 0)
                result = IncreaseScoreType.Hit50;
            else
                return IncreaseScoreType.Miss;
            PlaySound();
            return result;
        }
    }
}
