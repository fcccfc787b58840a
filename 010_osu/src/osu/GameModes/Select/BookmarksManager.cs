/*
 * The browser's own bookmarks, name to address, kept in bookmarks.json in the user's folder: read on
 * first use, written when the browser saves them.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace osu.GameModes.Select
{
    internal static class BookmarksManager
    {
        private static string BookmarksFile => Path.Combine(OsuMain.UserPath, "bookmarks.json");

        private static Dictionary<string, string> bookmarks;

        internal static Dictionary<string, string> Bookmarks => bookmarks ??= File.Exists(BookmarksFile)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(BookmarksFile))
            : new Dictionary<string, string>();

        internal static bool BookmarkExists(string url)
        {
            return Bookmarks.ContainsValue(url);
        }

        internal static bool AddBookmark(string name, string url)
        {
            if (Bookmarks.ContainsKey(name))
                return false;
            Bookmarks[name] = url;
            return true;
        }

        internal static void RemoveBookmark(string name)
        {
            Bookmarks.Remove(name);
        }

        internal static void SaveToDisk()
        {
            File.WriteAllText(BookmarksFile, JsonConvert.SerializeObject(Bookmarks, Formatting.Indented));
        }
    }
}
