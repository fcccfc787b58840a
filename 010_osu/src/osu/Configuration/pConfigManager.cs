/*
 * A settings file of its own (one "Key = Value" a line), beside the game's ConfigManager. A value
 * asked for and not in the file takes its default, which is then written to the file so that it can
 * be edited.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace osu.Configuration
{
    internal class pConfigManager
    {
        private readonly string filename;
        private readonly bool writeDefaults;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <param name="filename">The file read, and written when a default is added.</param>
        /// <param name="readOnly">The file is never written.</param>
        /// <param name="writeDefaults">A default handed out is added to the file.</param>
        internal pConfigManager(string filename, bool readOnly, bool writeDefaults)
        {
            this.filename = filename;
            this.writeDefaults = writeDefaults && !readOnly;

            if (!File.Exists(filename))
                return;

            foreach (string line in File.ReadAllLines(filename))
            {
                int equals = line.IndexOf('=');
                if (equals > 0)
                    values[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
        }

        internal string GetValue(string key, string defaultValue)
        {
            string value;
            if (values.TryGetValue(key, out value))
                return value;

            values[key] = defaultValue;
            if (writeDefaults)
                Save();
            return defaultValue;
        }

        internal int GetValue(string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetValue(key, defaultValue.ToString(CultureInfo.InvariantCulture)), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        internal void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values)
                lines.Add(pair.Key + " = " + pair.Value);
            File.WriteAllLines(filename, lines);
        }
    }
}
