using System.Collections.Generic;

namespace osu.GameModes.Main
{
    /// <summary>
    /// Texts of the screens run at events (the team draw), looked up by resource name.
    /// </summary>
    internal static class ApplicationLocalization
    {
        private static readonly Dictionary<string, string> resources = new Dictionary<string, string>
        {
            { "drawingsGroup", "Group {0}" },
        };

        internal static string getResource(string name)
        {
            string text;
            return resources.TryGetValue(name, out text) ? text : name;
        }
    }
}
