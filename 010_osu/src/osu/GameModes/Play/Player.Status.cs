/*
 * The player as the newer callers see it: the play mode that runs, its ruleset, whether the play is running
 * or paused, whether the cursor is on a slider or spinner, whether HP drains now (from the first object's
 * approach to the last object's end, outside breaks) and the passing state a combo's end judgement gives.
 */
using osu.Audio;
using osu.GameModes.Play.Rulesets;
using osu.GameModes.Play.Rulesets.Catch;
using osu.GameModes.Play.Rulesets.Mania;
using osu.GameModes.Play.Rulesets.Osu;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.Input;
using osu_common;

namespace osu.GameModes.Play
{
    internal enum PlayerStatus
    {
        Busy,
        Playing,
        Paused
    }

    internal partial class Player
    {
        internal static PlayModes Mode = PlayModes.Osu;

        internal Ruleset Ruleset;

        /// <summary>
        /// The mode the user chose, which a beatmap of a mode of its own overrides until the play ends.
        /// </summary>
        private PlayModes chosenMode = Mode;

        internal static bool IsSliding { get => Sliding; set => Sliding = value; }

        internal static bool IsSpinning => Spinning;

        internal PlayerStatus Status => Paused ? PlayerStatus.Paused : (denied || Failed || Passed ? PlayerStatus.Busy : PlayerStatus.Playing);

        internal bool DrainTime => InputManager.ReplayStreamingStart < AudioEngine.TimeLastFrame &&
                                   AudioEngine.Time >= hitObjectManager.hitObjects[0].StartTime - HitObjectManager.PreEmpt &&
                                   AudioEngine.Time <= hitObjectManager.hitObjects[hitObjectManager.hitObjects.Count - 1].EndTime && queuedBreak < 0;

        private Ruleset CreateRuleset()
        {
            chosenMode = Mode;
            Mode = BeatmapManager.Current.AppropriateMode;
            return Mode == PlayModes.CatchTheBeat ? new RulesetFruits(this) : Mode == PlayModes.Taiko ? new RulesetTaiko(this) : Mode == PlayModes.OsuMania ? new RulesetMania(this) : new RulesetOsu(this);
        }

        internal void UpdatePassing(IncreaseScoreType value)
        {
            switch (value)
            {
                case IncreaseScoreType.Hit50m:
                case IncreaseScoreType.Hit100m:
                case IncreaseScoreType.Hit300m:
                    UpdatePassing(@"b");
                    break;
                case IncreaseScoreType.Hit50k:
                case IncreaseScoreType.Hit100k:
                case IncreaseScoreType.Hit300k:
                    UpdatePassing(@"k");
                    break;
                case IncreaseScoreType.Hit50g:
                case IncreaseScoreType.Hit100g:
                case IncreaseScoreType.Hit300g:
                    UpdatePassing(@"g");
                    break;
            }
        }
    }
}
