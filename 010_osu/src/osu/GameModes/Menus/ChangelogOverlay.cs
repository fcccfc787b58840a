/*
 * Shows a scrollable changelog panel anchored to the bottom of the window and fills it from one of
 * two sources: a local text file for the client, or a web request for the web changelog. The
 * constructor builds fixed chrome (background, header, two tab buttons, close bar) once and marks
 * it ViewOffsetImmune, so ClearContent can strip only the scrolling changelog sprites. Both
 * loaders finish in an onFinish handler that queues layout on GameBase.Scheduler, walks
 * tab-separated lines, stacks text sprites downward through a running yOffset and finally sets the
 * scroll content height. Close fades everything, then clears IsVisible, which stops Draw and
 * Update.
 */
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Primitives;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Helpers;
using osu_common;
using osu_common.Helpers;
using System;
using System.IO;
using osu.Localisation;
using GeckoEngine.Helpers;
using Zallevan.Engine.Graphics.Font;

namespace osu.GameModes.Menus
{
    /// <summary>
    /// A game component that owns one pScrollableArea and forwards Draw and Update to it only while
    /// IsVisible is true.
    /// </summary>
    class ChangelogOverlay : Microsoft.Xna.Framework.DrawableGameComponent
    {
        /// <summary>
        /// Holds every sprite of the panel; its SpriteList is also what ClearContent and Close
        /// operate on.
        /// </summary>
        private pScrollableArea area;

        /// <summary>
        /// Panel size in scaled pixels; the constructor replaces Width and Height before any sprite
        /// is built, so every layout calculation sees the final values.
        /// </summary>
        private int Width = 300;
        private int Height = 200;
        /// <summary>
        /// Height of the close bar and top of the tab buttons; content layout starts at startHeight
        /// * 2 - 2, so 16 gives 30 and fullscreen's 0 gives -2.
        /// </summary>
        private int startHeight = 16;

        /// <summary>
        /// Starts true so the panel shows as soon as it is constructed; only Close sets it false.
        /// </summary>
        public bool IsVisible { get; private set; } = true;

        public ChangelogOverlay(Microsoft.Xna.Framework.Game game, bool fullscreen = false)
            : base(game)
        {
            // Fullscreen spans the whole scaled window width at a fixed height of 230 and drops
            // the close bar height to 0, which also moves the tabs to the top edge.
            if (fullscreen)
            {
                Width = GameBase.WindowWidthScaled;
                Height = 230;
                startHeight = 0;
            }

            // The area's rectangle sits at the bottom of the window: y is window height minus
            // panel height, so a 200-high panel starts 200 pixels above the bottom edge.
            area = new pScrollableArea(new RectangleF(0, GameBase.WindowHeightScaled - Height, Width, Height), Microsoft.Xna.Framework.Vector2.Zero, true);
            // The chrome must be built before LoadClientChangelog, because layout reads Width and
            // startHeight and ClearContent relies on the chrome already being marked immune.
            CreateBackground();
            CreateHeaderText(fullscreen);
            CreateButtons();
            CreateCloseButton();

            // The client changelog is the initial tab; the web changelog loads only when its
            // button is clicked.
            LoadClientChangelog();
        }

        private void CreateBackground()
        {
            // A white pixel stretched by VectorScale to Width by Height and tinted black gives a
            // translucent backdrop at depth 0.5, below the controls at depths near 0.999.
            var backgroundSprite = new pSprite(GameBase.WhitePixel, Microsoft.Xna.Framework.Vector2.Zero, 0.5F, true, Microsoft.Xna.Framework.Graphics.Color.Black)
            {
                CurrentScale = 1.6F,
                UseVectorScale = true,
                VectorScale = new Microsoft.Xna.Framework.Vector2(Width, Height),
                CurrentAlpha = 0.8727F,
                ViewOffsetImmune = true
            };
            area.SpriteManager.Add(backgroundSprite);
        }

        private void CreateHeaderText(bool fullscreen)
        {
            // The header text is omitted in fullscreen, where startHeight is 0 and there is no bar
            // to hold it.
            if (!fullscreen)
            {
                pText headerText = new pText(LocalisationManager.GetString(OsuString.Update_RecentChanges), 10, new Microsoft.Xna.Framework.Vector2(3, 3), Microsoft.Xna.Framework.Vector2.Zero, 0.9992F, true, Microsoft.Xna.Framework.Graphics.Color.White, false)
                {
                    ViewOffsetImmune = true,
                    TextBold = true
                };
                area.SpriteManager.Add(headerText);
            }
        }

        private void CreateButtons()
        {
            CreateWebButton();
            CreateClientButton();
        }

        private void CreateWebButton()
        {
            // Button labels sit at quarter and three-quarter width with a top-centre origin, so
            // with Width 300 they centre at x 75 and x 225 over the two half-width buttons.
            pText webButtonText = new pText("Web", 10, new Microsoft.Xna.Framework.Vector2(Width / 4, 17), Microsoft.Xna.Framework.Vector2.Zero, 0.9991F, true, Microsoft.Xna.Framework.Graphics.Color.White, false)
            {
                ViewOffsetImmune = true,
                TextBold = true,
                TextAlignment = TextAlignment.Centre,
                OriginType = OriginTypes.TopCentre
            };
            area.SpriteManager.Add(webButtonText);

            // The left tab covers x 0 to Width/2 at y startHeight, 14 pixels tall; it is immune so
            // switching tabs never removes it.
            var webButtonSprite = new pSprite(GameBase.WhitePixel, new Microsoft.Xna.Framework.Vector2(0, startHeight), 0.9991F, true, Microsoft.Xna.Framework.Graphics.Color.MediumSlateBlue)
            {
                CurrentScale = 1.6F,
                UseVectorScale = true,
                VectorScale = new Microsoft.Xna.Framework.Vector2(Width / 2, 14),
                CurrentAlpha = 1,
                ViewOffsetImmune = true,
                IsClickable = true,
                HoverEffect = new Transformation(Microsoft.Xna.Framework.Graphics.Color.MediumSlateBlue, Microsoft.Xna.Framework.Graphics.Color.SlateBlue, 0, 50)
            };
            // Clearing first and then requesting means the old list disappears at once, while the
            // new one appears only after the response's scheduled layout runs.
            webButtonSprite.OnClick += (_, __) =>
            {
                ClearContent();
                LoadWebChangelog();
            };
            area.SpriteManager.Add(webButtonSprite);
        }

        private void CreateClientButton()
        {
            pText clientButtonText = new pText("Client", 10, new Microsoft.Xna.Framework.Vector2(3 * Width / 4, 17), Microsoft.Xna.Framework.Vector2.Zero, 0.9991F, true, Microsoft.Xna.Framework.Graphics.Color.White, false)
            {
                ViewOffsetImmune = true,
                TextBold = true,
                TextAlignment = TextAlignment.Centre,
                OriginType = OriginTypes.TopCentre
            };
            area.SpriteManager.Add(clientButtonText);

            // The right tab starts at Width/2, mirroring the web tab so together they cover the
            // full width.
            var clientButtonSprite = new pSprite(GameBase.WhitePixel, new Microsoft.Xna.Framework.Vector2(Width / 2, startHeight), 0.9991F, true, Microsoft.Xna.Framework.Graphics.Color.CadetBlue)
            {
                CurrentScale = 1.6F,
                UseVectorScale = true,
                VectorScale = new Microsoft.Xna.Framework.Vector2(Width / 2, 14),
                CurrentAlpha = 1,
                ViewOffsetImmune = true,
                IsClickable = true,
                HoverEffect = new Transformation(Microsoft.Xna.Framework.Graphics.Color.CadetBlue, Microsoft.Xna.Framework.Graphics.Color.DarkCyan, 0, 50)
            };
            // ClearContent is needed here because clientChangelog_onFinish, unlike the web
            // handler, does not clear before laying out.
            clientButtonSprite.OnClick += (_, __) =>
            {
                ClearContent();
                LoadClientChangelog();
            };
            area.SpriteManager.Add(clientButtonSprite);
        }

        private void CreateCloseButton()
        {
            // The close bar spans the full width and startHeight in height, so in fullscreen it
            // has zero height.
            var closeButtonSprite = new pSprite(GameBase.WhitePixel, Microsoft.Xna.Framework.Vector2.Zero, 0.9991F, true, Microsoft.Xna.Framework.Graphics.Color.DarkBlue)
            {
                CurrentScale = 1.6F,
                UseVectorScale = true,
                VectorScale = new Microsoft.Xna.Framework.Vector2(Width, startHeight),
                CurrentAlpha = 1,
                ViewOffsetImmune = true,
                IsClickable = true,
                HoverEffect = new Transformation(Microsoft.Xna.Framework.Graphics.Color.DarkBlue, Microsoft.Xna.Framework.Graphics.Color.LightBlue, 0, 50)
            };
            closeButtonSprite.OnClick += (_, __) => Close();
            area.SpriteManager.Add(closeButtonSprite);
        }

        public void Close()
        {
            // Fades every sprite, chrome included, over 100 ms; the delayed action below waits the
            // same 100 ms so the area is hidden only after the fade completes.
            area.SpriteManager.SpriteList.ForEach(s => s.FadeOut(100));
            // Setting IsVisible false makes Draw and Update return early; nothing here removes the
            // sprites or makes the panel visible again.
            GameBase.Scheduler.AddDelayed(() => { IsVisible = false; area.Hide(); }, 100);
        }

        private void ClearContent()
        {
            // Removes only sprites without ViewOffsetImmune, which are the changelog lines, their
            // prefix badges and the gold header bar and its text, while background, tabs and close
            // bar stay.
            area.SpriteManager.SpriteList.RemoveAll(s => !s.ViewOffsetImmune);
        }

        private void LoadWebChangelog()
        {
            int releaseYear = 2013;
            int releaseMonth = 3;
            int releaseDay = 3;

            // The release date is formatted as yyyyMMdd and parsed to an int so it can be written
            // into the query string as a plain number.
            int releaseDate = int.Parse((new System.DateTime(releaseYear, releaseMonth, releaseDay)).ToString("yyyyMMdd"));

            // The start of the range is the same date moved back 14 days, in the same yyyyMMdd
            // integer form.
            int startDate = int.Parse((new System.DateTime(releaseYear, releaseMonth, releaseDay)).AddDays(-14).ToString("yyyyMMdd"));

            // When Constants.General.SUBVERSION is non-empty the query asks for test=1 and leaves
            // out the date range; otherwise it sends current and from built above.
            pWebRequest request = new pWebRequest(ConfigManager.sWebHost + "/p/changelog?updater=3" + (!string.IsNullOrEmpty(Constants.General.SUBVERSION) ? "&test=1" : "&current=" + releaseDate + "&from=" + startDate));
            // The handler is attached before Perform so the finish event cannot be missed.
            request.Finished += webChangelog_onFinish;
            request.Perform();
        }

        private void LoadClientChangelog()
        {
            try
            {
                // The file is read synchronously by relative path and passed directly to the same
                // style of finish handler the web path uses, with no exception argument.
                string changelogContent = File.ReadAllText("Fenlavex's Changelog.txt");
                clientChangelog_onFinish(changelogContent, null);
            }
            catch (Exception e)
            {
                // Any read failure, such as a missing file, is reported as a notification, and no
                // content is laid out, so the area keeps only its chrome.
                NotificationManager.ShowMessage("Failed to read client changelog: " + e.Message);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The area is disposed before the base component, since this class owns it.
            area.Dispose();
            base.Dispose(disposing);
        }

        public override void Draw()
        {
            if (!IsVisible)
                return;

            area.Draw();
            base.Draw();
        }

        public override void Update()
        {
            if (!IsVisible)
                return;

            area.Update();
            base.Update();
        }

        private void webChangelog_onFinish(pWebRequest r, Exception e)
        {
            // Layout is queued on GameBase.Scheduler, so sprite changes happen when the scheduler
            // runs its queue, not inside the request callback.
            GameBase.Scheduler.Add(delegate
            {
                // Clears again at layout time, so only this response's lines are shown even if
                // content was added after the button's own clear.
                ClearContent();

                // With startHeight 16 this begins at 30, just below the close bar (0 to 16) and
                // the tabs (16 to 30).
                float yOffset = startHeight * 2 - 2;

                AddHeaderTextWeb(ref yOffset);

                // Each response line becomes one entry; tab-separated fields give the change
                // marker first and the text later, and a line with no tab becomes a heading.
                foreach (string s in r.ResponseString.Split('\n'))
                {
                    string[] parts = s.Split('\t');
                    string prefix;
                    Microsoft.Xna.Framework.Graphics.Color color = GetColorForChangeType(parts[0], out prefix);
                    pText text = CreateChangelogText(parts, prefix, color, ref yOffset);
                    area.SpriteManager.Add(text);

                    // CreateChangelogText may already have added 4 for a heading; this adds the
                    // rendered height so the next line starts directly below without extra gap.
                    yOffset += text.MeasureText().Y;
                }

                // The final yOffset becomes the scrollable content height, so the area scrolls
                // exactly far enough to show the last line.
                area.SetContentDimensions(new Microsoft.Xna.Framework.Vector2(Width, yOffset));
            });
        }

        private void clientChangelog_onFinish(string _result, Exception e)
        {
            GameBase.Scheduler.Add(delegate
            {
                // No ClearContent here; callers that replace existing content must clear first, as
                // the client tab button does.
                float yOffset = startHeight * 2 - 2;

                AddHeaderTextClient(ref yOffset);

                foreach (string line in _result.Split('\n'))
                {
                    string[] parts = line.Split('\t');
                    Microsoft.Xna.Framework.Graphics.Color colour = Microsoft.Xna.Framework.Graphics.Color.White;
                    string prefix = string.Empty;

                    // Same markers as GetColorForChangeType, but the prefixes come from
                    // LocalisationManager instead of fixed English words.
                    switch (parts[0])
                    {
                        case "+":
                            colour = Microsoft.Xna.Framework.Graphics.Color.YellowGreen;
                            prefix = LocalisationManager.GetString(OsuString.Update_Added);
                            break;
                        case "*":
                            colour = Microsoft.Xna.Framework.Graphics.Color.Orange;
                            prefix = LocalisationManager.GetString(OsuString.Update_Fixed);
                            break;
                        default:
                            colour = Microsoft.Xna.Framework.Graphics.Color.White;
                            break;
                    }

                    pText textSprite = null;
                    // A line with no tab is drawn as a bold centred heading with 4 pixels of extra
                    // space above it.
                    if (parts.Length < 2)
                    {
                        yOffset += 4;

                        textSprite = new pText(line, 10, new Microsoft.Xna.Framework.Vector2(Width / 2, yOffset), new Microsoft.Xna.Framework.Vector2(Width - 10, 0), 0.9f, true, Microsoft.Xna.Framework.Graphics.Color.White, false)
                        {
                            TextAlignment = TextAlignment.Centre,
                            OriginType = OriginTypes.TopCentre,
                            TextBold = true
                        };
                    }
                    else
                    {
                        // The badge here spans Width - 4 and the body starts at x 12, unlike the
                        // web layout, which uses a 22-wide badge and starts the body at x 30.
                        textSprite = new pText(prefix, 8, new Microsoft.Xna.Framework.Vector2(4, yOffset), new Microsoft.Xna.Framework.Vector2(Width - 4, 0), 0.9f, true, Microsoft.Xna.Framework.Graphics.Color.White, false)
                        {
                            BorderColour = colour.Lighten2(0.2f),
                            BackgroundColour = colour,
                            TextBorder = true,
                            TextAlignment = TextAlignment.Centre
                        };

                        area.SpriteManager.Add(textSprite);

                        textSprite = new pText(parts[1], 10, new Microsoft.Xna.Framework.Vector2(12, yOffset), new Microsoft.Xna.Framework.Vector2(Width - 12, 0), 0.9f, true, Microsoft.Xna.Framework.Graphics.Color.White, false);
                    }

                    // The hover lambdas capture the variable textSprite, which by now holds the
                    // body or heading sprite, so hovering never recolours the badge.
                    textSprite.TextBorder = true;
                    textSprite.IsClickable = true;
                    textSprite.StartColour = Microsoft.Xna.Framework.Graphics.Color.LightGray;
                    textSprite.OnHover += (_, __) => textSprite.StartColour = Microsoft.Xna.Framework.Graphics.Color.White;
                    textSprite.OnHoverLost += (_, __) => textSprite.StartColour = Microsoft.Xna.Framework.Graphics.Color.LightGray;

                    area.SpriteManager.Add(textSprite);

                    // Client lines get 2 extra pixels of spacing beyond their measured height; web
                    // lines get none.
                    yOffset += textSprite.MeasureText().Y + 2;
                }

                area.SetContentDimensions(new Microsoft.Xna.Framework.Vector2(Width, yOffset));
            });
        }

        /// <summary>
        /// Maps "+" to yellow-green "Added" and "*" to orange "Fixed"; any other marker, including
        /// an empty one, yields white and an empty prefix.
        /// </summary>
        private Microsoft.Xna.Framework.Graphics.Color GetColorForChangeType(string changeType, out string prefix)
        {
            Microsoft.Xna.Framework.Graphics.Color colour = Microsoft.Xna.Framework.Graphics.Color.White;
            prefix = string.Empty;

            switch (changeType)
            {
                case "+":
                    colour = Microsoft.Xna.Framework.Graphics.Color.YellowGreen;
                    prefix = "Added";
                    break;
                case "*":
                    colour = Microsoft.Xna.Framework.Graphics.Color.Orange;
                    prefix = "Fixed";
                    break;
            }

            return colour;
        }

        private pText CreateChangelogText(string[] parts, string prefix, Microsoft.Xna.Framework.Graphics.Color color, ref float yOffset)
        {
            pText textSprite;

            // With a single field the whole field is the heading; with two fields the body is
            // field 1, and with three or more it is field 2, so a middle field is skipped.
            if (parts.Length < 2)
            {
                yOffset += 4;

                textSprite = new pText(parts[0], 10, new Microsoft.Xna.Framework.Vector2(Width / 2, yOffset), Microsoft.Xna.Framework.Vector2.Zero, 0.9f, true, Microsoft.Xna.Framework.Graphics.Color.White, false)
                {
                    TextAlignment = TextAlignment.Centre,
                    OriginType = OriginTypes.TopCentre,
                    TextBold = true
                };
            }
            else
            {
                textSprite = new pText(prefix, 8, new Microsoft.Xna.Framework.Vector2(4, yOffset), new Microsoft.Xna.Framework.Vector2(22, 0), 0.9f, true, Microsoft.Xna.Framework.Graphics.Color.White, false)
                {
                    BorderColour = color.Lighten2(0.2f),
                    BackgroundColour = color,
                    TextBorder = true,
                    TextAlignment = TextAlignment.Centre
                };

                // The badge is added here directly, while the body sprite is returned for the
                // caller to add and measure.
                area.SpriteManager.Add(textSprite);

                textSprite = new pText(parts[parts.Length > 2 ? 2 : 1], 10, new Microsoft.Xna.Framework.Vector2(30, yOffset), new Microsoft.Xna.Framework.Vector2(Width - 30, 0), 0.9f, true, Microsoft.Xna.Framework.Graphics.Color.White, false);
            }

            textSprite.TextBorder = true;
            textSprite.IsClickable = true;
            textSprite.StartColour = Microsoft.Xna.Framework.Graphics.Color.LightGray;
            textSprite.OnHover += (_, __) => textSprite.StartColour = Microsoft.Xna.Framework.Graphics.Color.White;
            textSprite.OnHoverLost += (_, __) => textSprite.StartColour = Microsoft.Xna.Framework.Graphics.Color.LightGray;

            // The caller advances yOffset by this sprite's height, so the badge's own height never
            // affects spacing.
            return textSprite;
        }

        private void AddHeaderTextWeb(ref float yOffset)
        {
            pText openWebChangelog = new pText("View Full Web Changelog", 10, new Microsoft.Xna.Framework.Vector2(Width / 2, yOffset), new Microsoft.Xna.Framework.Vector2(Width, 0), 0.999F, true, Microsoft.Xna.Framework.Graphics.Color.White, false)
            {
                IsClickable = true,
                TextAlignment = TextAlignment.Centre,
                OriginType = OriginTypes.TopCentre,
                TextBold = true
            };
            area.SpriteManager.Add(openWebChangelog);

            // The gold bar is drawn behind the header text at the same yOffset, 12 pixels tall; it
            // is not immune, so ClearContent removes it with the list.
            var goldenBar = new pSprite(GameBase.WhitePixel, new Microsoft.Xna.Framework.Vector2(0, yOffset), 0.999F, true, new Microsoft.Xna.Framework.Graphics.Color(218, 165, 32, 255))
            {
                CurrentScale = 1.6F,
                UseVectorScale = true,
                VectorScale = new Microsoft.Xna.Framework.Vector2(Width, 12),
                CurrentAlpha = 1,
                IsClickable = true,
                HoverEffect = new Transformation(new Microsoft.Xna.Framework.Graphics.Color(218, 165, 32, 255), new Microsoft.Xna.Framework.Graphics.Color(238, 185, 52, 255), 0, 50)
            };
            goldenBar.OnClick += (_, __) => GameBase.ProcessStart("https://changelog.example/p/changelog");
            area.SpriteManager.Add(goldenBar);
            // Moves down by one and a half text heights, leaving a gap under the bar; a 12-pixel
            // text height would move yOffset from 30 to 48.
            yOffset += 1.5F * openWebChangelog.MeasureText().Y;
        }

        private void AddHeaderTextClient(ref float yOffset)
        {
            pText openChangelog = new pText("View Full Client Changelog", 10, new Microsoft.Xna.Framework.Vector2(Width / 2, yOffset), new Microsoft.Xna.Framework.Vector2(Width, 0), 0.999F, true, Microsoft.Xna.Framework.Graphics.Color.White, false)
            {
                IsClickable = true,
                TextAlignment = TextAlignment.Centre,
                OriginType = OriginTypes.TopCentre,
                TextBold = true
            };
            area.SpriteManager.Add(openChangelog);

            var goldenBar = new pSprite(GameBase.WhitePixel, new Microsoft.Xna.Framework.Vector2(0, yOffset), 0.999F, true, new Microsoft.Xna.Framework.Graphics.Color(218, 165, 32, 255))
            {
                CurrentScale = 1.6F,
                UseVectorScale = true,
                VectorScale = new Microsoft.Xna.Framework.Vector2(Width, 12),
                CurrentAlpha = 1,
                IsClickable = true,
                HoverEffect = new Transformation(new Microsoft.Xna.Framework.Graphics.Color(218, 165, 32, 255), new Microsoft.Xna.Framework.Graphics.Color(238, 185, 52, 255), 0, 50)
            };
            goldenBar.OnClick += (_, __) =>
            {
                try
                {
                    // Opens the changelog file in the text editor named by
                    // ConfigManager.sTextEditor; any exception from starting it is swallowed, so a
                    // click may do nothing.
                    GameBase.ProcessStart(ConfigManager.sTextEditor, "\"Fenlavex's Changelog.txt\"");
                }
                catch (Exception) { }
            };
            area.SpriteManager.Add(goldenBar);
            // Same 1.5 times text height advance as the web header, so both lists start at the
            // same offset.
            yOffset += 1.5F * openChangelog.MeasureText().Y;
        }
    }
}
