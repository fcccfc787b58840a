/*
 * Shows a dialog for reporting a user: a right-aligned column of three labels, the reported user's
 * name beside them, a dropdown of reasons and a free-text box for details. Display builds every
 * control, so it has to run before OnReportClick, which reads the dropdown and the text box. A
 * report is sent when the red send option is chosen or when Enter is pressed, either through the
 * dialog's key handling or through the text box's key event. The report carries the user and
 * channel passed to the constructor.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using Fields = osu.Graphics.Sprites.FieldTypes;
using Origins = osu.Graphics.Sprites.OriginTypes;
using osu.Graphics.UserInterface;
using osu.Helpers;
using osu.Input;
using osu.Online.Drawable;
using osu.Online.Social;
using osu.Localisation;
using osu_common.Helpers;
using GeckoEngine.Helpers;
using Microsoft.Xna.Framework.Input;
using System.Linq;
using sKeys = System.Windows.Forms.Keys;

namespace osu.Online
{
    internal sealed class UserReportDialog : pDialog
    {
        private User reportedUser;
        private Channel channel;
        
        private pDropdown reportReason;
        private pTextBox reportReasonInfo;
        
        List<pText> descriptionTexts;

        public UserReportDialog(User reportedUser, Channel channel) : base(LocalisationManager.GetString(OsuString.UserReportDialog_Title), false)
        {
            this.reportedUser = reportedUser;
            this.channel = channel;
        }
        
        internal override void Display()
        {
            descriptionTexts = new List<pText>();
            
            currentVerticalSpace = 300;

            // The column spans 450 units from x, which matches the 450 used for widthRemaining
            // below.
            var x = -225; // hacky solution to make all the dialog elements align 
            var fieldSmall = Fields.Centre;
            var reportedText = new pText(LocalisationManager.GetString(OsuString.UserReportDialog_ReportedUser), 15, new Vector2(x, -100), 0.92f, true, Color.White) { Field = fieldSmall, Origin = Origins.TopLeft };
            descriptionTexts.Add(reportedText);
            spriteManager.Add(reportedText);
            
            var reasonText = new pText(LocalisationManager.GetString(OsuString.UserReportDialog_SelectReason), 15, new Vector2(x, -70), 0.92f, true, Color.White) { Field = fieldSmall, Origin = Origins.TopLeft };
            descriptionTexts.Add(reasonText);
            spriteManager.Add(reasonText);
            
            var infoText = new pText(LocalisationManager.GetString(OsuString.UserReportDialog_AdditionalInfo), 15, new Vector2(x, -40), 0.92f, true, Color.White) { Field = fieldSmall, Origin = Origins.TopLeft };
            descriptionTexts.Add(infoText);
            spriteManager.Add(infoText);
            
            var biggestText = descriptionTexts.Max(e => (int)e.MeasureText().X); // find the widest text
            // Each label moves right by the difference between its width and the widest, so all
            // right edges meet at x + biggestText. With widths 120 and 80, the shorter label moves
            // 40 to the right.
            descriptionTexts.ForEach(e => e.MoveToX(e.CurrentPosition.X + (biggestText - e.MeasureText().X), 0)); // move all texts accordingly

            // Controls start 5 past the label column and fill what is left of the 450. With
            // biggestText = 120, xMore is -100 and the controls get a width of 330.
            var widthRemaining = 450 - biggestText;
            var xMore = x + biggestText + 5;

            var reportedUserName = new pText(reportedUser.Name, 15, new Vector2(xMore - 1, -100), 0.92f, true, Color.White) { TextBold = true, Field = fieldSmall, Origin = Origins.TopLeft };
            spriteManager.Add(reportedUserName);

            reportReason = new pDropdown(null, string.Empty, new Vector2(xMore, -70), widthRemaining, 0.96f);
            reportReason.AddOption(LocalisationManager.GetString(OsuString.UserReportDialog_ReasonSpamming), Reasons.Spam);
            reportReason.AddOption(LocalisationManager.GetString(OsuString.UserReportDialog_ReasonInsults), Reasons.Insults);
            reportReason.AddOption(LocalisationManager.GetString(OsuString.UserReportDialog_ReasonFoulPlay), Reasons.Cheating);
            reportReason.AddOption(LocalisationManager.GetString(OsuString.UserReportDialog_ReasonUnwantedContent), Reasons.UnwantedContent);
            reportReason.AddOption(LocalisationManager.GetString(OsuString.UserReportDialog_ReasonNonsense), Reasons.Nonsense);
            reportReason.AddOption(LocalisationManager.GetString(OsuString.UserReportDialog_ReasonOther), Reasons.Other);
            // Preselects Spam so a reason is set even if the list is never opened. OnReportClick
            // casts SelectedObject straight to Reasons.
            reportReason.SetSelected(Reasons.Spam, true);
            
            // The dropdown shares the dialog's sprite manager, and its sprites get the same Field
            // as the labels so they position in the same space.
            reportReason.spriteManager = spriteManager;
            reportReason.SpriteCollection.ForEach(s => s.Field = fieldSmall); 
            reportReason.spriteMainBox.BorderColour = ColourHelper.Darken(reportReason.HighlightColour, 0.2f);
            reportReason.spriteMainBox.BorderWidth = 1;
            
            spriteManager.Add(reportReason.SpriteCollection);
            
            reportReasonInfo = new pTextBox(string.Empty, 15, new Vector2(xMore, -40), widthRemaining, 0.92f, false);
            reportReasonInfo.SpriteCollection.ForEach(s => s.Field = fieldSmall);
            // Focus sends typing to the details box. Its OnKey handler lets Return submit the
            // report while the box holds the keyboard.
            reportReasonInfo.Focus(true);
            reportReasonInfo.InputControl.OnKey += InputControl_OnKey;
            
            spriteManager.Add(reportReasonInfo.SpriteCollection);
            
            AddOption(LocalisationManager.GetString(OsuString.UserReportDialog_SendReport), Color.Red, OnReportClick, true);
            AddCancel(LocalisationManager.GetString(OsuString.General_Cancel));
            
            // Runs after all sprites and options are added, so the base dialog shows the complete
            // layout.
            base.Display();
        }

        protected override void Dispose(bool disposing)
        {
            // The null checks cover a dialog disposed without Display having run, in which case
            // neither control exists.
            reportReasonInfo?.Dispose();
            reportReason?.Dispose();
            base.Dispose(disposing);
        }

        private void InputControl_OnKey(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == sKeys.Return)
                HandleKey((Microsoft.Xna.Framework.Input.Keys)e.KeyCode);
        }

        public override bool HandleKey(Keys key)
        {
            if (key == Keys.Enter) 
                OnReportClick(this, null);
            
            return base.HandleKey(key);
        }

        public void OnReportClick(object sender, System.EventArgs e)
        {
            // Reads the current dropdown choice and the raw text box contents at send time. Empty
            // details are passed through as an empty string.
            var report = new Report(reportedUser, channel, (Reasons)reportReason.SelectedObject, reportReasonInfo.Text);
            report.Send();
        }
    }
}
