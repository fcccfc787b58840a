/*
 * Fetches a web page as text; onFinish gets the text, or the error that stopped it.
 */
using System;
using System.Net;

namespace osu.Online
{
    internal delegate void StringNetRequestHandler(string _result, Exception e);

    internal class StringNetRequest : NetRequest
    {
        internal event StringNetRequestHandler onFinish;

        internal StringNetRequest(string url)
            : base(url)
        {
        }

        internal override void Perform()
        {
            string result = null;
            Exception error = null;
            try
            {
                using (WebClient client = new WebClient())
                    result = client.DownloadString(Url);
            }
            catch (Exception e)
            {
                error = e;
            }
            onFinish?.Invoke(result, error);
        }
    }
}
