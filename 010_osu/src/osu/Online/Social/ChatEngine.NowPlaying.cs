/*
 * The "/me is playing" line the chat sends about a beatmap: its title linked to its page on the web host.
 */
using osu.Configuration;
using osu.GameplayElements.Beatmaps;

namespace osu.Online.Social
{
    internal static partial class ChatEngine
    {
        /// <summary>
        /// The now-playing line for a beatmap (the current one when null), starting with the "/me " command.
        /// </summary>
        internal static string GenerateNowPlayingString(Beatmap beatmap)
        {
            beatmap = beatmap ?? BeatmapManager.Current;
            string doing = GameBase.Mode == OsuModes.Play ? "playing" : GameBase.Mode == OsuModes.Edit ? "editing" : "listening to";
            return $"/me is {doing} [{ConfigManager.sWebHost}/b/{beatmap.BeatmapId} {beatmap.DisplayTitleFull}]";
        }
    }
}
