/*
 * Picks the editor's automated-check rulesets by the play mode of the current beatmap. Each
 * property builds and returns a new ruleset object on every read. Compose, timing and meta have
 * their own rulesets for some modes and fall back to the standard set otherwise. Design and mapset
 * always use the standard set.
 */
namespace osu.GameModes.Edit.AiMod.Rulesets
{
    static class AiFactory
    {

        internal static AiModRuleset AICompose
        {
            get
            {
                // Taiko, catch and mania each get their own compose rules. Any other mode,
                // standard included, reaches the default branch.
                switch (GameplayElements.Beatmaps.BeatmapManager.Current.PlayMode)
                {
                    case osu_common.PlayModes.Taiko:
                        return new Taiko.AiComposeTaiko();
                    case osu_common.PlayModes.CatchTheBeat:
                        return new Fruits.AiComposeFruits();
                    case osu_common.PlayModes.OsuMania:
                        return new Mania.AiComposeMania();
                    default:
                        return new Osu.AiCompose();
                }
            }
        }

        internal static AiModRuleset AITiming
        {
            get
            {
                // There is no catch case here, so catch beatmaps fall through to the standard
                // timing ruleset.
                switch (GameplayElements.Beatmaps.BeatmapManager.Current.PlayMode)
                {
                    case osu_common.PlayModes.Taiko:
                        return new Taiko.AiTimingTaiko();
                    case osu_common.PlayModes.OsuMania:
                        return new Mania.AiTimingMania();
                    default:
                        return new Osu.AiTiming();
                }
            }
        }

        internal static AiModRuleset AIMeta
        {
            get
            {
                // All three non-standard modes have their own meta ruleset.
                switch (GameplayElements.Beatmaps.BeatmapManager.Current.PlayMode)
                {
                    case osu_common.PlayModes.Taiko:
                        return new Taiko.AiMetaTaiko();
                    case osu_common.PlayModes.OsuMania:
                        return new Mania.AiMetaMania();
                    case osu_common.PlayModes.CatchTheBeat:
                        return new Fruits.AiMetaFruits();
                    default:
                        return new Osu.AiMeta();
                }
            }
        }

        internal static AiModRuleset AIDesign
        {
            get
            {
                var mode = GameplayElements.Beatmaps.BeatmapManager.Current.PlayMode;
                
                // Design checks come from the standard ruleset whatever mode was read above.
                return new Osu.AiDesign();
            }
        }


        internal static AiModRuleset AIMapset
        {
            get
            {
                // Mapset checks never look at the current beatmap's mode.
                return new Osu.AiMapset();
            }
        }
    }
}
