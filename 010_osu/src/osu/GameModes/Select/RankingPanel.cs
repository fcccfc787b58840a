/*
 * Shows a dialog where a user can change a beatmap set's online status and edit its offset, tags,
 * genre, language and display title. The constructor builds the header and input controls, then
 * starts a chain of API calls: a checksum lookup of the first difficulty, a set metadata request,
 * the nomination list, and finally a background thread that looks up every difficulty's status.
 * That thread counts statuses into shared fields and hands all sprite work back to the game thread
 * through GameBase.Scheduler, where FinalizeStatusUI chooses which action buttons to show from
 * those counters and the nomination flags. Each action button sends blocking requests, reports the
 * result as a notification and closes the dialog. Close clears the ConfigManager ranking-panel
 * values that FinalizeStatusUI reads back into the inputs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.GameplayElements.Beatmaps;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Renderers;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using Titanic.API.Constants;
using Titanic.API.Models;
using Titanic.API.Requests;
using Newtonsoft.Json;
using System.Net;
using osu_common;
using System.IO;
using osu.Configuration;
using System.Linq;
using osu_common.Helpers;
using TextAlignment = Zallevan.Engine.Graphics.Font.TextAlignment;

namespace osu.GameModes.Select
{
    /// <summary>
    /// A pDialog whose contents are built in two stages: input controls at construction, and
    /// status-dependent buttons only after all lookups finish.
    /// </summary>
    class RankingPanel : pDialog
    {
        /// <summary>
        /// Status label that shows a loading message until FinalizeStatusUI replaces its text and
        /// colour with the set's status.
        /// </summary>
        private pText BeatmapStats;
        private IDropdown genre;
        private IDropdown language;
        /// <summary>
        /// The offset slider and offsetText mirror each other: slider changes write the floored
        /// value into the box, and integer text in the box moves the slider.
        /// </summary>
        private pSliderBar offsetBar;
        private pTextBox offsetText;
        private pTextBox displayTitleText;
        private pTextBox tagsText;
        private pSprite spinner;
        /// <summary>
        /// Filled by NominationSuccess from the nomination list; if that request fails or never
        /// runs, these keep their initial values and FinalizeStatusUI treats the set as not
        /// nominated.
        /// </summary>
        private int totalNominations = 0;
        private int beatmapLength = 0;
        /// <summary>
        /// True only when there is exactly one nomination; two or more set enoughNominations
        /// instead, so the two flags are never both true.
        /// </summary>
        private bool wasNominated = false;
        private bool enoughNominations = false;
        private bool hasUserNominated = false;
        /// <summary>
        /// Comma-separated names of nominators whose User is not null, shown under the status text.
        /// </summary>
        private string nominationNames;

        // for the visual editor
        private string bgPath;

        /// <summary>
        /// Every request reads index 0, so this list must hold at least one difficulty.
        /// </summary>
        internal List<Beatmap> BeatmapSet;
        /// <summary>
        /// Display title sent by UpdateMetadataOnClick; set from the server response or from the
        /// ConfigManager value, not read back from displayTitleText.
        /// </summary>
        string displayTitle = "";

        // Status stuff
        int Total;
        /// <summary>
        /// These per-status counters, with Total, are reset in StartBeatmapStatusLoad, incremented
        /// on the lookup thread and read by FinalizeStatusUI on the game thread afterwards.
        /// </summary>
        int Ranked;
        int Approved;
        int Loved;
        int Qualified;
        int Nominated;
        int Pending;
        int Graveyard;
        int WIP;
        int Unsubmitted;
        /// <summary>
        /// Collects the per-difficulty labels added after the status lookups.
        /// </summary>
        private List<pText> BeatmapTexts = new List<pText>();

        /// <summary>
        /// Places a label at the dialog's current height, shifted by the scaled window offset less
        /// 30, then advances CurrentHeight by the given spacing; for x = 320 the label sits at 290
        /// plus the offset.
        /// </summary>
        private pText AddText(string Text, int x, int IncreaseVerticalSpacingBy, float size, bool center, Color c)
        {
            pText t = new pText(Text, size, new Vector2(x + GameBase.WindowOffsetXScaled - 30, CurrentHeight), 1f, true, c);

            if (center)
            {
                t.TextAlignment = TextAlignment.Centre;
            }

            CurrentHeight += IncreaseVerticalSpacingBy;
            SpriteCollection.Add(t);
            return t;
        }

        /// <summary>
        /// Variant with fixed bounds and white text that cuts long text: a 50-character artist
        /// keeps its first 40 characters and gets "[...]" appended, 45 characters in all.
        /// </summary>
        private void AddText(string Text, int x, int IncreaseVerticalSpacingBy, float size, Vector2 bounds, bool center)
        {
            const int MaxChars = 40;
            if (Text.Length > MaxChars)
            {
                Text = Text.Substring(0, MaxChars) + "[...]";
            }

            pText t = new pText(Text, size, new Vector2(x + GameBase.WindowOffsetXScaled - 30, CurrentHeight), bounds, 1f, true, Color.White, false);

            if (center)
            {
                t.TextAlignment = TextAlignment.Centre;
            }

            CurrentHeight += IncreaseVerticalSpacingBy;
            SpriteCollection.Add(t);
        }

        /// <summary>
        /// Builds a clickable skin-background button with a black centred label on top; the
        /// background fades to a brighter colour on hover and back over 200 ms when the hover ends.
        /// </summary>
        private void AddButton(string Text, Vector2 position, EventHandler onClick, string Tooltip, float textsize, Vector2 buttonscale, Color c)
        {
            pSprite background = new pSprite(SkinManager.Load(@"menu-button-background"), FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game, position, 0.99f, true, c);

            background.OnClick += onClick;
            background.IsClickable = true;

            // Each channel is raised by 80 and clamped at 255, so the close button colour (255,
            // 175, 134) brightens to (255, 255, 214).
            Color PressedColour = new Color((byte)Math.Min(c.R + 80, 255), (byte)Math.Min(c.G + 80, 255), (byte)Math.Min(c.B + 80, 255));

            background.CurrentColour = c;
            background.StartColour = c;
            background.HoverEffect = new Transformation(c, PressedColour, 0, 200);
            background.HoverLostEffects = new List<Transformation>() { new Transformation(PressedColour, c, 0, 200) };

            background.ToolTip = Tooltip;
            background.UseVectorScale = true;
            background.VectorScale = buttonscale;

            pText button = new pText(Text, 20.0f * textsize, position, Vector2.Zero, 1.0f, true, Color.Black, false);
            button.OriginType = OriginTypes.Centre;

            SpriteCollection.Add(background);
            SpriteCollection.Add(button);
        }


        /// <summary>
        /// Same button as the overload above, but hands back the background and label so the caller
        /// can hide or show them later.
        /// </summary>
        private void AddButton(string text, Vector2 position, EventHandler onClick, string tooltip, float textSize, Vector2 buttonScale, Color c, out pSprite background, out pText label)
        {
            background = new pSprite(SkinManager.Load(@"menu-button-background"), FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game, position, 0.99f, true, c);

            background.OnClick += onClick;
            background.IsClickable = true;

            Color PressedColour = new Color(
                (byte)Math.Min(c.R + 80, 255),
                (byte)Math.Min(c.G + 80, 255),
                (byte)Math.Min(c.B + 80, 255)
            );

            background.StartColour = c;
            background.CurrentColour = c;
            background.HoverEffect = new Transformation(c, PressedColour, 0, 200);
            background.HoverLostEffects = new List<Transformation>() { new Transformation(PressedColour, c, 0, 200) };

            background.ToolTip = tooltip;
            background.UseVectorScale = true;
            background.VectorScale = buttonScale;

            label = new pText(text, 20.0f * textSize, position, Vector2.Zero, 1.0f, true, Color.Black, false);
            label.OriginType = OriginTypes.Centre;

            SpriteCollection.Add(background);
            SpriteCollection.Add(label);
        }

        /// <summary>
        /// The constructor builds everything at once and starts loading, so Beatmaps must be
        /// non-empty before this runs.
        /// </summary>
        internal RankingPanel(string title, bool modeSpecific, List<Beatmap> Beatmaps)
            : base(title, modeSpecific, false)
        {
            BeatmapSet = Beatmaps;
            InitializePanel();
        }

        /// <summary>
        /// Adds the header, the metadata inputs, the loading label and the spinner, then starts the
        /// request chain; status buttons are added later by FinalizeStatusUI.
        /// </summary>
        private void InitializePanel()
        {
            #region Header

            //Line 1
            AddTextCenter(@"brarovio! Ranking Panel", 0, 24);

            //Line 2
            string stats = string.Format(@"Mapset by {0}", BeatmapSet[0].Creator);

            //Line 3+4 (Wrapable)
            AddText(BeatmapSet[0].Artist, 24, 24, 14, new Vector2(280 + GameBase.WindowOffsetXScaled - 30, 24), true);

            //Line 5
            AddText(BeatmapSet[0].Title, 24, 24, 14, new Vector2(280 + GameBase.WindowOffsetXScaled - 30, 24), true);

            //Line 6
            AddText(stats, 24, 48, 14, new Vector2(280 + GameBase.WindowOffsetXScaled - 30, 24), true);

            // add close button
            AddButton("Close", new Vector2(53, 25), CloseOnClick, "Close", 0.75f, new Vector2(.2f, .42f), new Color(255, 175, 134, 0));
            #endregion

            #region Beatmap Loading (Status, Offset Bar, DisplayTitle, Tags, Language, Genre)

            // Left edge for the input controls, while their header labels sit at x = 30.
            int ddpos = 100;

            // Slider range is -100 to 100, starting at 0.
            offsetBar = new pSliderBar(spriteManager, -100, 100, 0, new Vector2(ddpos + GameBase.WindowOffsetXScaled - 30 + 40, 230), 160, pSliderBar.SliderColorScheme.White, pSliderBar.ImageStyle.SeekbarOver, null, 1);

            offsetBar.SpriteCollection.ForEach(e => { e.Depth += 1; });

            // Floors the slider value and formats it culture-independently, so 12.7 shows as "12"
            // and -3.2 as "-4".
            offsetBar.ValueChanged += delegate (object sender, EventArgs args)
            {
                pSliderBar s = (pSliderBar)sender;
                offsetText.Text = Math.Floor(s.current).ToString(System.Globalization.CultureInfo.InvariantCulture);
            };
            // The initial text is replaced with the set's offset once the set metadata request
            // succeeds, and again by a stored ConfigManager offset if one is non-zero.
            offsetText = new pTextBox(@"123", 12, new Vector2(ddpos + GameBase.WindowOffsetXScaled - 30, 225), 32f, 0.95f);
            // Text that is not a whole number, such as "" or "-", is ignored and leaves the slider
            // where it was.
            offsetText.OnChange += delegate (pTextBox sender, bool _)
            {
                int val;
                if (Int32.TryParse(sender.Text, out val))
                {
                    offsetBar.SetValue(val, false);
                }
            };
            // Commit repeats the change handler so the slider also matches the text when editing
            // ends.
            offsetText.OnCommit += delegate (pTextBox sender, bool _)
            {
                int val;
                if (Int32.TryParse(sender.Text, out val))
                {
                    offsetBar.SetValue(val, false);
                }
            };
            // The textbox's sprites join the dialog's collection so they are shown and hidden with
            // it.
            SpriteCollection.AddRange(offsetText.SpriteCollection);


            pText offsetHeader = new pText(@"Offset:", 12, new Vector2(30 + GameBase.WindowOffsetXScaled - 30, 222), new Vector2(200, 40), 0.95f, true, Color.White);
            offsetHeader.TextAlignment = TextAlignment.Left;
            SpriteCollection.Add(offsetHeader);

            // Tags box widens from 200 to 500 while focused; FinalizeStatusUI hides the Update
            // Metadata button during that focus.
            tagsText = new pTextBox(@"", 12, new Vector2(ddpos + GameBase.WindowOffsetXScaled - 30, 290), 200f, 0.95f);
            SpriteCollection.AddRange(tagsText.SpriteCollection);

            tagsText.ExpandOnFocus = true;
            tagsText.FocusedLength = 500;
            tagsText.UnfocusedLength = 200;
            pText tagsHeader = new pText(@"Tags:", 12, new Vector2(30 + GameBase.WindowOffsetXScaled - 30, 290), new Vector2(182, 20), 0.95f, true, Color.White);
            tagsHeader.TextAlignment = TextAlignment.Left;
            SpriteCollection.Add(tagsHeader);

            // instantiate display title textbox
            displayTitleText = new pTextBox(displayTitle.ToString(), 12, new Vector2(30, 250), 200f, 0.95f);

            // Genre and language share this header row at y = 200 with their dropdowns to its
            // right.
            pText genreLanguageHeader = new pText(@"Genre/Lang:", 12, new Vector2(30 + GameBase.WindowOffsetXScaled - 30, 200), new Vector2(182, 20), 0.95f, true, Color.White);
            genreLanguageHeader.TextAlignment = TextAlignment.Left;
            SpriteCollection.Add(genreLanguageHeader);

            // Each option pairs a label with a BeatmapGenre value; UpdateMetadataOnClick casts the
            // selected value to int for the request.
            genre = DropdownFactory.Create(DropdownStyle.ClassicPreferred, spriteManager, "Genre", new Vector2(100 + GameBase.WindowOffsetXScaled - 30, 200), 75, 2f, false, false);
            genre.AddOption("Any", BeatmapGenre.Any);
            genre.AddOption("Unspecified", BeatmapGenre.Unspecified);
            genre.AddOption("VideoGame", BeatmapGenre.VideoGame);
            genre.AddOption("Anime", BeatmapGenre.Anime);
            genre.AddOption("Rock", BeatmapGenre.Rock);
            genre.AddOption("Pop", BeatmapGenre.Pop);
            genre.AddOption("Other", BeatmapGenre.Other);
            genre.AddOption("Novelty", BeatmapGenre.Novelty);
            genre.AddOption("HipHop", BeatmapGenre.HipHop);
            genre.AddOption("Electronic", BeatmapGenre.Electronic);
            genre.AddOption("Metal", BeatmapGenre.Metal);
            genre.AddOption("Classical", BeatmapGenre.Classical);
            genre.AddOption("Folk", BeatmapGenre.Folk);
            genre.AddOption("Jazz", BeatmapGenre.Jazz);

            // The offset slider sits just below the dropdowns, so it is disabled while the list is
            // open and enabled again on close, which keeps clicks on the list from also moving it.
            genre.OnDropdownOpened += (sender, e) =>
            {
                offsetBar.Enabled = false;
            };

            genre.OnDropdownClosed += (sender, e) =>
            {
                offsetBar.Enabled = true;
            };

            // Language options pair labels with BeatmapLanguage values, read back as int when
            // metadata is updated.
            language = DropdownFactory.Create(DropdownStyle.ClassicPreferred, spriteManager, "Language", new Vector2(205 + GameBase.WindowOffsetXScaled - 30, 200), 90, 2f, false, false);
            language.AddOption("Any", BeatmapLanguage.Any);
            language.AddOption("Unspecified", BeatmapLanguage.Unspecified);
            language.AddOption("English", BeatmapLanguage.English);
            language.AddOption("Japanese", BeatmapLanguage.Japanese);
            language.AddOption("Chinese", BeatmapLanguage.Chinese);
            language.AddOption("Instrumental", BeatmapLanguage.Instrumental);
            language.AddOption("Korean", BeatmapLanguage.Korean);
            language.AddOption("French", BeatmapLanguage.French);
            language.AddOption("German", BeatmapLanguage.German);
            language.AddOption("Swedish", BeatmapLanguage.Swedish);
            language.AddOption("Spanish", BeatmapLanguage.Spanish);
            language.AddOption("Italian", BeatmapLanguage.Italian);
            language.AddOption("Russian", BeatmapLanguage.Russian);
            language.AddOption("Polish", BeatmapLanguage.Polish);
            language.AddOption("Other", BeatmapLanguage.Other);

            // Same slider lock as for the genre dropdown.
            language.OnDropdownOpened += (sender, e) =>
            {
                offsetBar.Enabled = false;
            };

            language.OnDropdownClosed += (sender, e) =>
            {
                offsetBar.Enabled = true;
            };
            #endregion

            #region Beatmap Status & Nominator Text
            // Placed at the height reached after the header and replaced in FinalizeStatusUI.
            BeatmapStats = new pText(@"Loading Beatmap Information...", 18, new Vector2(24 + GameBase.WindowOffsetXScaled - 10, CurrentHeight), new Vector2(280, 240), 1, true, Color.White);
            BeatmapStats.TextAlignment = TextAlignment.Centre;
            SpriteCollection.Add(BeatmapStats);
            // Difficulty labels from the status lookup start at this height and grow downward from
            // it.
            CurrentHeight = 51;
            #endregion

            #region Loading Spinner

            // Create a spinner as the loading indicator
            spinner = osu.Graphics.UserInterface.pStatusDialog.CreateSpinner(Color.White);
            // The spinner runs on the audio clock and stays until FinalizeStatusUI removes it.
            spinner.OriginType = OriginTypes.Centre;
            spinner.Clock = ClockTypes.Audio;
            SpriteCollection.Add(spinner);
            #endregion

            #region Loading Beatmap Set Information

            // Start loading Information for the Beatmap

            StartDataLoad();
            #endregion
        }

        /// <summary>
        /// Looks up the first difficulty by checksum to learn the set id; success continues to the
        /// set metadata, failure skips nominations and goes straight to the status lookups.
        /// </summary>
        private void StartDataLoad()
        {
            // Use the lookup request to get the Beatmap ID and Beatmap Set ID
            BeatmapLookupRequest firstLookup = new BeatmapLookupRequest(BeatmapSet[0].BeatmapChecksum);
            firstLookup.Perform(GameBase.API, FirstLookupSuccess, FirstLookupError);
        }

        /// <summary>
        /// Both outcomes of the set request continue to the nomination load, so a metadata failure
        /// only leaves the inputs at their defaults.
        /// </summary>
        private void FirstLookupSuccess(BeatmapModel firstResponse)
        {
            // For the nominations, we need to lookup the Beatmap Set ID
            int BeatmapSetId = firstResponse.SetId;
            var setLookup = new BeatmapSetRequest(BeatmapSetId);
            setLookup.Perform(GameBase.API, setResponse =>
            {
                // Fills the inputs from the server; null tags or display title become empty text.
                offsetText.Text = setResponse.Offset.ToString();
                tagsText.Text = setResponse.Tags ?? "";
                displayTitle = setResponse.DisplayTitle ?? "";

                displayTitleText.Text = displayTitle;

                // Language and genre from set
                language.SetSelected(setResponse.Language, true);
                // The set's stored language and genre are selected in the dropdowns; stored
                // ConfigManager values can override them later.
                genre.SetSelected(setResponse.Genre, true);
                StartNominationLoad(firstResponse.SetId);
            },
            ex =>
            {
                NotificationManager.ShowMessage("Failed to load set metadata: " + ex.Message, Color.Red, 4000);
                StartNominationLoad(firstResponse.SetId);
            });
        }

        /// <summary>
        /// Without a set id there is nothing to query nominations for, so only the per-difficulty
        /// status lookups run.
        /// </summary>
        private void FirstLookupError(Exception ex)
        {
            NotificationManager.ShowMessage("Failed to lookup first beatmap: " + ex.Message, Color.Red, 4000);
            StartBeatmapStatusLoad();
        }

        /// <summary>
        /// Requests the nomination list for the set; success and failure both end in
        /// StartBeatmapStatusLoad.
        /// </summary>
        private void StartNominationLoad(int setId)
        {
            var nomLookup = new BeatmapNominationListRequest(setId);
            nomLookup.Perform(GameBase.API, NominationSuccess, NominationError);
        }

        /// <summary>
        /// Derives the nomination flags: 1 nomination sets wasNominated, 2 or more set
        /// enoughNominations, 0 sets neither.
        /// </summary>
        private void NominationSuccess(List<BeatmapNominationModel> nomResponse)
        {
            totalNominations = nomResponse.Count;
            wasNominated = (totalNominations == 1);
            enoughNominations = (totalNominations >= 2);

            hasUserNominated = false;
            // Falls back to 0 when no user is logged in.
            int currentUserId = GameBase.User?.Id ?? 0;

            nominationNames = "";
            foreach (var nom in nomResponse)
            {
                // Nominations without a User still count toward totalNominations but add no name.
                if (nom.User != null)
                {
                    if (nominationNames.Length > 0) nominationNames += ", ";
                    nominationNames += nom.User.Name;

                    // Check if this nomination is from the current user
                    if (nom.User.Id == currentUserId)
                    {
                        hasUserNominated = true;
                    }
                }
            }

            // once we know the beatmap set, find the longest diff so we can use the bg
            // as well as check if there are images to show
            beatmapLength = 0;
            // beatmapLength ends as the largest TotalLength, e.g. 120 for lengths 90, 120 and 100,
            // while bgPath keeps the path of the last difficulty in list order whose background
            // file exists.
            bgPath = "";
            for (int i = 0; i < BeatmapSet.Count; i++)
            {
                Beatmap b = BeatmapSet[i];
                if (b.TotalLength > beatmapLength)
                {
                    beatmapLength = b.TotalLength;
                }

                // Joins the set folder and the background file name with a backslash.
                string curBGPath = b.ContainingFolderAbsolute + "\\" + b.BackgroundImage;

                // double check for nulls
                if (curBGPath != null)
                {
                    if (File.Exists(curBGPath))
                    {
                        bgPath = curBGPath;
                    }
                }
            }

            // CHAINED REQUEST: now that nominations are loaded, go load beatmap statuses
            StartBeatmapStatusLoad();
        }

        /// <summary>
        /// The nomination flags keep their prior values, and the status lookups still run.
        /// </summary>
        private void NominationError(Exception ex)
        {
            // even if this fails, still try to load beatmap statuses
            StartBeatmapStatusLoad();
        }

        /// <summary>
        /// Counters are zeroed first because LookupStatuses only increments them.
        /// </summary>
        private void StartBeatmapStatusLoad()
        {
            // Reset counters
            Total = Ranked = Approved = Loved = Qualified = Pending = Graveyard = WIP = Unsubmitted = Nominated = 0;

            // Start lookup statuses to determine if Nomination is appropriate
            Thread lookupThread = new Thread(new ThreadStart(LookupStatuses));
            // A background thread does not keep the process alive on exit, and the lookups block
            // on each request.
            lookupThread.IsBackground = true;
            lookupThread.Start();
        }
        // builds the status UI from the counted difficulty statuses and nominations
        private void FinalizeStatusUI()
        {
            // all good edit stuff
            AddButton("Display Title Editor", new Vector2(170 + GameBase.WindowOffsetXScaled - 10, 265), delegate (object sender, EventArgs args)
            {
                GameBase.ShowDialog(new DisplayTitleEditor(displayTitle, beatmapLength, bgPath, this));
            },
    "Visual Editor for editing the Display Title", 0.75f, new Vector2(.35f, .42f), new Color(0, 255, 0, 0));

            // determine what to display based on the counted statuses
            string statusText;
            // Branch order matters: a set whose difficulties all share one status is caught first,
            // the nomination checks come before Pending, Graveyard and WIP, and mixed statuses
            // fall to the last branch. Three Pending difficulties with one nomination show the
            // nominated-once branch, not the Pending one.
            if (Total == 0)
            {
                statusText = @"Failed to load the status of this Beatmap Set!";
                BeatmapStats.TextColour = Color.Red;
            }
            else if (Total == Ranked)
            {
                statusText = @"This Beatmap Set is Ranked!";
                BeatmapStats.TextColour = Color.LightGreen;
                // Moves the height to the button row at 420 so the message sits where buttons
                // would be.
                CurrentHeight = 420;
                AddTextCenter(@"You cannot change the status of a Ranked Map!", 0, 24);
            }
            else if (Total == Approved)
            {
                statusText = @"This Beatmap Set is Approved!";
                BeatmapStats.TextColour = Color.Orange;
                CurrentHeight = 420;
                AddTextCenter(@"You cannot change the status of a Approved Map!", 0, 24);
            }
            else if (Total == Loved)
            {
                statusText = @"This Beatmap Set is Loved!";
                BeatmapStats.TextColour = Color.OrangeRed;
                CurrentHeight = 420;
                AddTextCenter(@"You cannot change the status of a Loved Map!", 0, 24);
            }
            else if (Total == Qualified)
            {
                statusText = @"This Beatmap Set is Qualified!";
                BeatmapStats.TextColour = Color.Yellow;
                // A fully Qualified set offers only the Disqualify action.
                AddButton("Disqualify", new Vector2(320 + GameBase.WindowOffsetXScaled, 420), DisqualifyOnClick, "Disqualifies a map if issues are Found", 1f, new Vector2(.3f, 1f), new Color(255, 0, 0, 0));
            }
            else if (enoughNominations)
            {
                statusText = @"This Beatmap Set has enough Nominations for a leaderboard!";
                BeatmapStats.TextColour = Color.Cyan;
                // If the current user already nominated, Bubble is left out and the other three
                // buttons shift left by 75, so Qualify moves from 245 to 170, Love from 395 to 320
                // and Bubble Pop from 545 to 470.
                if (!hasUserNominated)
                {
                    AddButton("Bubble", new Vector2(95 + GameBase.WindowOffsetXScaled, 420), BubbleOnClick, "Add Another Nomination", 1f, new Vector2(.275f, 1f), Color.Yellow);
                }
                AddButton("Qualify", new Vector2((hasUserNominated ? 170 : 245) + GameBase.WindowOffsetXScaled, 420), QualifyOnClick, "Qualify Map", 1f, new Vector2(.3f, 1f), new Color(0, 255, 255, 0));
                AddButton("Love", new Vector2((hasUserNominated ? 320 : 395) + GameBase.WindowOffsetXScaled, 420), LoveOnClick, "Love Map", 1f, new Vector2(.3f, 1f), new Color(255, 0, 200, 0));
                AddButton("Bubble Pop", new Vector2((hasUserNominated ? 470 : 545) + GameBase.WindowOffsetXScaled, 420), BubblePopOnClick, "Reset the Nominations if the map is not ready", 1f, new Vector2(.3f, 1f), new Color(255, 0, 0, 0));
            }
            else if (wasNominated)
            {
                statusText = @"This Beatmap Set has been Nominated once!";
                BeatmapStats.TextColour = Color.Cyan;
                if (!hasUserNominated)
                {
                    // With one nomination from someone else, Bubble adds the second; Bubble Pop
                    // sits at 450, or at 320 when the user's own nomination is the existing one.
                    AddButton("Bubble", new Vector2(190 + GameBase.WindowOffsetXScaled, 420), BubbleOnClick, "Second Nomination", 1f, new Vector2(.3f, 1f), Color.Yellow);
                }
                AddButton("Bubble Pop", new Vector2((hasUserNominated ? 320 : 450) + GameBase.WindowOffsetXScaled, 420), BubblePopOnClick, "Reset the Nominations if the map is not ready", 1f, new Vector2(.3f, 1f), new Color(255, 0, 0, 0));
            }
            else if (Total == Unsubmitted)
            {
                // Reached only when no nominations were counted and every difficulty fell into the
                // default case.
                statusText = @"This Beatmap Set is Unsubmitted...";
                BeatmapStats.TextColour = Color.Red;
                CurrentHeight = 420;
                AddTextCenter(@"You cannot Nominate unsubmitted Maps!", 0, 24);
            }
            else if (Total == Pending)
            {
                statusText = @"This Beatmap Set is in the Pending Category!";
                // Pending, Graveyard and WIP sets with no nominations all get a single
                // first-nomination Bubble button.
                AddButton("Bubble", new Vector2(320 + GameBase.WindowOffsetXScaled, 420), BubbleOnClick, "First Nomination", 1f, new Vector2(.3f, 1f), new Color(255, 0, 200, 0));
            }
            else if (Total == Graveyard)
            {
                statusText = @"This Beatmap Set is in the Graveyard Category!";
                AddButton("Bubble", new Vector2(320 + GameBase.WindowOffsetXScaled, 420), BubbleOnClick, "First Nomination", 1f, new Vector2(.3f, 1f), new Color(255, 0, 200, 0));
            }
            else if (Total == WIP)
            {
                statusText = @"This Beatmap Set is in the Work in Progress Category!";
                AddButton("Bubble", new Vector2(320 + GameBase.WindowOffsetXScaled, 420), BubbleOnClick, "First Nomination", 1f, new Vector2(.3f, 1f), new Color(255, 0, 200, 0));
            }
            else
            {
                // Mixed statuses count Approved, Nominated, Ranked and Qualified together; two
                // Pending and one WIP difficulty with no nominations show "0/3".
                statusText = string.Format(@"{0}/{1} difficulties of this set have a status", Approved + Nominated + Ranked + Qualified, Total);
                CurrentHeight = 420;
                AddTextCenter(@"Delete the unnecessary Difficulties to proceed!", 0, 24);
            }


            // at the end we will add the rest of the UI elements here because they are read from the cached status information
            pSprite updateBg = null;
            // Assigned by the AddButton call below; the focus handlers read these captured locals
            // only when they fire, after that call has run.
            pText updateTxt = null;

            // Hides the Update Metadata button and makes it unclickable while the tags box is
            // focused, and shows it again on commit.
            tagsText.OnGotFocus += delegate (pTextBox s, bool _)
            {
                updateBg.CurrentAlpha = 0;
                updateBg.IsClickable = false;
                updateTxt.CurrentAlpha = 0;
            };

            tagsText.OnCommit += delegate (pTextBox s, bool _)
            {
                updateBg.CurrentAlpha = 1;
                updateBg.IsClickable = true;
                updateTxt.CurrentAlpha = 1;
            };

            // now can add stuff
            AddButton("Update Metadata", new Vector2(170 + GameBase.WindowOffsetXScaled - 10, 365), UpdateMetadataOnClick, "Update offset/tags/genre/language", .75f, new Vector2(.35f, .42f), new Color(0, 255, 0, 0), out updateBg, out updateTxt);
            // Status text is set only now, after the branch chose it.
            BeatmapStats.Text = statusText;

            // Nominator text
            string nominationText = "";
            // Nomination text starts with a newline and is shown only when at least one nomination
            // exists.
            if (totalNominations == 1)
            {
                nominationText += "\nThis map has 1 nomination. Nominated by " + nominationNames;
            }
            else if (totalNominations > 1)
            {
                nominationText += "\nThis map has " + totalNominations + " nominations. Nominated by " + nominationNames;
            }

            // Places the nomination line just below the button row at 420.
            CurrentHeight = 438;
            if (nominationText != "")
            {
                AddTextCenter(nominationText, 0, 16);
            }

            // check for values already stored in memory for leave bmap and die switching
            if (ConfigManager.sRankingPanelOffset != 0)
            {
                // Values held in ConfigManager override what the server returned; 0 offset, empty
                // tags or title, and 15 for language or genre mean nothing is stored, the same
                // values Close writes.
                offsetBar.SetValue(ConfigManager.sRankingPanelOffset, false);
                offsetText.Text = ConfigManager.sRankingPanelOffset.ToString();
            }

            if (ConfigManager.sRankingPanelTags != "")
            {
                tagsText.Text = ConfigManager.sRankingPanelTags;
            }

            // Only values below 15 are cast to the enum and selected.
            if (ConfigManager.sRankingPanelLanguage < 15)
            {
                language.SetSelected((BeatmapLanguage)ConfigManager.sRankingPanelLanguage, true);
            }

            if (ConfigManager.sRankingPanelGenre < 15)
            {
                genre.SetSelected((BeatmapGenre)ConfigManager.sRankingPanelGenre, true);
            }

            if (ConfigManager.sRankingPanelDisplayTitle != "")
            {
                displayTitle = ConfigManager.sRankingPanelDisplayTitle;
                displayTitleText.Text = ConfigManager.sRankingPanelDisplayTitle;
            }

            // end of add stuff

            // fade spinner and remove
            spinner.FadeOut(200);
            // Removes the spinner from every collection holding it, then clears the overlay list.
            spriteManager.Remove(spinner);
            SpriteCollection.Remove(spinner);
            overlayedSprites.Remove(spinner);
            overlayedSprites.Clear();

            // IsDisplayed is cleared before ReDisplay so the dialog is shown again with the
            // sprites added above.
            IsDisplayed = false;
            ReDisplay();
        }

        /// <summary>
        /// Blocks on the status change, then reports success and closes; an HTTP error with a body
        /// shows the server's error details, a network error without a response shows the exception
        /// message, and anything else shows a generic notice.
        /// </summary>
        private void QualifyOnClick(object sender, EventArgs args)
        {
            try
            {
                // Set the Beatmap Set to Qualified
                var statusUpdate = new BeatmapSetStatusUpdateRequest(BeatmapSet[0].BeatmapSetId, OnlineBeatmapStatus.Qualified);
                // All action requests use the id of the first difficulty, which LookupStatuses
                // also writes back from the server.
                statusUpdate.BlockingPerform(GameBase.API);
                NotificationManager.ShowMessage(@"Beatmap has Been Qualified!", Color.Green, 5000);
                Close();

            }
            catch (WebException webex)
            {
                if (webex.Response == null)
                {
                    NotificationManager.ShowMessage(webex.Message, Color.Red, 5000);
                    return;
                }
                //massive hack, pls remove if u want
                using (StreamReader rdr = new StreamReader(webex.Response.GetResponseStream()))
                {
                    using (JsonTextReader jsonReader = new JsonTextReader(rdr))
                    {
                        NotificationManager.ShowMessage(JsonSerializer.Create().Deserialize<RequestErrorModel>(jsonReader).Details, Color.Red, 5000);
                    }
                }
            }

            catch
            {
                NotificationManager.ShowMessageMassive("somethings fucked, tell robin", 5000, NotificationManager.NotificationType.Info);
            }
        }

        /// <summary>
        /// Sends a nomination for the set and closes on success, with the same error reporting as
        /// the status buttons.
        /// </summary>
        private void BubbleOnClick(object sender, EventArgs args)
        {
            try
            {
                // Send a nomination request
                var nominationRequest = new BeatmapNominationRequest(BeatmapSet[0].BeatmapSetId);
                nominationRequest.BlockingPerform(GameBase.API);
                NotificationManager.ShowMessage(@"Beatmap has Been Nominated for Ranking!", Color.Green, 5000);
                Close();

            }
            catch (WebException webex)
            {
                if (webex.Response == null)
                {
                    NotificationManager.ShowMessage(webex.Message, Color.Red, 5000);
                    return;
                }
                //massive hack, pls remove if u want
                using (StreamReader rdr = new StreamReader(webex.Response.GetResponseStream()))
                {
                    using (JsonTextReader jsonReader = new JsonTextReader(rdr))
                    {
                        NotificationManager.ShowMessage(JsonSerializer.Create().Deserialize<RequestErrorModel>(jsonReader).Details, Color.Red, 5000);
                    }
                }
            }
            catch
            {
                NotificationManager.ShowMessageMassive("somethings fucked, tell robin", 5000, NotificationManager.NotificationType.Info);
            }
        }

        /// <summary>
        /// Sets the set to Loved, with the same flow as Qualify.
        /// </summary>
        private void LoveOnClick(object sender, EventArgs args)
        {
            try
            {
                // Set the Beatmap Set to Loved
                var statusUpdate = new BeatmapSetStatusUpdateRequest(BeatmapSet[0].BeatmapSetId, OnlineBeatmapStatus.Loved);
                statusUpdate.BlockingPerform(GameBase.API);
                NotificationManager.ShowMessage(@"Beatmap has Been Loved!", Color.Green, 5000);
                Close();

            }
            catch (WebException webex)
            {
                if (webex.Response == null)
                {
                    NotificationManager.ShowMessage(webex.Message, Color.Red, 5000);
                    return;
                }
                //massive hack, pls remove if u want
                using (StreamReader rdr = new StreamReader(webex.Response.GetResponseStream()))
                {
                    using (JsonTextReader jsonReader = new JsonTextReader(rdr))
                    {
                        NotificationManager.ShowMessage(JsonSerializer.Create().Deserialize<RequestErrorModel>(jsonReader).Details, Color.Red, 5000);
                    }
                }
            }

            catch
            {
                NotificationManager.ShowMessageMassive("somethings fucked, tell robin", 5000, NotificationManager.NotificationType.Info);
            }
        }

        /// <summary>
        /// Disqualifying sets the status back to Pending.
        /// </summary>
        private void DisqualifyOnClick(object sender, EventArgs args)
        {
            try
            {
                // Set the Beatmap Set to Pending
                var statusUpdate = new BeatmapSetStatusUpdateRequest(BeatmapSet[0].BeatmapSetId, OnlineBeatmapStatus.Pending);
                statusUpdate.BlockingPerform(GameBase.API);
                NotificationManager.ShowMessage(@"Beatmap has Been Disqualified! Please provide Reasoning in a Modpost in #modding!", Color.Green, 5000);
                Close();

            }
            catch (WebException webex)
            {
                if (webex.Response == null)
                {
                    NotificationManager.ShowMessage(webex.Message, Color.Red, 5000);
                    return;
                }
                //massive hack, pls remove if u want
                using (StreamReader rdr = new StreamReader(webex.Response.GetResponseStream()))
                {
                    using (JsonTextReader jsonReader = new JsonTextReader(rdr))
                    {
                        NotificationManager.ShowMessage(JsonSerializer.Create().Deserialize<RequestErrorModel>(jsonReader).Details, Color.Red, 5000);
                    }
                }
            }

            catch
            {
                NotificationManager.ShowMessageMassive("somethings fucked, tell robin", 5000, NotificationManager.NotificationType.Info);
            }
        }

        /// <summary>
        /// Runs two requests in order: the nomination reset, then the Pending status; if the second
        /// fails, the reset has already happened and the dialog stays open with the error shown.
        /// </summary>
        private void BubblePopOnClick(object sender, EventArgs args)
        {
            try
            {
                // Reset the Nominations for the Beatmap Set
                var nominationReset = new BeatmapNominationResetRequest(BeatmapSet[0].BeatmapSetId);
                nominationReset.BlockingPerform(GameBase.API);
                var statusUpdate = new BeatmapSetStatusUpdateRequest(BeatmapSet[0].BeatmapSetId, OnlineBeatmapStatus.Pending);
                statusUpdate.BlockingPerform(GameBase.API);
                NotificationManager.ShowMessage(@"Nominations have been reset, and the mapset status was set back to Pending!", Color.Green, 5000);
                Close();

            }

            catch (WebException webex)
            {
                if (webex.Response == null)
                {
                    NotificationManager.ShowMessage(webex.Message, Color.Red, 5000);
                    return;
                }
                //massive hack, pls remove if u want
                using (Stream stream = webex.Response.GetResponseStream())
                {
                    using (StreamReader rdr = new StreamReader(stream))
                    {
                        using (JsonTextReader jsonReader = new JsonTextReader(rdr))
                        {
                            NotificationManager.ShowMessage(JsonSerializer.Create().Deserialize<RequestErrorModel>(jsonReader).Details, Color.Red, 5000);
                        }
                    }
                }
            }

            catch
            {
                NotificationManager.ShowMessageMassive("somethings fucked, tell robin", 5000, NotificationManager.NotificationType.Info);
            }
        }

        /// <summary>
        /// Collects the current inputs into one metadata update and sends it as a blocking request
        /// for the first difficulty's set id.
        /// </summary>
        private void UpdateMetadataOnClick(object sender, EventArgs e)
        {
            try
            {
                int offset;
                // Non-numeric text sends 0, so "abc" becomes 0 while "-15" is sent as -15.
                if (!int.TryParse(offsetText.Text, out offset)) offset = 0;

                // The dropdowns hold enum values, unboxed here to their int values; an exception
                // from these casts ends in the last catch.
                int selectedLanguage = (int)language.SelectedObject;
                int selectedGenre = (int)genre.SelectedObject;

                // DisplayTitle comes from the displayTitle field rather than from the textbox.
                BeatmapSetMetadataUpdateModel metaData = new BeatmapSetMetadataUpdateModel
                {
                    Offset = offset,
                    Tags = tagsText.Text,
                    Language = selectedLanguage,
                    Genre = selectedGenre,
                    DisplayTitle = displayTitle
                };

                var metadataUpdate = new BeatmapSetMetadataUpdateRequest(
                    BeatmapSet[0].BeatmapSetId,
                    metaData
                );

                metadataUpdate.BlockingPerform(GameBase.API);

                NotificationManager.ShowMessage("Metadata updated successfully!", Color.Green, 4000);
                Close();
            }
            catch (WebException webex)
            {
                if (webex.Response == null)
                {
                    NotificationManager.ShowMessage(webex.Message, Color.Red, 5000);
                    return;
                }
                // Reads the error body the same way as the status buttons.
                using (Stream stream = webex.Response.GetResponseStream())
                using (StreamReader rdr = new StreamReader(stream))
                using (JsonTextReader jsonReader = new JsonTextReader(rdr))
                {
                    var error = JsonSerializer.Create().Deserialize<RequestErrorModel>(jsonReader);
                    NotificationManager.ShowMessage(error.Details, Color.Red, 5000);
                }
            }
            catch (Exception ex)
            {
                // Any other failure, such as a failed cast above, is shown with its message.
                NotificationManager.ShowMessageMassive("Failed to update metadata: " + ex.Message, 5000, NotificationManager.NotificationType.Info);
            }
        }

        private void CloseOnClick(object sender, EventArgs args)
        {
            Close();
        }

        /// <summary>
        /// Every successful action and the close button end here, so the stored ranking-panel
        /// values are cleared to the markers FinalizeStatusUI treats as unset.
        /// </summary>
        internal override void Close()
        {
            // unload memory values if they exist
            ConfigManager.sRankingPanelOffset = 0;
            ConfigManager.sRankingPanelTags = "";
            ConfigManager.sRankingPanelLanguage = 15;
            ConfigManager.sRankingPanelGenre = 15;
            ConfigManager.sRankingPanelDisplayTitle = "";

            // The stored values are cleared before the base dialog closes.
            base.Close();
        }


        /// <summary>
        /// Parameterless delegate type used for the deferred UI work list; inside this class it is
        /// the type named by Action.
        /// </summary>
        public delegate void Action();

        /// <summary>
        /// Runs on the background thread and makes one blocking lookup per difficulty in list
        /// order, counting statuses and queuing all sprite and notification work for the game
        /// thread.
        /// </summary>
        private void LookupStatuses()
        {

            List<Action> uiActions = new List<Action>();

            for (int i = 0; i < BeatmapSet.Count; i++)
            {
                Beatmap b = BeatmapSet[i];

                BeatmapModel beatmap;
                try
                {
                    beatmap = new BeatmapLookupRequest(b.BeatmapChecksum).BlockingPerform(GameBase.API);
                }
                catch (Exception ex)
                {
                    // b is declared inside the loop, so each queued message names its own
                    // difficulty; failed difficulties are skipped and not counted in Total.
                    uiActions.Add(() =>
                    {
                        NotificationManager.ShowMessage("Lookup failed for " + b.Version + ": " + ex.Message, Color.Red, 4000);
                    });
                    continue;
                }

                // figure out status color and counter
                Color colour;
                // Each status sets a label colour and one counter; any status not listed counts as
                // Unsubmitted.
                switch (beatmap.Status)
                {
                    case OnlineBeatmapStatus.Ranked:
                        colour = Color.LightGreen;
                        Ranked++;
                        break;
                    case OnlineBeatmapStatus.Loved:
                        colour = Color.OrangeRed;
                        Loved++;
                        break;
                    case OnlineBeatmapStatus.Approved:
                        colour = Color.Orange;
                        Approved++;
                        break;
                    case OnlineBeatmapStatus.Qualified:
                        colour = Color.Yellow;
                        Qualified++;
                        break;
                    case OnlineBeatmapStatus.Pending:
                        colour = Color.Red;
                        Pending++;
                        break;
                    case OnlineBeatmapStatus.Graveyard:
                        colour = Color.Red;
                        Graveyard++;
                        break;
                    case OnlineBeatmapStatus.WIP:
                        colour = Color.Red;
                        WIP++;
                        break;
                    default:
                        colour = Color.White;
                        Unsubmitted++;
                        break;
                }

                // overwrite if nominated
                if (wasNominated)
                {
                    // Only an exactly-once nominated set recolours every label cyan and counts
                    // each difficulty as Nominated; with two or more nominations labels keep their
                    // status colour.
                    colour = Color.Cyan;
                    Nominated++;
                }

                // Writes the server ids back onto the local difficulty, which the action buttons
                // later read from index 0.
                b.BeatmapSetId = beatmap.SetId;
                b.BeatmapId = beatmap.Id;

                // diff text
                string diffText = b.Artist + " - " + b.Title + " [" + b.Version + "]";
                // Each label is 10-point text at x = 320 and advances the height by 2 and then 12,
                // so labels start 14 apart: the third sits at 79 when the first is at 51.
                uiActions.Add(() =>
                {
                    pText diffLabel = AddText(diffText, 320, 2, 10, false, colour);

                    BeatmapTexts.Add(diffLabel);

                    diffLabel.FadeInFromZero(300);
                    CurrentHeight += 12;
                });

                // Total counts only successful lookups, so three difficulties with one failed
                // lookup give a Total of 2, and all failures give 0 and the failure message.
                Total++;
            }

            // The sprites are added on the game thread, between its frames.
            GameBase.Scheduler.Add(() =>
            {
                // Queued actions run in difficulty order, adding labels and error notifications
                // before the status UI is built from the counters.
                foreach (Action a in uiActions)
                    a();

                // show ui stuff
                FinalizeStatusUI();
            });
        }



    }
}
