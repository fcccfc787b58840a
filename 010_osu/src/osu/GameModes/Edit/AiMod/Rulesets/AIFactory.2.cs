/*
 * Picks ruleset implementations for the AiMod window according to the current beatmap's play mode.
 * Each property builds a new instance on every read, so two reads give two separate rulesets, and
 * the window reads each property once when it fills its ruleset list. Taiko gets its own compose,
 * timing and meta rulesets, mania only its own meta ruleset, and osu! and catch share the standard
 * ones.
 */
using osu.GameModes.Edit.AiMod.Rulesets.Osu;
using osu.GameModes.Edit.AiMod.Rulesets.Taiko;
using osu.GameplayElements.Beatmaps;

namespace osu.GameModes.Edit.AiMod.Rulesets
{
    /// <summary>
    /// This class is used to create the different AIMod versions for each play mode. You can use the ruleset to get the correct AIMod.
    /// </summary>
    internal static class AIFactory
    {
        /// <summary>
        /// Catch and mania fall through to the standard compose checks, as does any unlisted mode
        /// through default.
        /// </summary>
        internal static AiModRuleset AICompose
        {
            get
            {
                switch (BeatmapManager.Current.PlayMode)
                {
                    case osu_common.PlayModes.Taiko:
                        return new AIComposeTaiko();
                    case osu_common.PlayModes.CatchTheBeat:
                        return new AICompose();
                    case osu_common.PlayModes.OsuMania:
                        return new AICompose();

                    case osu_common.PlayModes.Osu:
                    default:
                        return new AICompose();
                }
            }
        }

        internal static AiModRuleset AITiming
        {
            get
            {
                switch (BeatmapManager.Current.PlayMode)
                {
                    case osu_common.PlayModes.Taiko:
                        return new AITimingTaiko();
                    case osu_common.PlayModes.OsuMania:
                        return new AITiming();

                    case osu_common.PlayModes.Osu:
                    case osu_common.PlayModes.CatchTheBeat:
                    default:
                        return new AITiming();
                }
            }
        }

        /// <summary>
        /// Mania's meta ruleset comes from the Mania namespace; the window only takes a difficulty
        /// from the Meta ruleset when it is an AIMeta.
        /// </summary>
        internal static AiModRuleset AIMeta
        {
            get
            {
                switch (BeatmapManager.Current.PlayMode)
                {
                    case osu_common.PlayModes.Taiko:
                        return new AIMetaTaiko();
                    case osu_common.PlayModes.OsuMania:
                        return new Mania.AiMetaMania();

                    case osu_common.PlayModes.Osu:
                    case osu_common.PlayModes.CatchTheBeat:
                    default:
                        return new AIMeta();
                }
            }
        }

        /// <summary>
        /// Every mode, listed or not, gets the same AIStyle bound to the current editor.
        /// </summary>
        internal static AiModRuleset AIDesign
        {
            get
            {
                switch (BeatmapManager.Current.PlayMode)
                {
                    case osu_common.PlayModes.Osu:
                    case osu_common.PlayModes.Taiko:
                    case osu_common.PlayModes.CatchTheBeat:
                    case osu_common.PlayModes.OsuMania:
                    default:
                        return new AIStyle(Editor.Instance);
                }
            }
        }

        /// <summary>
        /// This and the next two properties ignore the play mode entirely.
        /// </summary>
        internal static AiModRuleset AIMapset
        {
            get
            {
                return new AIMapset();
            }
        }

        internal static AiModRuleset AIModtpDifficulty
        {
            get
            {
                // Like AIStyle and AISpacing, it is constructed with the current editor instance.
                return new AIDifficulty(Editor.Instance);
            }
        }

        internal static AiModRuleset AIModJumpDetector
        {
            get
            {
                return new AISpacing(Editor.Instance);
            }
        }
    }
}
