/*
 * A web request run in the background: Perform starts it, Finished gets the request with its response,
 * or the error that stopped it (a WebException of ProtocolError when the server answered with an error code).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace osu_common.Helpers
{
    internal delegate void pWebRequestHandler(pWebRequest request, Exception e);

    internal class pWebRequest
    {
        internal readonly string Url;
        internal int Timeout = 10000;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        internal Dictionary<string, string> Headers => headers;
        internal string Accept { set => headers["Accept"] = value; }

        internal byte[] ResponseData { get; private set; }
        internal string ResponseString => ResponseData == null ? null : Encoding.UTF8.GetString(ResponseData);

        internal event pWebRequestHandler Finished;
        internal event Action<pWebRequest> Started;

        internal pWebRequest(string url, params object[] args)
        {
            Url = args.Length > 0 ? string.Format(url, args) : url;
        }

        internal void AddHeader(string name, string value) => headers[name] = value;

        internal void Perform() => new Thread(run) { IsBackground = true, Name = "pWebRequest" }.Start();

        /// <summary>
        /// Runs the request on this thread; Finished is raised before it returns.
        /// </summary>
        internal void BlockingPerform() => run();

        /// <summary>
        /// The JSON answer read as a T, or its default when there is no answer.
        /// </summary>
        internal T ReadResponseAsObject<T>() => ResponseData == null ? default : JsonConvert.DeserializeObject<T>(ResponseString);

        private void run()
        {
            Started?.Invoke(this);
            Exception error = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                request.Timeout = Timeout;
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (h.Key == "Accept")
                        request.Accept = h.Value;
                    else
                        request.Headers[h.Key] = h.Value;
                }

                using (WebResponse response = request.GetResponse())
                using (MemoryStream data = new MemoryStream())
                {
                    response.GetResponseStream().CopyTo(data);
                    ResponseData = data.ToArray();
                }
            }
            catch (Exception e)
            {
                error = e;
            }
            Finished?.Invoke(this, error);
        }
    }

    /// <summary>
    /// A web request whose JSON answer is read as a T.
    /// </summary>
    internal class pWebRequest<T> : pWebRequest
    {
        internal pWebRequest(string url, params object[] args)
            : base(url, args)
        {
        }

        internal T ResponseObject => JsonConvert.DeserializeObject<T>(ResponseString);
    }
}
