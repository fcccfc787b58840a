/*
 * What a mode's skin section reads and writes over its defaults. BindSection picks a section of the
 * skin.ini that Load read ([Mania]: the one whose Keys is ManiaKeys); ReadValue, ReadList and ReadValues
 * take each value by its key, and a key the section lacks leaves the default alone. Write puts the values
 * back as "Key: Value" lines, a value given by the name of the field that holds it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.Skinning
{
    internal partial class Skin
    {
        /// <summary>
        /// The key count whose [Mania] section BindSection takes.
        /// </summary>
        internal int ManiaKeys;

        internal readonly List<string> WrittenLines = new List<string>();

        private Dictionary<string, string> bound;

        protected virtual void Read()
        {
        }

        protected virtual void Write()
        {
        }

        /// <summary>
        /// Reads this skin's section from the skin.ini of another (the current one).
        /// </summary>
        internal void ReadFrom(Skin source)
        {
            ManiaSections = source.ManiaSections;
            Version = source.Version;
            Read();
            bound = null;
        }

        protected void BindSection(string name)
        {
            bound = name == Section.Mania.ToString()
                ? ManiaSections.Find(s => s.TryGetValue("Keys", out string keys) && keys == ManiaKeys.ToString(CultureInfo.InvariantCulture))
                : null;
        }

        protected void ReadValue<T>(string key, ref T value)
        {
            if (bound != null && bound.TryGetValue(key, out string text) && tryParse(text, typeof(T), out object parsed))
                value = (T)parsed;
        }

        protected void ReadList<T>(string key, List<T> list, Func<T, T> adjust = null)
        {
            if (bound == null || !bound.TryGetValue(key, out string text))
                return;
            string[] parts = text.Split(',');
            for (int i = 0; i < parts.Length && i < list.Count; i++)
            {
                if (tryParse(parts[i].Trim(), typeof(T), out object parsed))
                    list[i] = adjust == null ? (T)parsed : adjust((T)parsed);
            }
        }

        protected void ReadValues<T>(Dictionary<string, T> values)
        {
            if (bound == null)
                return;
            foreach (string key in new List<string>(values.Keys))
            {
                if (bound.TryGetValue(key, out string text) && tryParse(text, typeof(T), out object parsed))
                    values[key] = (T)parsed;
            }
        }

        protected void WriteValue(string key, object value, object defaultValue, bool always)
        {
            if (always || !Equals(value, defaultValue))
                WrittenLines.Add(key + ": " + format(value));
        }

        protected void WriteValue(string key, string fieldName)
        {
            object value = fieldOf(fieldName);
            if (value is IList list)
            {
                List<string> parts = new List<string>();
                foreach (object o in list)
                    parts.Add(format(o));
                value = string.Join(",", parts);
            }
            if (value != null)
                WriteValue(key, value, null, false);
        }

        protected void WriteValues<T>(string fieldName)
        {
            if (fieldOf(fieldName) is Dictionary<string, T> values)
            {
                foreach (KeyValuePair<string, T> pair in values)
                    if (pair.Value != null)
                        WriteValue(pair.Key, pair.Value, null, false);
            }
        }

        private object fieldOf(string name)
        {
            return string.IsNullOrEmpty(name) ? null : GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(this);
        }

        private static string format(object value)
        {
            if (value is Color c)
                return c.R + "," + c.G + "," + c.B + (c.A < 255 ? "," + c.A : string.Empty);
            if (value is bool b)
                return b ? "1" : "0";
            if (value is Enum)
                return Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static bool tryParse(string text, Type type, out object value)
        {
            value = null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string))
                value = text;
            else if (type == typeof(Color))
            {
                if (TryParseColour(text, out Color colour))
                    value = colour;
            }
            else if (type == typeof(bool))
                value = text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
            else if (type.IsEnum)
            {
                try { value = Enum.Parse(type, text, true); }
                catch (ArgumentException) { }
            }
            else
            {
                try { value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture); }
                catch (Exception e) when (e is FormatException || e is OverflowException) { }
            }
            return value != null;
        }
    }
}
