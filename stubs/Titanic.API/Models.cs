// Stand-in for the server's web API client: the JSON shapes of its answers and of the metadata update.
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

    public class RequestErrorModel
    {
        [JsonProperty("details")] public string Details;
    }
}
