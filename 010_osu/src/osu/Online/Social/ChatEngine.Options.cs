using osu.Configuration;

namespace osu.Online.Social
{
    internal static partial class ChatEngine
    {
        internal static void ticker_OnClick(object sender, System.EventArgs e)
        {
            ConfigManager.sTicker = !ConfigManager.sTicker;
        }

        internal static void hideMode_OnClick(object sender, System.EventArgs e)
        {
            ConfigManager.sAutoChatHide = !ConfigManager.sAutoChatHide;
        }
    }
}
