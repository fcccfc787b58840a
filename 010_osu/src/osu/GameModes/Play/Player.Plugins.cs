/*
 * The gameplay plug-ins of one play: created from the loaded plug-ins when the play has loaded, then
 * told of each judged hit and, once, of the pass (with its grade) or the fail (with its audio time).
 */
using System.Collections.Generic;
using osu.Audio;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.Scoring;
using osu.PluginSupport;
using RetroGecko.PluginSdk.Gameplay;

namespace osu.GameModes.Play
{
    internal partial class Player
    {
        private List<GameplayPlugin> gameplayPlugins = new List<GameplayPlugin>();
        private bool resultReported;

        private void LoadGameplayPlugins()
        {
            if (PluginLoader.Instance == null) return;

            gameplayPlugins = PluginLoader.Instance.InitializeGameplayPlugins();
            foreach (GameplayPlugin plugin in gameplayPlugins)
                plugin.OnPlayerLoaded();
        }

        private void ReportHit(IncreaseScoreType value)
        {
            HitType hitType;
            switch (value)
            {
                case IncreaseScoreType.Miss: hitType = HitType.Miss; break;
                case IncreaseScoreType.SliderTick:
                case IncreaseScoreType.SliderRepeat: hitType = HitType.Tick; break;
                case IncreaseScoreType.SpinnerSpin:
                case IncreaseScoreType.SpinnerSpinPoints:
                case IncreaseScoreType.SpinnerBonus: hitType = HitType.Spin; break;
                case IncreaseScoreType.Hit50:
                case IncreaseScoreType.Hit50k:
                case IncreaseScoreType.Hit50g: hitType = HitType.Hit50; break;
                case IncreaseScoreType.Hit50m: hitType = HitType.Hit50m; break;
                case IncreaseScoreType.Hit100:
                case IncreaseScoreType.Hit100g: hitType = HitType.Hit100; break;
                case IncreaseScoreType.Hit100k: hitType = HitType.Hit100k; break;
                case IncreaseScoreType.Hit100m: hitType = HitType.Hit100m; break;
                case IncreaseScoreType.Hit300: hitType = HitType.Hit300; break;
                case IncreaseScoreType.Hit300m: hitType = HitType.Hit300m; break;
                case IncreaseScoreType.Hit300k: hitType = HitType.Hit300k; break;
                case IncreaseScoreType.Hit300g: hitType = HitType.Hit300g; break;
                default: return;
            }

            HitObject h = HitObjectManager.lastHitObject;
            GameplayObjectType objectType = GameplayObjectType.Circle;
            if (h != null && (h.Type & HitObjectType.Slider) > 0)
                objectType = GameplayObjectType.Slider;
            else if (h != null && (h.Type & HitObjectType.Spinner) > 0)
                objectType = GameplayObjectType.Spinner;

            foreach (GameplayPlugin plugin in gameplayPlugins)
                plugin.OnHit(hitType, objectType);
        }

        private void ReportPass()
        {
            if (resultReported) return;
            resultReported = true;

            ScoreRank rank;
            switch (currentScore.ranking)
            {
                case Rankings.X:
                case Rankings.XH: rank = ScoreRank.SS; break;
                case Rankings.S:
                case Rankings.SH: rank = ScoreRank.S; break;
                case Rankings.A: rank = ScoreRank.A; break;
                case Rankings.B: rank = ScoreRank.B; break;
                case Rankings.C: rank = ScoreRank.C; break;
                default: rank = ScoreRank.D; break;
            }

            foreach (GameplayPlugin plugin in gameplayPlugins)
                plugin.OnPass(rank);
        }

        private void ReportFail()
        {
            if (resultReported) return;
            resultReported = true;

            foreach (GameplayPlugin plugin in gameplayPlugins)
                plugin.OnFail(AudioEngine.Time);
        }
    }
}
