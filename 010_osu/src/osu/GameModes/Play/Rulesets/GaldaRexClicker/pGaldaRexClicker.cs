/*
 * Shapes deserialized from the leaderboard JSON: one GaldaRexScore per ranked user, with an
 * optional per-client breakdown in ByClient that BuildTooltip lists, or replaces with unavailable
 * text when null or empty.
 */
using System;

namespace osu.GameModes.Play.Rulesets.GaldaRexClicker
{
    public class GaldaRexScore
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public decimal Clicks { get; set; }
        public string ClientVersion { get; set; }
        public string ClientName { get; set; }
        public DateTime LastPlayed { get; set; }
        public ClientClicks[] ByClient { get; set; }
        public int TotalClients { get; set; }
    }

    public class ClientClicks
    {
        public string ClientName { get; set; } = "";
        public ulong Clicks { get; set; }
        public DateTime? LastClicked { get; set; }
    }

}
