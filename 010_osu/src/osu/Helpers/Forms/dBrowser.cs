/*
 * The in-game browser: a WinForms control laid over the game window. Mono's WebBrowser shows nothing
 * on Linux, so the page (http, https or file) is fetched and shown as its text, each link in blue where
 * it stands; a click on a link loads it. A page that is no markup is shown as it came, a failed one as
 * its address and the error.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using osu.Graphics;
using osu.Graphics.Sprites;

namespace osu.Helpers.Forms
{
    internal class dBrowser : RichTextBox
    {
        private readonly List<(int Start, int Length, string Url)> links = new List<(int Start, int Length, string Url)>();
        private object loading;

        internal dBrowser(Control parent, string url, Vector2 position, Vector2 size)
        {
            ReadOnly = true;
            DetectUrls = false;
            Bounds = new System.Drawing.Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y);
            MouseClick += (sender, e) =>
            {
                int index = GetCharIndexFromPosition(e.Location);
                string link = links.Find(l => index >= l.Start && index < l.Start + l.Length).Url;
                if (link != null)
                    Load(link);
            };
            parent.Controls.Add(this);
            BringToFront();
            if (url != null)
                Load(url);
        }

        internal void Load(string url)
        {
            object loading = this.loading = new object();
            Text = $"Loading {url}...";
            Task.Run(() =>
            {
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                    return client.DownloadString(new Uri(url));
            }).ContinueWith(t =>
            {
                if (!IsDisposed)
                    BeginInvoke((Action)(() =>
                    {
                        if (loading == this.loading && !IsDisposed)
                            show(new Uri(url), t.IsFaulted ? null : t.Result, t.Exception?.InnerException);
                    }));
            });
        }

        private void show(Uri url, string page, Exception error)
        {
            links.Clear();
            if (error != null || !page.TrimStart().StartsWith("<"))
            {
                Text = error != null ? $"{url}\n\n{(error.InnerException ?? error).Message}" : page;
                return;
            }

            StringBuilder text = new StringBuilder();
            int linkStart = -1;
            string linkUrl = null;
            page = Regex.Replace(page, @"<(script|style|head)\b.*?</\1\s*>|<!--.*?-->", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            foreach (Match part in Regex.Matches(page, @"<(/?)(\w+)([^>]*)>|[^<]+"))
            {
                if (!part.Groups[2].Success)
                {
                    string words = Regex.Replace(WebUtility.HtmlDecode(part.Value), @"\s+", " ");
                    text.Append(text.Length == 0 || text[text.Length - 1] == '\n' ? words.TrimStart() : words);
                    continue;
                }

                string tag = part.Groups[2].Value.ToLowerInvariant();
                bool closing = part.Groups[1].Length > 0;
                if (tag == "a" && closing && linkStart >= 0)
                {
                    links.Add((linkStart, text.Length - linkStart, linkUrl));
                    linkStart = -1;
                }
                else if (tag == "a" && !closing)
                {
                    Match href = Regex.Match(part.Groups[3].Value, @"href\s*=\s*[""']?([^""'\s>]+)", RegexOptions.IgnoreCase);
                    if (href.Success && Uri.TryCreate(url, WebUtility.HtmlDecode(href.Groups[1].Value), out Uri target))
                    {
                        linkStart = text.Length;
                        linkUrl = target.AbsoluteUri;
                    }
                }
                else if (tag == "br" || Regex.IsMatch(tag, @"^(p|div|li|tr|h\d|ul|ol|table|hr)$") && text.Length > 0 && text[text.Length - 1] != '\n')
                    text.Append('\n');
            }

            Text = text.ToString();
            foreach ((int Start, int Length, string Url) link in links)
            {
                Select(link.Start, link.Length);
                SelectionColor = System.Drawing.Color.Blue;
            }
            Select(0, 0);
        }

        /// <summary>
        /// A picture of the page as it shows now, to stand in for the control while something is drawn over it.
        /// </summary>
        internal pSprite GetScreenshotSprite(float depth)
        {
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(Width, Height))
            {
                DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, Width, Height));
                return new pSprite(pTexture.FromImage(bitmap), FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, depth, true, Microsoft.Xna.Framework.Graphics.Color.White);
            }
        }

        internal void SetVisible(bool visible)
        {
            Visible = visible;
        }

        internal bool IsMouseInside(Vector2 position)
        {
            return Visible && Bounds.Contains((int)position.X, (int)position.Y);
        }

        protected override void Dispose(bool disposing)
        {
            loading = null;
            base.Dispose(disposing);
        }
    }
}
