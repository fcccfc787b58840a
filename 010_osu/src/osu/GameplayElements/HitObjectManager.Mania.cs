/*
 * What a mode's manager may change in loading and judging, as the mania manager does: a stage of columns
 * loaded before the objects (which the factory places in them), the difficulty step that sets the
 * judgement windows, the loading steps a mode may turn off (combo colours), a circle that stands as
 * several objects of the mode, and the two steps of its update (the objects near the time, then their
 * judgement). A manager built without sprites (for the difficulty calculators) has no sprite manager.
 */
using osu.GameModes.Play.Rulesets.Mania;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.Scoring;

namespace osu.GameplayElements
{
    public partial class HitObjectManager
    {
        internal StageMania ManiaStage;

        internal HitObjectManager(HitFactory hitFactory, bool withSpriteManager)
            : this(hitFactory)
        {
            if (!withSpriteManager)
                spriteManager = null;
        }

        internal int HitWindow100 { get => hitWindow100; set => hitWindow100 = value; }

        internal int HitWindow50 { get => hitWindow50; set => hitWindow50 = value; }

        protected virtual bool IsManiaMode => false;

        /// <summary>
        /// The object that ends last.
        /// </summary>
        internal virtual HitObject LatestHitObject => hitObjects.Count == 0 ? null : hitObjects[hitObjects.Count - 1];

        protected virtual bool AllowStacking => true;

        protected virtual bool AllowComboColours => true;

        protected virtual bool AllowSliderTicks => true;

        protected virtual void LoadStage()
        {
        }

        public virtual double MapDifficultyRange(double difficulty, double min, double mid, double max)
        {
            return BeatmapManager.MapDifficultyRange(difficulty, min, mid, max);
        }

        internal virtual void updateDifficulty(bool redrawSliders, bool updateActiveTimingPoint, bool setPlayMultipliers = false)
        {
            UpdateVariables(PlayMods);
        }

        protected virtual void AddCircle(HitCircle h)
        {
            Add(h);
        }

        internal virtual void UpdateHitObjectsMinimal()
        {
        }

        /// <summary>
        /// Runs each object near the time through UpdateHitObject.
        /// </summary>
        internal virtual void UpdateHitObjects()
        {
            foreach (HitObject h in hitObjectsMinimal)
                UpdateHitObject(h);
        }

        /// <summary>
        /// What a manager does with one object near the time each frame (the editor's sounds it).
        /// </summary>
        protected virtual void UpdateHitObject(HitObject h)
        {
        }
    }
}
