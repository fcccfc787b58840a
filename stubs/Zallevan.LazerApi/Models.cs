// Stand-in for the Zallevan.LazerApi library: the web API v2 answers the client reads, as the web host's JSON gives them.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Zallevan.LazerApi
{
    public class LazerToken
    {
        [JsonProperty("access_token")] public string AccessToken;
        [JsonProperty("refresh_token")] public string RefreshToken;
        [JsonProperty("expires_in")] public long ExpiresIn;

        /// <summary>
        /// When the access token runs out, in minutes since 1970 (UTC).
        /// </summary>
        public long ExpiryMinutes;
    }
}

namespace Zallevan.LazerApi.User
{
    public class LazerUser
    {
        [JsonProperty("id")] public int UserId;
        [JsonProperty("username")] public string Username;
        [JsonProperty("avatar_url")] public string AvatarUrl;
    }

    public class LazerExtendedUser : LazerUser
    {
        [JsonProperty("statistics")] public LazerUserStatistics Statistics = new LazerUserStatistics();
    }

    public class LazerUserStatistics
    {
        [JsonProperty("global_rank")] public int? GlobalRank;
        [JsonProperty("hit_accuracy")] public float? Accuracy;
        [JsonProperty("level")] public LazerUserLevel Level = new LazerUserLevel();
        [JsonProperty("pp")] public double? PerformancePoints;
        [JsonProperty("ranked_score")] public long? RankedScore;
        [JsonProperty("total_score")] public long? TotalScore;
        [JsonProperty("play_count")] public int? PlayCount;
    }

    public class LazerUserLevel
    {
        [JsonProperty("current")] public int CurrentLevel;
    }
}

namespace Zallevan.LazerApi.Beatmap
{
    public class LazerExtendedBeatmap
    {
        [JsonProperty("id")] public int BeatmapId;
        [JsonProperty("beatmapset_id")] public int BeatmapSetId;
        [JsonProperty("checksum")] public string Checksum;
    }

    public class LazerBeatmapScores
    {
        [JsonProperty("scores")] public List<LazerScore> Scores = new List<LazerScore>();
    }

    public class LazerScore
    {
        [JsonProperty("id")] public long Id;
        [JsonProperty("user")] public User.LazerUser User;
        [JsonProperty("total_score")] public long TotalScore;
        [JsonProperty("max_combo")] public int MaxCombo;
    }
}
