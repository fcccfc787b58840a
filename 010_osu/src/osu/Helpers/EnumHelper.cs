/*
 * Reads an enum value off the front of a text, as storyboard trigger descriptions string them together.
 */
using System;

namespace osu.Helpers
{
    internal static class EnumHelper
    {
        /// <summary>
        /// The value whose name the text starts with (the longest such name); false when no name starts it.
        /// </summary>
        internal static bool TryParseStartsWith<T>(string text, out T value) where T : struct
        {
            value = default(T);
            string found = null;
            foreach (string name in Enum.GetNames(typeof(T)))
                if (text.StartsWith(name, StringComparison.Ordinal) && (found == null || name.Length > found.Length))
                    found = name;
            if (found == null)
                return false;
            value = (T)Enum.Parse(typeof(T), found);
            return true;
        }
    }
}
