/*
 * Carries a collection of gameplay modifiers with a separate count; the two are set independently,
 * so Count is never derived from Set.
 */
using System.Collections.Generic;
using osu.GameplayElements.Beatmaps;

namespace osu.GameplayElements.Beatmaps
{
    public sealed class FlattenResult
    {

        private IEnumerable<Mod> _set;
        public IEnumerable<Mod> Set
        {
            get { return _set; }
            set { _set = value; }
        }

        private int _count;
        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }
    }
}
