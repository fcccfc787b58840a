// Stand-in for the server's web API client: the JSON shapes of its answers (beatmaps, sets, users, a map's scores) and of the metadata update.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Titanic.API.Constants;

namespace Titanic.API.Models
{
    public class BeatmapModel
    {
        [JsonProperty("id")] public int Id;
        [JsonProperty("set_id")] public int SetId;
        [JsonProperty("status")] public OnlineBeatmapStatus Status;
    }

    public class BeatmapSetModel
    {
        [JsonProperty("offset")] public int Offset;
        [JsonProperty("tags")] public string Tags;
        [JsonProperty("display_title")] public string DisplayTitle;
        [JsonProperty("language")] public BeatmapLanguage Language;
        [JsonProperty("genre")] public BeatmapGenre Genre;
    }

    public class UserModel
    {
        [JsonProperty("id")] public int Id;
        [JsonProperty("name")] public string Name;
    }

    public class BeatmapNominationModel
    {
        [JsonProperty("user")] public UserModel User;
    }

    public class BeatmapSetMetadataUpdateModel
    {
        [JsonProperty("offset")] public int Offset;
        [JsonProperty("tags")] public string Tags;
        [JsonProperty("language")] public int Language;
        [JsonProperty("genre")] public int Genre;
        [JsonProperty("display_title")] public string DisplayTitle;
    }

    public class ScoreModelWithoutBeatmap
    {
        [JsonProperty("id")] public long Id;
        [JsonProperty("user")] public UserModel User;
        [JsonProperty("mode")] public int Mode;
        [JsonProperty("mods")] public int Mods;
        [JsonProperty("total_score")] public long TotalScore;
        [JsonProperty("max_combo")] public int MaxCombo;
        [JsonProperty("n300")] public int Count300;
        [JsonProperty("n100")] public int Count100;
        [JsonProperty("n50")] public int Count50;
        [JsonProperty("nMiss")] public int CountMiss;
        [JsonProperty("nGeki")] public int CountGeki;
        [JsonProperty("nKatu")] public int CountKatu;
        [JsonProperty("passed")] public bool Passed;
        [JsonProperty("perfect")] public bool Perfect;
        [JsonProperty("submitted_at")] public DateTime SubmittedAt;
    }

    public class ScoreCollectionResponseCompact
    {
        [JsonProperty("scores")] public List<ScoreModelWithoutBeatmap> Scores;
    }

    public class RequestErrorModel
    {
        [JsonProperty("details")] public string Details;
    }
}
