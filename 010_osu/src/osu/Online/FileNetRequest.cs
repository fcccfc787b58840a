/*
 * Downloads a web file to a local path; onFinish gets that path, and the error that stopped it if any.
 */
using System;
using System.Net;

namespace osu.Online
{
    internal delegate void FileNetRequestHandler(string _location, Exception e);

    internal class FileNetRequest : NetRequest
    {
        internal readonly string Location;

        internal event FileNetRequestHandler onFinish;

        internal FileNetRequest(string location, string url)
            : base(url)
        {
            Location = location;
        }

        internal override void Perform()
        {
            Exception error = null;
            try
            {
                using (WebClient client = new WebClient())
                    client.DownloadFile(Url, Location);
            }
            catch (Exception e)
            {
                error = e;
            }
            onFinish?.Invoke(Location, error);
        }
    }
}
