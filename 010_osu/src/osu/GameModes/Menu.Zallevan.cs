using System.Diagnostics;
using System.Net;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Sprites;

namespace osu.GameModes
{
    internal partial class Menu
    {
        /// <summary>
        /// Shows the multiplayer server's title image at the top right of the running menu; a click opens its
        /// link. Without an image, or away from the menu, nothing is shown.
        /// </summary>
        internal static void ChangeOnlineImage(string image, string linkUrl)
        {
            if (string.IsNullOrEmpty(image) || !(GameBase.RunningGameMode is Menu menu))
                return;

            GameBase.RunBackgroundThread(() =>
            {
                byte[] data;
                try
                {
                    using (WebClient web = new WebClient())
                        data = web.DownloadData(image);
                }
                catch (WebException)
                {
                    return;
                }

                GameBase.Scheduler.Add(() =>
                {
                    pSprite title = new pSprite(pTexture.FromBytes(data), FieldTypes.Window, OriginTypes.TopRight, ClockTypes.Game,
                        new Vector2(640, 0), 0.95f, true, Color.White);
                    if (!string.IsNullOrEmpty(linkUrl))
                    {
                        title.IsClickable = true;
                        title.OnClick += (sender, e) => Process.Start(linkUrl);
                    }

                    menu.spriteManager?.Add(title);
                });
            });
        }
    }
}
