/*
 * The base of the managed star-rating calculators. GetDifficulty loads the beatmap's hit objects for
 * the mods through the mode's own HitObjectManager (again only when the mods change the objects), sets
 * the clock rate of DoubleTime/HalfTime, and asks the mode for its rating; Calculate runs the mode's
 * skills over its difficulty objects and turns them into attributes. The strain peaks of each skill can
 * be handed back for a graph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Skills;
using osu.GameplayElements.HitObjects;
using osu_common;

namespace osu.GameplayElements.Beatmaps.Difficulty
{
    internal abstract class DifficultyCalculator : IDisposable
    {
        protected readonly Beatmap Beatmap;

        internal HitObjectManager HitObjectManager { get; private set; }

        protected List<HitObject> HitObjects => HitObjectManager.hitObjects;

        /// <summary>
        /// How fast the song plays: 1.5 with DoubleTime, 0.75 with HalfTime.
        /// </summary>
        protected double TimeRate { get; private set; } = 1;

        private Mods mods;
        private Dictionary<string, double[]> strains;

        protected DifficultyCalculator(Beatmap beatmap)
        {
            Beatmap = beatmap;
        }

        protected abstract PlayModes PlayMode { get; }

        public abstract Mod[] ModCombinations { get; }

        internal abstract HitObjectManager NewHitObjectManager();

        protected abstract bool ModsRequireReload(Mods mods);

        protected virtual void PreprocessHitObjects()
        {
        }

        protected abstract double ComputeDifficulty(Dictionary<string, string> categoryDifficulty);

        protected abstract DifficultyAttributes CreateDifficultyAttributes(Skill[] skills);

        protected abstract IEnumerable<DifficultyHitObject> CreateDifficultyHitObjects();

        protected abstract Skill[] CreateSkills(Mods mods);

        /// <summary>
        /// The star rating of the beatmap with the mods; categoryDifficulty, when given, gets the values
        /// to show, and strains the strain peaks of every skill by its name.
        /// </summary>
        public double GetDifficulty(Mods mods, Dictionary<string, string> categoryDifficulty, Dictionary<string, double[]> strains)
        {
            // The hit object managers' sizes and windows are static: background jobs rate one map at a time.
            lock (running)
                return getDifficulty(mods, categoryDifficulty, strains);
        }

        private static readonly object running = new object();

        private double getDifficulty(Mods mods, Dictionary<string, string> categoryDifficulty, Dictionary<string, double[]> strains)
        {
            this.mods = mods;
            this.strains = strains;
            TimeRate = (mods & Mods.DoubleTime) > 0 ? 1.5 : (mods & Mods.HalfTime) > 0 ? 0.75 : 1;

            if (HitObjectManager == null || ModsRequireReload(mods))
            {
                HitObjectManager?.Dispose();
                HitObjectManager = NewHitObjectManager();
                HitObjectManager.Beatmap = Beatmap;
                HitObjectManager.LoadFile(mods);
                PreprocessHitObjects();
            }
            else
            {
                HitObjectManager.ActiveMods = mods;
                HitObjectManager.UpdateVariables(mods);
            }

            return ComputeDifficulty(categoryDifficulty);
        }

        protected DifficultyAttributes Calculate()
        {
            Skill[] skills = CreateSkills(mods);
            foreach (DifficultyHitObject h in CreateDifficultyHitObjects())
                foreach (Skill s in skills)
                    s.Process(h);

            if (strains != null)
                foreach (Skill s in skills)
                    strains[s.GetType().Name] = s.GetCurrentStrainPeaks().ToArray();

            return CreateDifficultyAttributes(skills);
        }

        public void Dispose()
        {
            HitObjectManager?.Dispose();
            HitObjectManager = null;
        }
    }
}
