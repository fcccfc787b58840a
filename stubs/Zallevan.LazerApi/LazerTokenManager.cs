// Stand-in for the Zallevan.LazerApi library: keeps the web API v2 token, gets a new one from <web host>/oauth/token
// (an authorization code or the refresh token, form-encoded), and while signing in listens on the redirect address
// http://localhost:65432/verify for the code the sign-in page hands back; a code had there signs in at once.
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace Zallevan.LazerApi
{
    public class LazerTokenManager
    {
        private readonly string host;
        private LazerToken token;
        private HttpListener redirectListener;

        public bool IsAuthenticated { get; private set; }
        public bool IsAuthenticating { get; private set; }
        public string AccessToken => token?.AccessToken;

        public event Action<bool> RequestProgress;
        public event Action AuthenticationStateChanged;
        public event Action<LazerToken> AuthenticationSuccess;

        public LazerTokenManager(string host)
        {
            this.host = host.TrimEnd('/');
        }

        public void LoadExistingToken(LazerToken existing) => token = existing;

        /// <summary>
        /// True when the access token is still good, or a new one was had for the refresh token.
        /// </summary>
        public bool RefreshToken()
        {
            LazerToken current = token;
            if (!string.IsNullOrEmpty(current?.AccessToken) && current.ExpiryMinutes > DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 60)
                return true;
            if (string.IsNullOrEmpty(current?.RefreshToken))
                return false;
            return requestToken(new NameValueCollection { ["grant_type"] = "refresh_token", ["refresh_token"] = current.RefreshToken });
        }

        /// <summary>
        /// Waits on the redirect address for the sign-in page's code and hands it to <see cref="InitiateHandshake"/>.
        /// </summary>
        public void StartAuthenticating()
        {
            setState(false, true);
            if (redirectListener != null)
                return;

            redirectListener = new HttpListener();
            redirectListener.Prefixes.Add("http://localhost:65432/verify/");
            redirectListener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = redirectListener.GetContext();
                        string code = context.Request.QueryString["code"];
                        byte[] page = Encoding.UTF8.GetBytes(code == null ? "No code was given." : "Signed in: you can close this page.");
                        context.Response.StatusCode = code == null ? 400 : 200;
                        context.Response.ContentLength64 = page.Length;
                        context.Response.OutputStream.Write(page, 0, page.Length);
                        context.Response.Close();
                        if (code != null)
                        {
                            stopListening();
                            InitiateHandshake(code, MarkAuthenticated);
                            return;
                        }
                    }
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                }
            }) { IsBackground = true, Name = "OAuth redirect" }.Start();
        }

        public void InitiateHandshake(string code, Action done)
        {
            if (requestToken(new NameValueCollection { ["grant_type"] = "authorization_code", ["code"] = code }))
                done?.Invoke();
            else
                setState(false, false);
        }

        public void MarkAuthenticated() => setState(true, false);

        public void LogOut()
        {
            token = null;
            stopListening();
            setState(false, false);
        }

        private void stopListening()
        {
            redirectListener?.Close();
            redirectListener = null;
        }

        private bool requestToken(NameValueCollection form)
        {
            RequestProgress?.Invoke(true);
            try
            {
                using (WebClient client = new WebClient())
                {
                    LazerToken received = JsonConvert.DeserializeObject<LazerToken>(Encoding.UTF8.GetString(client.UploadValues(host + "/oauth/token", form)));
                    received.ExpiryMinutes = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + received.ExpiresIn) / 60;
                    token = received;
                }
            }
            catch (WebException)
            {
                return false;
            }
            finally
            {
                RequestProgress?.Invoke(false);
            }
            AuthenticationSuccess?.Invoke(token);
            return true;
        }

        private void setState(bool authenticated, bool authenticating)
        {
            IsAuthenticated = authenticated;
            IsAuthenticating = authenticating;
            AuthenticationStateChanged?.Invoke();
        }
    }
}
