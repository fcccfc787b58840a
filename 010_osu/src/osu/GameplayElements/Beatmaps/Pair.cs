/*
 * Two values taken together, equal and hashed by both.
 */
using System.Collections.Generic;

namespace osu.GameplayElements.Beatmaps
{
    internal struct Pair<TFirst, TSecond>
    {
        public readonly TFirst First;
        public readonly TSecond Second;

        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public override int GetHashCode() => EqualityComparer<TFirst>.Default.GetHashCode(First) * 31 + EqualityComparer<TSecond>.Default.GetHashCode(Second);

        public override bool Equals(object obj) => obj is Pair<TFirst, TSecond> p && EqualityComparer<TFirst>.Default.Equals(First, p.First) && EqualityComparer<TSecond>.Default.Equals(Second, p.Second);
    }
}
