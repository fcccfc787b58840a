using System;
using System.Runtime.InteropServices;
using GeckoNet.Common.Packets.Match;
using osu.Configuration;
using osu.GameModes.Online;
using osu.Online;
using osu.Online.GeckoNet;

namespace osu
{
    public partial class GameBase
    {
        /// <summary>
        /// The GeckoNet connection while it is enabled; it starts once bancho has logged in, since the
        /// server knows the client by its user id, and it goes to the bancho host: sBanchoHost, or the host of
        /// sWebSocketBanchoHost when bancho is reached over the WebSocket (sBanchoHost empty).
        /// </summary>
        public GeckoNetClient GeckoNet { get; private set; }

        private int? geckoNetMatchId;

        public void StartGeckoNet()
        {
            StopGeckoNet();
            GeckoNet = new GeckoNetClient(ConfigManager.sBanchoHost.Length > 0 ? ConfigManager.sBanchoHost : new Uri(ConfigManager.sWebSocketBanchoHost).Host);
            // a new session (the first, or one after a reconnection) is in no room and sees no cursors: the next update joins the match's
            GeckoNet.Connected += (_, _) =>
            {
                geckoNetMatchId = null;
                MultiCursorsManager.Reset();
            };
        }

        public void StopGeckoNet()
        {
            GeckoNet?.Dispose();
            GeckoNet = null;
            geckoNetMatchId = null;
        }

        private void initializeGeckoNet()
        {
            MultiCursorsManager.Initialize();
            BanchoClient.LoginResult += (success, _) =>
            {
                if ((bool)success && ConfigManager.gGeckoNetEnabled && GeckoNet == null)
                    StartGeckoNet();
            };
        }

        /// <summary>
        /// Keeps the GeckoNet room equal to the bancho match being shown or played, and shares the pointer.
        /// </summary>
        private void updateGeckoNet()
        {
            if (GeckoNet == null)
                return;

            int? matchId = Mode is OsuModes.MatchSetup or OsuModes.Play ? MatchSetup.Match?.matchId : null;
            if (matchId != geckoNetMatchId)
            {
                if (geckoNetMatchId != null)
                    GeckoNet.Send(new ClientLeaveMatch());
                if (matchId != null)
                {
                    GeckoNet.Send(new ClientJoinMatch { MatchId = matchId.Value });
                    MultiCursorsManager.UploadCursor();
                }
                else
                    MultiCursorsManager.Reset();
                geckoNetMatchId = matchId;
            }

            MultiCursorsManager.UpdateCursorPosition();
            MultiCursorsManager.Update();
        }

        [DllImport("user32.dll")]
        private static extern bool FlashWindow(IntPtr hwnd, bool invert);

        /// <summary>
        /// Draws the user's attention to the window when it is in the background.
        /// </summary>
        internal static void FlashWindow(bool invert = false)
        {
            if (Form == null || IsActive)
                return;
            try
            {
                FlashWindow(Form.Handle, invert);
            }
            catch (Exception e) when (e is DllNotFoundException or EntryPointNotFoundException)
            {
                // no user32 outside Windows: nothing to flash
            }
        }
    }
}
