// Stand-in for the server's web API client: sends a request's JSON to <web host>/api/... as the logged-in
// user (X-User-Id / X-User-Name headers) and reads the JSON answer; an error status throws the WebException.
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace Titanic.API
{
    public class ApiClient
    {
        public readonly string BaseUrl;
        public readonly int UserId;
        public readonly string Username;

        public ApiClient(string baseUrl, int userId, string username)
        {
            BaseUrl = baseUrl.TrimEnd('/');
            UserId = userId;
            Username = username;
        }

        public T Perform<T>(string method, string path, object body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(BaseUrl + "/api" + path);
            request.Method = method;
            request.Headers["X-User-Id"] = UserId.ToString();
            request.Headers["X-User-Name"] = Username ?? string.Empty;
            if (body != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
                request.ContentType = "application/json";
                using (Stream stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);
            }
            else if (method != "GET")
                request.ContentLength = 0;
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
        }
    }
}
