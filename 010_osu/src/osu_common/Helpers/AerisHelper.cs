/*
 * Holds a process-wide list of server connections and the selected one, and restores a single
 * bundled entry when that list is empty. SetServer picks an entry by index, first falling back to
 * entry 0 and then to the bundled list. Servers should therefore be filled by CacheToActive or
 * InitBundleServers before SetServer is called. ActiveToCache and CacheToActive round-trip the
 * list through JSON. PacketFeatures stores the server's feature flags and raises
 * PacketFeaturesChanged only when they actually change.
 */
using System;
using System.Collections.Generic;
using osu;
using osu_common.Helpers;
using static osu.GameBase;
using static osu_common.Helpers.AerisFeatures;

namespace osu_common.Helpers
{
    public class Connection
    {
        public string Protocol { get; set; }
        public string ServerName { get; set; }
        public string Frontend { get; set; }
        public string Bancho { get; set; }
        public string Avatar { get; set; }
        public string Beatmap { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public int userID;
        public string GetBancho => Protocol + Bancho;
        public string GetFrontend => Protocol + Frontend;
        public string GetAvatar => Protocol + Avatar;
        public string GetBeatmap => Protocol + Beatmap;
    }

    public class AerisHelper
    {
        public static int ServerVersion { get; set; }
        public static List<Connection> Servers { get; set; }
        /// <summary>
        /// The server we switched to.
        /// </summary>
        public static Connection CurrentServer { get; set; }
        /// <summary>
        /// The last time the server was updated.
        /// </summary>
        public static long LastServerUpdate { get; set; }

        /// <summary>
        /// Starts as Groups and Cheats combined, and setting the field here raises no
        /// PacketFeaturesChanged event.
        /// </summary>
        private static AerisFeatures packetFeatures = Groups | Cheats;
        public static event Action<AerisFeatures> PacketFeaturesChanged;

        /// <summary>
        /// Features that the server is supporting.
        /// </summary>
        public static AerisFeatures PacketFeatures
        {
            get => packetFeatures;
            set
            {
                // Because of this comparison, assigning the same flags again raises no event.
                if (value != packetFeatures)
                {
                    packetFeatures = value;
                    PacketFeaturesChanged?.Invoke(value);
                }
            }
        }

        public static int Current { get; set; } = 0;

        public static void SetServer(int ServerIndex)
        {
            // An out-of-range index, whether negative or past the end, falls back to entry 0, and
            // an empty list falls back further to the bundled server.
            try
            {
                CurrentServer = Servers[ServerIndex];
                Current = ServerIndex;
            }
            catch (ArgumentOutOfRangeException)
            {
                try
                {
                    CurrentServer = Servers[0];
                    Current = 0;
                }
                catch (ArgumentOutOfRangeException)
                {
                    // This runs only when the list is empty, so InitBundleServers replaces it with
                    // the single bundled entry and index 0 becomes valid.
                    InitBundleServers(0);
                    CurrentServer = Servers[0];
                    Current = 0;
                }
            }
        }

        public static void InitBundleServers(long LastUpdate)
        {
            // Only a null or empty list is replaced, so repeated calls keep any servers already
            // loaded.
            if (Servers == null || Servers.Count == 0)
                Servers = new List<Connection>()
                {
                    new Connection
                    {
                        Protocol = "https://",
                        Avatar = "a.gameserver.example",
                        Bancho = "c.gameserver.example",
                        ServerName = "Example Server",
                        Frontend = "gameserver.example",
                        Beatmap = "osu.direct",
                        Username = string.Empty,
                        Password = string.Empty,
                    }
                };
        }

        public static string ActiveToCache() => Newtonsoft.Json.JsonConvert.SerializeObject(Servers);
        public static void CacheToActive(string cache)
        {
            // An empty cache gives an empty list rather than null, so a later SetServer falls
            // through to the bundled server.
            if (cache != string.Empty)
            {
                Servers = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Connection>>(cache);
            }
            else
            {
                Servers = new List<Connection>();
            }
        }
    }
}
