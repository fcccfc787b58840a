/*
 * Wraps one Mods value as a Mod, exposes it through get_Mods and hashes on it.
 */
using System;
using osu.Helpers;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects.Osu;
using osu_common.Helpers;
using osu_common;


namespace osu.GameplayElements.Beatmaps
{
    public sealed class SingleMod : Mod
    {
        readonly Mods mods;
        public SingleMod(Mods mods)
        {
            this.mods = mods;
        }

        public Mods get_Mods()
        {
            return mods;
        }

        public override int GetHashCode()
        {
            // Pairing the runtime type with the flags makes two SingleMods holding equal Mods hash
            // alike, while another Mod subclass with the same flags usually hashes differently.
            return new Tuple<Type, Mods>(GetType(), this.get_Mods()).GetHashCode();
        }
    }
}
