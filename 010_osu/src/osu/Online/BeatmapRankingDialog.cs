/*
 * Builds a staff dialog for the currently selected beatmap and turns each button press into chat
 * messages for a server bot. Display lays out two label rows with their values, then positions six
 * buttons: rank, love and unrank, once for the single beatmap and once for the whole set. The
 * current submission status decides which buttons move into view. Every click handler follows the
 * same path: send a now-playing action line, send a command line, show a notification, then close
 * the dialog and return to song selection through DisposeSprites.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Sprites;
using Fields = osu.Graphics.Sprites.FieldTypes;
using Origins = osu.Graphics.Sprites.OriginTypes;
using osu.Graphics.UserInterface;
using osu.GameplayElements.Beatmaps;
using osu.GameModes.Edit;
using osu.GameModes.Play.Rulesets.Mania;
using osu.Online.Social;
using osu_common;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;
using osu_common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace osu.Online
{
	/// <summary>
	/// Dialog state is per instance: the button coordinates below are overwritten by Display, so
	/// they reflect the status seen on the last Display call.
	/// </summary>
	class BeatmapRankingDialog : pDialog
	{
		/// <summary>
		/// Stored from the constructor alongside channel.
		/// </summary>
		int RequestedMap;

		const int txtY = 35;

		/// <summary>
		/// Every button starts at Y -500. Display moves only the buttons that suit the current
		/// status to rows 105 and 145, and the rest stay at -500, away from the visible rows.
		/// </summary>
		private int RankMapX = (170);
		private int RankMapY = (-500);

		private int LoveMapX = (170);
		private int LoveMapY = (-500);

		private int UnrankMapX = (170);
		private int UnrankMapY = (-500);

		/// <summary>
		/// Set-level buttons share the single-map rows but sit in a second column at X 500, while
		/// map-level buttons sit at X 170.
		/// </summary>
		private int RankSetX = (500);
		private int RankSetY = (-500);

		private int LoveSetX = (500);
		private int LoveSetY = (-500);

		private int UnrankSetX = (500);
		private int UnrankSetY = (-500);

		List<pText> descriptionTexts;
		Channel channel;

		public BeatmapRankingDialog(int RequestedMap, Channel channel)
			: base("Manage Beatmap", false)
		{
			this.RequestedMap = RequestedMap;
			this.channel = channel;
		}

		internal override void Display()
		{
			// The list is rebuilt on every Display so that only this call's labels are measured
			// for alignment.
			descriptionTexts = new List<pText>();

			currentVerticalSpace = 300;

			int textHeight = txtY;

			pText pt = new pText("Currently selected beatmap:", 15, new Vector2(3, textHeight), .92f, true, Color.White) { Field = Fields.TopCentre, Origin = Origins.TopCentre };
			descriptionTexts.Add(pt);
			spriteManager.Add(pt);

			pt = new pText("Current map status:", 15, new Vector2(-47, textHeight + 30), .92f, true, Color.White) { Field = Fields.TopCentre, Origin = Origins.TopCentre };
			descriptionTexts.Add(pt);
			spriteManager.Add(pt);

			// Labels are right-aligned against the widest one. For example, with widths 180 and
			// 140, biggestText is 180 and the shorter label moves 40 to the right.
			int biggestText = descriptionTexts.Max(e => (int)e.MeasureText().X);

			descriptionTexts.ForEach(e => e.MoveToX(e.CurrentPosition.X + (biggestText - e.MeasureText().X), 0, EasingTypes.None));

			float maxEntryWidth = biggestText;
			int maxEntryStart = biggestText;

			// Each value sits 15 below its label: the title at txtY+15 and the status at txtY+45.
			pt = new pText(BeatmapManager.Current.DisplayTitleFull, 15, new Vector2(3, textHeight + 15), .92f, true, Color.White) { Field = Fields.TopCentre, Origin = Origins.TopCentre, TextBold = true };
			spriteManager.Add(pt);
			pt = new pText(BeatmapManager.Current.SubmissionStatus.ToString(), 15, new Vector2(3, textHeight + 45), .92f, true, Color.White) { Field = Fields.TopCentre, Origin = Origins.TopCentre, TextBold = true };
			spriteManager.Add(pt);

			// The status picks the two visible actions. Pending shows rank at 105 and love at 145.
			// Loved shows rank at 105 and unrank at 145. Ranked or Approved shows love at 105 and
			// unrank at 145. Any other status leaves all six buttons at -500.
			if (BeatmapManager.Current.SubmissionStatus == SubmissionStatus.Pending)
			{
				RankMapY = (105);
				LoveMapY = (145);
				RankSetY = (105);
				LoveSetY = (145);
			}
			else if (BeatmapManager.Current.SubmissionStatus == SubmissionStatus.Loved)
			{
				RankMapY = (105);
				RankSetY = (105);
				UnrankMapY = (145);
				UnrankSetY = (145);
			}
			else if (BeatmapManager.Current.SubmissionStatus == SubmissionStatus.Ranked || BeatmapManager.Current.SubmissionStatus == SubmissionStatus.Approved)
			{
                LoveMapY = (105);
				LoveSetY = (105);
				UnrankMapY = (145);
				UnrankSetY = (145);
			}

			// All six buttons are always created and added. Only their Y position from the status
			// chain decides which ones appear.
			pButton sprite_RankMap = new pButton("Rank Current Beatmap", new Vector2(RankMapX, RankMapY), new Vector2(200f, 35f), 1f, Color.LightSteelBlue, new EventHandler(RankMapClick), true, false, 15) { SoundsEnabled = false, ToolTip = "Rank Current Beatmap" };
			spriteManager.Add(sprite_RankMap.SpriteCollection);

			pButton sprite_LoveMap = new pButton("Love Current Beatmap", new Vector2(LoveMapX, LoveMapY), new Vector2(200f, 35f), 1f, Color.LightPink, new EventHandler(LoveMapClick), true, false, 15) { SoundsEnabled = false, ToolTip = "Love Current Beatmap" };
			spriteManager.Add(sprite_LoveMap.SpriteCollection);

			pButton sprite_UnRankMap = new pButton("Unrank Current Beatmap", new Vector2(UnrankMapX, UnrankMapY), new Vector2(200f, 35f), 1f, Color.Gray, new EventHandler(UnRankMapClick), true, false, 15) { SoundsEnabled = false, ToolTip = "Unrank Current Beatmap" };
			spriteManager.Add(sprite_UnRankMap.SpriteCollection);

			pButton sprite_RankSet = new pButton("Rank Set", new Vector2(RankSetX, RankSetY), new Vector2(200f, 35f), 1f, Color.LightSteelBlue, new EventHandler(RankSetClick), true, false, 15) { SoundsEnabled = false, ToolTip = "Rank Current Beatmap" };
			spriteManager.Add(sprite_RankSet.SpriteCollection);

			pButton sprite_LoveSet = new pButton("Love Set", new Vector2(LoveSetX, LoveSetY), new Vector2(200f, 35f), 1f, Color.LightPink, new EventHandler(LoveSetClick), true, false, 15) { SoundsEnabled = false, ToolTip = "Love Set" };
			spriteManager.Add(sprite_LoveSet.SpriteCollection);

			pButton sprite_UnRankSet = new pButton("Unrank Set", new Vector2(UnrankSetX, UnrankSetY), new Vector2(200f, 35f), 1f, Color.Gray, new EventHandler(UnRankSetClick), true, false, 15) { SoundsEnabled = false, ToolTip = "Unrank Set" };
			spriteManager.Add(sprite_UnRankSet.SpriteCollection);

			base.Display();
		}

		/// <summary>
		/// All six click handlers share one shape and differ only in the command text and the
		/// notification. Keep them in step when you change one.
		/// </summary>
		public void RankMapClick(object sender, EventArgs e)
		{
			string target = "AldelinBot";
			string value = "!map rank map";
			// The now-playing string from ChatEngine is cut after its first four characters and
			// wrapped in \x0001 as a CTCP ACTION line. Substring(4) needs a string at least four
			// characters long.
			string baseMessage = Social.ChatEngine.GenerateNowPlayingString(null);
			baseMessage = "\x0001" + "ACTION " + baseMessage.Substring(4) + "\x0001";

			// Two requests go out in order to the same bot target: first the action line that
			// names the current map, then the command. Both go as private messages.
			BanchoClient.SendRequest(RequestType.Osu_SendIrcMessagePrivate, new bMessage(null, target, baseMessage));
			BanchoClient.SendRequest(RequestType.Osu_SendIrcMessagePrivate, new bMessage(null, target, value));

			// The notification is shown as soon as both requests are queued, not in response to
			// any reply from the server.
			NotificationManager.ShowMessage("This beatmap has been ranked.", Color.Cyan, 3000);
			DisposeSprites();
		}

		public void LoveMapClick(object sender, EventArgs e)
		{
			string target = "AldelinBot";
			string value = "!map love map";
			string baseMessage = Social.ChatEngine.GenerateNowPlayingString(null);
			baseMessage = "\x0001" + "ACTION " + baseMessage.Substring(4) + "\x0001";

			BanchoClient.SendRequest(RequestType.Osu_SendIrcMessagePrivate, new bMessage(null, target, baseMessage));
			BanchoClient.SendRequest(RequestType.Osu_SendIrcMessagePrivate, new bMessage(null, target, value));

			NotificationManager.ShowMessage("This beatmap has been loved.", Color.Pink, 3000);
			DisposeSprites();
		}

		public void UnRankMapClick(object sender, EventArgs e)
		{
			string target = "AldelinBot";
			string value = "!map unrank map";
			string baseMessage = Social.ChatEngine.GenerateNowPlayingString(null);
			baseMessage = "\x0001" + "ACTION " + baseMessage.Substring(4) + "\x0001";

			BanchoClient.SendRequest(RequestType.Osu_SendIrcMessagePrivate, new bMessage(null, target, baseMessage));
			BanchoClient.SendRequest(RequestType.Osu_SendIrcMessagePrivate, new bMessage(null, target, value));

			NotificationManager.ShowMessage("This beatmap has been unranked.", Color.Gray, 3000);
			DisposeSprites();
		}

		public void RankSetClick(object sender, EventArgs e)
		{
			string target = "AldelinBot";
			string value = "!map rank set";
			string baseMessage = Social.ChatEngine.GenerateNowPlayingString(null);
			baseMessage = "\x0001" + "ACTION " + baseMessage.Substring(4) + "\x0001";

			BanchoClient.SendRequest(RequestType.Osu_SendIrcMessagePrivate, new bMessage(null, target, baseMessage));
			BanchoClient.SendRequest(RequestType.Osu_SendIrcMessagePrivate, new bMessage(null, target, value));

			NotificationManager.ShowMessage("This beatmap set has been ranked.", Color.LightCyan, 3000);
			DisposeSprites();
		}

		public void LoveSetClick(object sender, EventArgs e)
		{
			string target = "AldelinBot";
			string value = "!map love set";
			string baseMessage = Social.ChatEngine.GenerateNowPlayingString(null);
			baseMessage = "\x0001" + "ACTION " + baseMessage.Substring(4) + "\x0001";

			BanchoClient.SendRequest(RequestType.Osu_SendIrcMessagePrivate, new bMessage(null, target, baseMessage));
			BanchoClient.SendRequest(RequestType.Osu_SendIrcMessagePrivate, new bMessage(null, target, value));

			NotificationManager.ShowMessage("This beatmap set has been loved.", Color.Pink, 3000);
			DisposeSprites();
		}

		public void UnRankSetClick(object sender, EventArgs e)
		{
			string target = "AldelinBot";
			string value = "!map unrank set";
			string baseMessage = Social.ChatEngine.GenerateNowPlayingString(null);
			baseMessage = "\x0001" + "ACTION " + baseMessage.Substring(4) + "\x0001";

			BanchoClient.SendRequest(RequestType.Osu_SendIrcMessagePrivate, new bMessage(null, target, baseMessage));
			BanchoClient.SendRequest(RequestType.Osu_SendIrcMessagePrivate, new bMessage(null, target, value));

			NotificationManager.ShowMessage("This beatmap set has been unranked.", Color.Gray, 1000);
			DisposeSprites();
		}

		/// <summary>
		/// Teardown for every handler: disposes this dialog's sprites and the dialog itself, then
		/// switches the game to song selection.
		/// </summary>
		public void DisposeSprites()
		{ 		
			// The work runs 200 ms later on the game scheduler, not inside the click handler that
			// is still running.
			GameBase.Scheduler.AddDelayed(delegate
			{
				spriteManager.Dispose();
				Dispose();
				GameBase.ChangeMode(OsuModes.SelectPlay);                
			}, 200);
		}
	}
}
