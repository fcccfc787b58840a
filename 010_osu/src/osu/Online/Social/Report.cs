/*
 * A player's report of another player: posted as a form to the web host's report page, with the reporter's
 * name and password, the reported player, the reason, the channel it happened in and the player's words.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Graphics.Notifications;
using osu.Online.Drawable;

namespace osu.Online.Social
{
    internal class Report
    {
        private readonly NameValueCollection form;

        internal Report(User user, Channel channel, Reasons reason, string text)
        {
            form = new NameValueCollection
            {
                { "u", ConfigManager.sUsername.Value }, { "p", ConfigManager.sPassword }, { "t", user.Name },
                { "r", reason.ToString() }, { "c", channel?.Name ?? string.Empty }, { "m", text ?? string.Empty }
            };
        }

        internal void Send()
        {
            new Thread(() =>
            {
                try
                {
                    using (WebClient client = new WebClient())
                        client.UploadValues(ConfigManager.sWebHost + "/web/osu-report.php", form);
                    NotificationManager.ShowMessage("Your report has been sent.", Color.Green, 3000);
                }
                catch (Exception e)
                {
                    NotificationManager.ShowMessage("The report could not be sent: " + e.Message, Color.Red, 3000);
                }
            }) { IsBackground = true }.Start();
        }
    }
}
