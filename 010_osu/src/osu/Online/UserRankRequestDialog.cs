/*
 * Shows a player dialog that displays the selected beatmap's title and status and offers one
 * action, sending a rank request. Display lays out right-aligned labels with their values beside
 * them, then adds a send option and a cancel option. The send option and the Enter key both end in
 * OnRequestClick, which hands the work to a new RankRequest.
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
using osu.Localisation;
using osu_common;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;
using osu_common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace osu.Online
{
	class UserRankRequestDialog : pDialog
	{
		int RequestedMap;

		pDropdown RankRequestStatusDropDown;
		pDropdown RankRequestSetOrMapDropDown;

		List<pText> descriptionTexts;
		Channel channel;

		public UserRankRequestDialog(int RequestedMap, Channel channel)
			: base("Map Rank Request", false)
		{
			this.RequestedMap = RequestedMap;
			this.channel = channel;
		}

		/// <summary>
		/// Only Return is forwarded. Its Windows Forms key code has the same numeric value as the
		/// XNA Enter key, so the cast reaches the Enter branch of HandleKey.
		/// </summary>
		void InputControl_OnKey(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Return)
				HandleKey((Microsoft.Xna.Framework.Input.Keys)e.KeyCode);
		}

		public override bool HandleKey(Microsoft.Xna.Framework.Input.Keys key)
		{
			// Enter sends the request and then still falls through to the base handler, so the
			// base dialog's own Enter handling also runs.
			if (key == Microsoft.Xna.Framework.Input.Keys.Enter)
				OnRequestClick(this, null);
			return base.HandleKey(key);
		}

		public void OnRequestClick(object sender, EventArgs e)
		{		
			// A fresh RankRequest is made on every send. Repeated clicks or Enter presses each
			// send their own pair of messages.
			RankRequest rr = new RankRequest();
			rr.Send();
		}

		internal override void Display()
		{
			descriptionTexts = new List<pText>();

			currentVerticalSpace = 300;

			// Labels are anchored at X -225 from the centre with a top-left origin, then shifted
			// right so they end at the same X.
			int textX = -225;
			Fields txtField = Fields.Centre;

			pText pt = new pText("Map requested for rank:", 15, new Vector2(textX, -100), .92f, true, Color.White) { Field = txtField, Origin = Origins.TopLeft };
			descriptionTexts.Add(pt);
			spriteManager.Add(pt);

			pt = new pText("Current map status:", 15, new Vector2(textX, -80), .92f, true, Color.White) { Field = txtField, Origin = Origins.TopLeft };
			descriptionTexts.Add(pt);
			spriteManager.Add(pt);

			int biggestText = descriptionTexts.Max(e => (int)e.MeasureText().X);

			descriptionTexts.ForEach(e => e.MoveToX(e.CurrentPosition.X + (biggestText - e.MeasureText().X), 0, EasingTypes.None));

			float maxEntryWidth = biggestText;
			// Values start 5 past the widest label's right edge, then 1 to the left at placement.
			// For example, a widest label of 160 gives -225+160+5 = -60, so the values sit at X
			// -61.
			int maxEntryStart = textX + biggestText + 5;

			pt = new pText(BeatmapManager.Current.DisplayTitleFull, 15, new Vector2(maxEntryStart - 1, -100), .92f, true, Color.White) { Field = txtField, Origin = Origins.TopLeft, TextBold = true };
			spriteManager.Add(pt);
			pt = new pText(BeatmapManager.Current.SubmissionStatus.ToString(), 15, new Vector2(maxEntryStart - 1, -80), .94f, true, Color.White) { Field = txtField, Origin = Origins.TopLeft, TextBold = true };
			spriteManager.Add(pt);		

			#region Hacky
			// The send option calls the same OnRequestClick as the Enter key.
			AddOption("Send Rank Request", Color.Red, new EventHandler(OnRequestClick), true);
			AddCancel(LocalisationManager.GetString(OsuString.CmdCancel), Color.LightGray, null);
			#endregion
			base.Display();
		}		
	}
}
