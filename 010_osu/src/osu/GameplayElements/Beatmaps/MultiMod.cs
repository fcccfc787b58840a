/*
 * Groups several mods into one Mod, built either from existing Mod objects or by wrapping each
 * osu_common.Mods value in its own SingleMod.
 */
using System;
using System.Linq;

namespace osu.GameplayElements.Beatmaps
{
    public sealed class MultiMod : Mod
    {
        private readonly Mod[] mods;
        public MultiMod(params osu_common.Mods[] mods)
        {
            this.mods = mods.Select(new Func<osu_common.Mods, Mod>(x => new SingleMod(x))).ToArray();
        }
        public MultiMod(params Mod[] mods)
        {
            this.mods = mods;
        }
        public Mod[] Mods
        {
            get
            {
                return this.mods;
            }
        }
        /// <summary>
        /// The hash combines the runtime type with the mods array, so both feed into it.
        /// </summary>
        public override int GetHashCode()
        {
            return new Pair<Type, Mod[]>(GetType(), Mods).GetHashCode();
        }
    }
}
