/*
 * Sends a player's rank request for the current beatmap as two chat messages to the server bot: a
 * CTCP ACTION line built from the now-playing string, then the "!request" command.
 */
using osu.Configuration;
using osu.GameModes.Play;
using osu.GameplayElements.Beatmaps;
using osu.Graphics.Notifications;
using osu.Input.Handlers;
using osu.Online.Social;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;
using osu.Online;
using OpenTK.Input;
using osu_common;

namespace osu.Online.Social 
{
	class RankRequest
	{
		int RequestedMap;

		Channel channel;
		RankRequestStatus status;
		RankRequestType type;

		internal enum RankRequestStatus
		{
			Ranked = 0,
			Loved = 1
		}

		internal enum RankRequestType
		{
			BeatmapSet = 0,
			Beatmap = 1
		}

		public void Send()
		{
			string target = "AldelinBot";
			string value = "!request";

			string baseMessage = Social.ChatEngine.GenerateNowPlayingString(null);
			// The first four characters of the now-playing text are dropped before wrapping it in
			// \x0001 ACTION markers, so the text must be at least four characters long.
			baseMessage = "\x0001" + "ACTION " + baseMessage.Substring(4) + "\x0001";

			// The action line goes first and the command second, both with the same request type.
			BanchoClient.SendRequest(RequestType.Osu_SendIrcMessagePrivate, new bMessage(null, target, baseMessage));
			BanchoClient.SendRequest(RequestType.Osu_SendIrcMessagePrivate, new bMessage(null, target, value));
		}
	}
}
