using osu_common;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;

namespace osu.Online.Drawable
{
    public partial class User
    {
        public bool Connected;
        public bool IsFriend;
        public Permissions Permission;
        public bStatusUpdate Status = new bStatusUpdate();

        private bool presenceRequested;
        private bool presenceReceived;

        /// <summary>
        /// Asks the server for this user's name and details once, when they have not arrived yet.
        /// </summary>
        internal void RequestPresence(bool fill)
        {
            if (!fill || presenceReceived || presenceRequested)
                return;

            presenceRequested = true;
            BanchoClient.SendRequest(RequestType.Osu_UserPresenceRequest, new bInt(Id));
        }

        internal void ReceivePresence(bUserPresence presence)
        {
            presenceReceived = true;
            Id = presence.userId;
            Name = presence.username;
            Permission = presence.permission;
            Rank = presence.rank;
            Connected = true;
            Refresh();
        }

        internal void ReceiveUserStats(bUserStats stats)
        {
            Status = stats.status;
            RankedScore = stats.rankedScore;
            TotalScore = stats.totalScore;
            Accuracy = stats.accuracy * 100;
            PlayCount = stats.playcount;
            Level = stats.level;
            if (stats.rank > 0)
                Rank = stats.rank;
            if (Name.Length > 0)
                Refresh();
        }
    }
}
