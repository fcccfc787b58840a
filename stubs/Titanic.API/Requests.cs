// Stand-in for the server's web API client: the requests the client makes, each performed on a background
// thread with success/failure callbacks, or blocking (throwing the WebException of an error answer).
using System;
using System.Collections.Generic;
using System.Threading;
using Titanic.API.Constants;
using Titanic.API.Models;

namespace Titanic.API.Requests
{
    public abstract class APIRequest<T>
    {
        private readonly string method;
        private readonly string path;
        private readonly object body;

        protected APIRequest(string method, string path, object body = null)
        {
            this.method = method;
            this.path = path;
            this.body = body;
        }

        public T BlockingPerform(ApiClient api) => api.Perform<T>(method, path, body);

        public void Perform(ApiClient api, Action<T> success, Action<Exception> failure)
        {
            new Thread(() =>
            {
                T result;
                try
                {
                    result = BlockingPerform(api);
                }
                catch (Exception e)
                {
                    failure?.Invoke(e);
                    return;
                }
                success?.Invoke(result);
            }) { IsBackground = true }.Start();
        }
    }

    public class BeatmapLookupRequest : APIRequest<BeatmapModel>
    {
        public BeatmapLookupRequest(string checksum) : base("GET", "/beatmaps/lookup?checksum=" + Uri.EscapeDataString(checksum ?? string.Empty)) { }
    }

    public class BeatmapSetRequest : APIRequest<BeatmapSetModel>
    {
        public BeatmapSetRequest(int setId) : base("GET", "/beatmapsets/" + setId) { }
    }

    public class BeatmapNominationListRequest : APIRequest<List<BeatmapNominationModel>>
    {
        public BeatmapNominationListRequest(int setId) : base("GET", "/beatmapsets/" + setId + "/nominations") { }
    }

    public class BeatmapNominationRequest : APIRequest<object>
    {
        public BeatmapNominationRequest(int setId) : base("POST", "/beatmapsets/" + setId + "/nominations") { }
    }

    public class BeatmapNominationResetRequest : APIRequest<object>
    {
        public BeatmapNominationResetRequest(int setId) : base("DELETE", "/beatmapsets/" + setId + "/nominations") { }
    }

    public class BeatmapSetStatusUpdateRequest : APIRequest<object>
    {
        public BeatmapSetStatusUpdateRequest(int setId, OnlineBeatmapStatus status) : base("POST", "/beatmapsets/" + setId + "/status", new { status = (int)status }) { }
    }

    public class BeatmapSetMetadataUpdateRequest : APIRequest<object>
    {
        public BeatmapSetMetadataUpdateRequest(int setId, BeatmapSetMetadataUpdateModel metadata) : base("POST", "/beatmapsets/" + setId + "/metadata", metadata) { }
    }

    public class BeatmapScoresRequest : APIRequest<ScoreCollectionResponseCompact>
    {
        public BeatmapScoresRequest(int beatmapId) : base("GET", "/beatmaps/" + beatmapId + "/scores") { }
    }

    public class ScoreSubmissionRequest : APIRequest<ScoreModelWithoutBeatmap>
    {
        public ScoreSubmissionRequest(int beatmapId, ScoreModelWithoutBeatmap score) : base("POST", "/beatmaps/" + beatmapId + "/scores", score) { }
    }
}
