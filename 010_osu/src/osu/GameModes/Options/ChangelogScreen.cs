/*
 * Shows a scrollable, tabbed changelog screen with three sources: a local text file parsed into
 * versioned entries with patch sections, the most recent commits of a GitHub repository, and a
 * tab-separated changelog fetched from the configured web host. Each source loads on a
 * BackgroundWorker, and its completion handler fills that tab's list and re-renders only if the
 * tab is still selected. Rendering points displayedChangelog at the selected list and draws
 * entries in batches of 25 into the scrollable area. Every sprite it adds is tracked, so a tab
 * switch or a finished load can dispose them all and start over.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Configuration;
using osu.Graphics.Notifications;
using osu.Graphics.Primitives;
using osu.Graphics.Renderers;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.GameModes.Menus;
using osu.Input.Handlers;
using osu.Online;
using osu.Helpers;
using osu_common.Helpers;
using osu.Constants;

namespace osu.GameModes.Options
{
    /// <summary>
    /// Uses two sprite managers, one for background and header and one overlay, plus the scroll
    /// area's own manager. Draw paints them in that order, so the tabs, back button and loading
    /// sprites sit above the changelog content.
    /// </summary>
    class ChangelogScreen : DrawableGameComponent
    {
        private SpriteManager spriteManager;
        private SpriteManager spriteManagerOverlay;
        /// <summary>
        /// Every sprite placed into the scroll area goes through AddChangelogSprite and is recorded
        /// here, so ClearChangelogSprites can remove and dispose all of them before a fresh render.
        /// </summary>
        private readonly List<pSprite> changelogSprites = new List<pSprite>();

        private pScrollableArea scrollableArea;
        private pTabCollection tabs;
        /// <summary>
        /// Static so that the static Escape handler can reach it; each new screen overwrites it.
        /// </summary>
        private static BackButton backButton;

        private List<ChangelogEntry> titanicChangelog;
        private List<ChangelogEntry> digitalChangelog;
        private List<ChangelogEntry> b20130303Changelog;
        /// <summary>
        /// Not a copy: it refers to whichever of the three lists belongs to the selected tab, and
        /// RefreshDisplayedChangelog reassigns it on every refresh.
        /// </summary>
        private List<ChangelogEntry> displayedChangelog;
        /// <summary>
        /// Set while a request for that tab is in flight. OnTabChanged checks these flags so that
        /// switching to the same tab again does not start a duplicate request, and
        /// UpdateLoadingState uses them to decide whether the spinner shows.
        /// </summary>
        private bool loadingTitanic;
        private bool loadingb20130303;
        private pText loadingText;
        private pSprite loadingSpinner;

        /// <summary>
        /// Number of entries of displayedChangelog already drawn, which is also the index the next
        /// batch starts at; RefreshDisplayedChangelog resets it to 0.
        /// </summary>
        private int currentlyRenderedEntries;
        /// <summary>
        /// Recreated on each batch and held here so the next batch can remove the old copy before
        /// drawing a new one lower down.
        /// </summary>
        private pText loadMoreButton;
        private bool hasMoreEntries;

        private pButton openInNotepadButton;

        /// <summary>
        /// Records whether the loading sprites are meant to be visible, so ShowLoading can skip
        /// calls that would change nothing.
        /// </summary>
        private bool loadingVisible;
        /// <summary>
        /// Y position inside the scroll area where the next batch continues; ClearChangelogSprites
        /// resets it to 10, the top margin of a fresh render.
        /// </summary>
        private float renderedContentBottomY = 10f;
        /// <summary>
        /// Entries drawn per batch. For example, 60 entries render as 25, then 25 more, then the
        /// last 10, with a Load More link after each of the first two batches.
        /// </summary>
        private int ENTRIES_PER_BATCH = 25;

        /// <summary>
        /// The dimmed copy of the menu background, kept so OnGlobalBackgroundChanged can remove and
        /// dispose it; it stays null in cross-menu-bar mode.
        /// </summary>
        private pSprite localBackground;

        /// <summary>
        /// Each value is stored as the Tag of its tab, and every handler casts tabs.SelectedTab.Tag
        /// back to this enum to decide which list it works on.
        /// </summary>
        private enum ChangelogTabs
        {
            Digital,
            Titanic,
            b20130303
        }

        /// <summary>
        /// Matches a whole trimmed line such as "Version 2.1" or "Version 2.1b". An optional
        /// trailing group follows: 1–2 digits, a dash, 1–2 digits, a dash, then four digits. Any
        /// other words on the line make the match fail, so the line is treated as a change.
        /// </summary>
        private static readonly Regex VersionHeaderRegex =
            new Regex(@"^Version\s+(?<ver>\d+(?:\.\d+)*[A-Za-z]?)\s*(?<date>\d{1,2}-\d{1,2}-\d{4})?\s*$", RegexOptions.Compiled);

        /// <summary>
        /// Matches a patch line such as "&gt; 2.1c". Unlike the version header, the trailing letter
        /// is required here, so "&gt; 2.1" is treated as an ordinary change line.
        /// </summary>
        private static readonly Regex SubVersionHeaderRegex =
            new Regex(@"^>\s*(?<ver>\d+(?:\.\d+)*[A-Za-z])\s*$", RegexOptions.Compiled);

        /// <summary>
        /// The sprite managers, tabs and scroll area are all created before LoadLocalChangelog
        /// runs. This order matters because the missing-file path renders synchronously and needs
        /// all of them.
        /// </summary>
        internal ChangelogScreen(Game game)
            : base(game)
        {
            spriteManager = new SpriteManager(true);
            spriteManagerOverlay = new SpriteManager(true);

            if (!GameBase.Widescreen)
                MusicControl.DisableMetadata();

            // In image-background mode, a black full-screen layer sits under a dimmed copy of the
            // menu background, and the screen listens for background changes so it can swap that
            // copy. In cross-menu-bar mode, a half-transparent black layer is drawn over the
            // animated renderer, which Update and Draw drive.
            if (ConfigManager.sBackgroundImageSource != Menu.BackgroundImageSource.CrossMenuBar)
            {
                pSprite blackScreen = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 0), 0.001f, true, Color.Black);
                blackScreen.CurrentAlpha = 1f;
                blackScreen.UseVectorScale = true;
                blackScreen.VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled);
                blackScreen.CurrentScale = 1.6f;
                spriteManager.Add(blackScreen);

                Menu.BackgroundChanged += OnGlobalBackgroundChanged;

                pSprite background = Menu.MakeBackgroundSprite();
                background.StartColour = new Color(80, 80, 80);
                localBackground = background;
                spriteManager.Add(background);
            }
            else
            {
                pSprite bg = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 0), 0.68f, true, Color.TransparentBlack);
                bg.CurrentAlpha = 0.5f;
                bg.UseVectorScale = true;
                bg.VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled);
                bg.CurrentScale = 1.6f;
                bg.StartColour = Color.Black;
                spriteManager.Add(bg);
            }

            pText header = new pText(@"Changelog", 30, new Vector2(0, 0), 0.955f, true, Color.White);
            spriteManager.Add(header);

            pText subheader = new pText(@"The latest changes!", 16, new Vector2(4, 32), 0.955f, true, Color.White);
            spriteManager.Add(subheader);

            // The header band is 52 units tall, matching the top of the scroll area, so the
            // content scrolls beneath the header.
            pSprite headerGradient = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 0), 0.68f, true, Color.TransparentBlack);
            headerGradient.CurrentAlpha = 1;
            headerGradient.UseVectorScale = true;
            headerGradient.VectorScale = new Vector2(GameBase.WindowWidthScaled, 52);
            headerGradient.CurrentScale = 1.6f;
            spriteManager.Add(headerGradient);

            // The tabs live in the overlay manager so they draw above the scrolled content.
            // OnTabChanged is attached only after Digital is selected, so the initial selection
            // never passes through that handler.
            tabs = new pTabCollection(spriteManagerOverlay, 3, new Vector2(300, 52), 0.9f, true, Color.CornflowerBlue, 0, false);
            tabs.Add("Digital Client", ChangelogTabs.Digital);
            tabs.Add("Titanic", ChangelogTabs.Titanic);
            tabs.Add("b20130303", ChangelogTabs.b20130303);
            tabs.SetSelected(ChangelogTabs.Digital);
            tabs.OnTabChanged += OnTabChanged;

            // Content inset below header
            RectangleF scrollableBounds = new RectangleF(0f, 52f, GameBase.WindowWidthScaled, 430);
            // The visible area is 430 tall and starts at 52. RenderNextBatch later grows the
            // content height beyond that when the entries overflow.
            scrollableArea = new pScrollableArea(scrollableBounds, new Vector2(GameBase.WindowWidthScaled, 430), true);

            backButton = new BackButton(
                delegate (object a, EventArgs b)
                {
                    GameBase.ChangeMode(OsuModes.Menu);
                },
                false, false, false
            );
            spriteManagerOverlay.Add(backButton.SpriteCollection);

            // Both this handler and the background handler are on static events. Dispose unhooks
            // them so these events stop calling back into a disposed screen.
            KeyboardHandler.OnKeyPressed += GameBase_OnKeyPressed;

            titanicChangelog = new List<ChangelogEntry>();
            digitalChangelog = new List<ChangelogEntry>();
            b20130303Changelog = new List<ChangelogEntry>();
            displayedChangelog = new List<ChangelogEntry>();

            // Load local changelog for Digital tab
            LoadLocalChangelog();
        }

        /// <summary>
        /// Creates the loading text and spinner only when they are absent and fades each in over
        /// 100 ms. ShowLoading's guard means this runs once per loading period.
        /// </summary>
        private void EnsureLoadingSprites()
        {
            if (loadingText == null)
            {
                loadingText = new pText(@"Loading changelog...",
                    18,
                    new Vector2(GameBase.WindowWidthScaled / 2, 300),
                    0.95f,
                    true,
                    Color.White)
                {
                    OriginType = OriginTypes.Centre
                };
                loadingText.CurrentAlpha = 0;
                loadingText.FadeIn(100);
                spriteManagerOverlay.Add(loadingText);
            }

            if (loadingSpinner == null)
            {
                loadingSpinner = CreateLocalSpinner(Color.White);
                loadingSpinner.Field = FieldTypes.Standard;
                loadingSpinner.CurrentPosition = new Vector2(GameBase.WindowWidthScaled / 2, 250);
                loadingSpinner.CurrentAlpha = 0;
                loadingSpinner.FadeIn(100);
                spriteManagerOverlay.Add(loadingSpinner);
            }
        }

        /// <summary>
        /// Disposes and nulls both sprites, so the next EnsureLoadingSprites builds fresh ones
        /// whose animations start at the current time.
        /// </summary>
        private void RemoveLoadingSprites()
        {
            if (loadingText != null)
            {
                spriteManagerOverlay.Remove(loadingText);
                loadingText.Dispose();
                loadingText = null;
            }

            if (loadingSpinner != null)
            {
                spriteManagerOverlay.Remove(loadingSpinner);
                loadingSpinner.Dispose();
                loadingSpinner = null;
            }
        }

        /// <summary>
        /// The spinner pops in once: scale goes from 0.5 to 1.3 over 200 ms, back to 0.9 by 400 ms,
        /// and settles at 1 at 500 ms. Meanwhile it rotates a full turn every 1500 ms, and only the
        /// rotation is marked to loop.
        /// </summary>
        private static pSprite CreateLocalSpinner(Color col)
        {
            pSprite toReturn = new pSprite(SkinManager.LoadCurrentMode(@"beatmapimport-spinner"), FieldTypes.StandardSnapCentre, OriginTypes.Centre, ClockTypes.Game, Vector2.Zero, 1f, true, col);
            toReturn.IsLoopable = true;
            toReturn.Transformations.Add(new Transformation(TransformationType.Rotation, 0f, (float)Math.PI * 2f, GameBase.Time, GameBase.Time + 1500) { Loop = true });
            toReturn.Transformations.Add(new Transformation(TransformationType.Scale, 0.5f, 1.3f, GameBase.Time, GameBase.Time + 200, EasingTypes.Out));
            toReturn.Transformations.Add(new Transformation(TransformationType.Scale, 1.3f, 0.9f, GameBase.Time + 200, GameBase.Time + 400, EasingTypes.In));
            toReturn.Transformations.Add(new Transformation(TransformationType.Scale, 0.9f, 1f, GameBase.Time + 400, GameBase.Time + 500, EasingTypes.Out));
            return toReturn;
        }

        /// <summary>
        /// Starts a load only for a list that is empty and not already loading. Any finished load
        /// leaves the list non-empty, even one that produced an error entry, so switching back
        /// later reuses that result. The loading state is updated before rendering so the spinner
        /// matches the new tab.
        /// </summary>
        private void OnTabChanged(object sender, EventArgs e)
        {
            ChangelogTabs selectedTab = (ChangelogTabs)tabs.SelectedTab.Tag;

            if (selectedTab == ChangelogTabs.Titanic && titanicChangelog.Count == 0 && !loadingTitanic)
            {
                // The Titanic tab is filled from repository commits, not from the web changelog
                // endpoint.
                LoadTitanicGithubCommits();
            }
            if (selectedTab == ChangelogTabs.b20130303 && b20130303Changelog.Count == 0 && !loadingb20130303)
            {
                LoadWebChangelog(ChangelogTabs.b20130303);
            }

            UpdateLoadingState();
            RefreshDisplayedChangelog();
        }

        /// <summary>
        /// Reads and parses the file on a worker. On success, digitalChangelog is replaced with the
        /// parsed list; each failure path instead appends one placeholder entry so the tab still
        /// shows something. Every path re-renders only when Digital is still the selected tab.
        /// </summary>
        private void LoadLocalChangelog()
        {
            try
            {
                // A relative path, so it resolves against the process working directory;
                // OpenChangelogInNotepad opens the same name.
                string changelogPath = "Fenlavex's Changelog.txt";

                if (File.Exists(changelogPath))
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += delegate (object sender, DoWorkEventArgs e)
                    {
                        string content = File.ReadAllText(changelogPath, System.Text.Encoding.UTF8);
                        // An exception from the read or the parse does not reach the catch below.
                        // BackgroundWorker captures it and hands it to the completion handler as
                        // e.Error.
                        e.Result = ParseLocalChangelog(content);
                    };
                    bw.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
                    {
                        if (e.Error == null)
                        {
                            List<ChangelogEntry> result = e.Result as List<ChangelogEntry>;
                            if (result != null)
                            {
                                // A file that contains no version header parses to an empty list,
                                // which renders as "No changelog entries found."
                                digitalChangelog = result;
                                if ((ChangelogTabs)tabs.SelectedTab.Tag == ChangelogTabs.Digital)
                                {
                                    RefreshDisplayedChangelog();
                                }
                            }
                        }
                        else
                        {
                            NotificationManager.ShowMessage("Error parsing local changelog: " + e.Error.Message);

                            digitalChangelog.Add(new ChangelogEntry
                            {
                                Version = "Error",
                                Date = DateTime.Now.ToString("yyyy-MM-dd"),
                                Changes = new List<ChangelogItem>
                                {
                                    new ChangelogItem { Text = "Failed to parse local changelog.", Type = ChangeType.None }
                                }
                            });

                            if ((ChangelogTabs)tabs.SelectedTab.Tag == ChangelogTabs.Digital)
                            {
                                RefreshDisplayedChangelog();
                            }
                        }
                    };
                    bw.RunWorkerAsync();
                }
                else
                {
                    // This runs synchronously during construction, while Digital is selected, so
                    // the message is drawn immediately.
                    digitalChangelog.Add(new ChangelogEntry
                    {
                        Version = "Local",
                        Date = DateTime.Now.ToString("yyyy-MM-dd"),
                        Changes = new List<ChangelogItem>
                        {
                            new ChangelogItem { Text = "No local changelog found at: Fenlavex's Changelog.txt", Type = ChangeType.None }
                        }
                    });

                    if ((ChangelogTabs)tabs.SelectedTab.Tag == ChangelogTabs.Digital)
                    {
                        RefreshDisplayedChangelog();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only failures raised before the worker starts land here, such as those from
                // File.Exists or from setting up the worker.
                NotificationManager.ShowMessage("Error loading local changelog: " + ex.Message);

                digitalChangelog.Add(new ChangelogEntry
                {
                    Version = "Error",
                    Date = DateTime.Now.ToString("yyyy-MM-dd"),
                    Changes = new List<ChangelogItem>
                    {
                        new ChangelogItem { Text = "Failed to load local changelog.", Type = ChangeType.None }
                    }
                });

                if ((ChangelogTabs)tabs.SelectedTab.Tag == ChangelogTabs.Digital)
                {
                    RefreshDisplayedChangelog();
                }
            }
        }

        /// <summary>
        /// Fetches a plain-text changelog from the configured web host. The worker blocks until the
        /// request finishes, then the completion handler replaces the tab's list with the parsed
        /// entries or with a single explanatory placeholder.
        /// </summary>
        private void LoadWebChangelog(ChangelogTabs tabId)
        {
            if (tabId == ChangelogTabs.Titanic)
            {
                loadingTitanic = true;
            }
            else if (tabId == ChangelogTabs.b20130303)
            {
                loadingb20130303 = true;
            }

            UpdateLoadingState();

            BackgroundWorker bw = new BackgroundWorker();

            bw.DoWork += delegate (object sender, DoWorkEventArgs e)
            {
                // Builds the query value as an eight-digit yyyyMMdd integer, taken from a fixed
                // date moved back 14 days.
                int year = 2013;
                int month = 3;
                int day = 3;
                DateTime dt = new DateTime(year, month, day).AddDays(-14);
                int from = int.Parse(dt.ToString("yyyyMMdd"));

                string url;
                // For Titanic, a non-empty SUBVERSION requests the test feed instead of sending
                // the from value.
                if (tabId == ChangelogTabs.Titanic)
                {
                    url = ConfigManager.sWebHost + "/p/changelog?updater=3" +
                        (!string.IsNullOrEmpty(General.SUBVERSION) ? "&test=1" : ("&from=" + from.ToString()));
                }
                else
                {
                    url = ConfigManager.sWebHost + "/p/changelog?updater=3&current=" + from.ToString();
                }

                pWebRequest req = new pWebRequest(url);

                bool done = false;
                string result = null;
                Exception reqEx = null;

                // The callback only records the outcome; the worker thread waits for it in the
                // loop below.
                req.Finished += (pWebRequest r, Exception ex) =>
                {
                    result = r.ResponseString;
                    reqEx = ex;
                    done = true;
                };

                req.Perform();

                // Polls every 50 ms for up to 10000 ms, which is 200 polls. If the callback has
                // not run by then, a TimeoutException is thrown.
                int timeoutMs = 10000;
                int waited = 0;

                while (!done && waited < timeoutMs)
                {
                    Thread.Sleep(50);
                    waited += 50;
                }

                if (!done)
                    throw new TimeoutException("Request timed out");

                // Rethrowing inside DoWork passes the request error to RunWorkerCompleted through
                // e.Error.
                if (reqEx != null)
                    throw reqEx;

                e.Result = result;
            };

            bw.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
            {
                // The loading flag is cleared and the spinner updated before the list is touched,
                // on both success and failure.
                if (tabId == ChangelogTabs.Titanic)
                    loadingTitanic = false;
                else if (tabId == ChangelogTabs.b20130303)
                    loadingb20130303 = false;

                UpdateLoadingState();

                List<ChangelogEntry> targetList = (tabId == ChangelogTabs.Titanic)
                    ? titanicChangelog
                    : b20130303Changelog;

                // The list is cleared first, so a repeated load replaces its contents rather than
                // appending to them.
                targetList.Clear();

                if (e.Error != null)
                {
                    NotificationManager.ShowMessage("Error loading online changelog: " + e.Error.Message);

                    targetList.Add(new ChangelogEntry
                    {
                        Version = "Error",
                        Date = DateTime.Now.ToString("yyyy-MM-dd"),
                        Changes = new List<ChangelogItem>
                        {
                            new ChangelogItem { Text = "Failed to load online changelog.", Type = ChangeType.None }
                        }
                    });
                }
                else
                {
                    string result = e.Result as string;

                    if (!string.IsNullOrEmpty(result))
                    {
                        try
                        {
                            string version = (tabId == ChangelogTabs.Titanic) ? "Titanic" : "b20130303";
                            // b20130303 entries always carry a fixed label date, while other tabs
                            // use today's date.
                            string date = (tabId == ChangelogTabs.b20130303) ? "2013-03-03" : DateTime.Now.ToString("yyyy-MM-dd");

                            targetList.AddRange(ParseWebChangelog(result, version, date));

                            // If the content parses to no entries, for example because every line
                            // has two columns, one entry still explains what happened.
                            if (targetList.Count == 0)
                            {
                                targetList.Add(new ChangelogEntry
                                {
                                    Version = "Web Response",
                                    Date = DateTime.Now.ToString("yyyy-MM-dd"),
                                    Changes = new List<ChangelogItem>
                            {
                                new ChangelogItem
                                {
                                    Text = "Received response but no changelog entries found.",
                                    Type = ChangeType.None
                                }
                            }
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            NotificationManager.ShowMessage("Error parsing online changelog: " + ex.Message);

                            targetList.Add(new ChangelogEntry
                            {
                                Version = "Parse Error",
                                Date = DateTime.Now.ToString("yyyy-MM-dd"),
                                Changes = new List<ChangelogItem>
                                {
                                    new ChangelogItem { Text = "Failed to parse online changelog.", Type = ChangeType.None }
                                }
                            });
                        }
                    }
                    else
                    {
                        targetList.Add(new ChangelogEntry
                        {
                            Version = "Empty Response",
                            Date = DateTime.Now.ToString("yyyy-MM-dd"),
                            Changes = new List<ChangelogItem>
                            {
                                new ChangelogItem { Text = "No data received from web endpoint.", Type = ChangeType.None }
                            }
                        });
                    }
                }

                // Renders only if the user is still on this tab; otherwise the filled list waits
                // for the next tab switch.
                if ((ChangelogTabs)tabs.SelectedTab.Tag == tabId)
                {
                    RefreshDisplayedChangelog();
                }
            };

            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Fetches up to 50 recent commits as a list of GitHubCommitModel on a worker and waits for
        /// the callback in the same way as LoadWebChangelog. Each commit then becomes one entry
        /// through ParseGithubCommits.
        /// </summary>
        private void LoadTitanicGithubCommits()
        {
            loadingTitanic = true;
            UpdateLoadingState();

            BackgroundWorker bw = new BackgroundWorker();

            bw.DoWork += (sender, e) =>
            {
                pWebRequest<List<GitHubCommitModel>> req = new pWebRequest<List<GitHubCommitModel>>(
                    "https://api.github.com/repos/osuTitanic/titanic/commits?per_page=50");

                req.AddHeader("Accept", "application/vnd.github+json");
                req.AddHeader("X-GitHub-Api-Version", "2022-11-28");

                bool done = false;
                List<GitHubCommitModel> result = null;
                Exception reqEx = null;

                // An exception from reading ResponseObject is recorded as the request error, so
                // the worker rethrows it exactly like a network failure.
                req.Finished += (r, ex) =>
                {
                    reqEx = ex;
                    if (ex == null)
                    {
                        try { result = ((pWebRequest<List<GitHubCommitModel>>)r).ResponseObject; }
                        catch (Exception parseEx) { reqEx = parseEx; }
                    }

                    done = true;
                };

                req.Perform();

                // Uses the same limit as the web changelog: polled every 50 ms for at most 10
                // seconds.
                int timeoutMs = 10000;
                int waited = 0;

                while (!done && waited < timeoutMs)
                {
                    Thread.Sleep(50);
                    waited += 50;
                }

                if (!done)
                    throw new TimeoutException("GitHub request timed out");

                if (reqEx != null)
                    throw reqEx;

                e.Result = result;
            };

            bw.RunWorkerCompleted += (sender, e) =>
            {
                loadingTitanic = false;
                UpdateLoadingState();

                titanicChangelog.Clear();

                if (e.Error != null)
                {
                    NotificationManager.ShowMessage("Error loading Titanic commits: " + e.Error.Message);
                    titanicChangelog.Add(new ChangelogEntry
                    {
                        Version = "Error",
                        Date = DateTime.Now.ToString("yyyy-MM-dd"),
                        Changes = new List<ChangelogItem>
                        {
                            new ChangelogItem { Text = "Failed to load Titanic commits from GitHub.", Type = ChangeType.None }
                        }
                    });
                }
                else
                {
                    // A null result makes ParseGithubCommits return an empty list, which renders
                    // as "No changelog entries found."
                    List<GitHubCommitModel> commits = e.Result as List<GitHubCommitModel>;
                    titanicChangelog.AddRange(ParseGithubCommits(commits));
                }

                if ((ChangelogTabs)tabs.SelectedTab.Tag == ChangelogTabs.Titanic)
                {
                    RefreshDisplayedChangelog();
                }
            };

            bw.RunWorkerAsync();
        }

        /// <summary>
        /// A line-based parser. Each version header opens a new entry with an untitled first
        /// section, each "&gt; x" header opens a titled section inside the current entry, and every
        /// other line becomes a change in the current section. Lines before the first version
        /// header are dropped.
        /// </summary>
        private List<ChangelogEntry> ParseLocalChangelog(string content)
        {
            List<ChangelogEntry> entries = new List<ChangelogEntry>();
            if (string.IsNullOrEmpty(content))
                return entries;

            // Splitting on both '\r' and '\n' with RemoveEmptyEntries handles either line ending
            // and drops blank lines.
            string[] lines = content.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            ChangelogEntry currentEntry = null;
            ChangelogSection currentSection = null;

            foreach (string rawLine in lines)
            {
                string line = rawLine.Trim();
                if (string.IsNullOrEmpty(line))
                    continue;

                Match versionHeader = VersionHeaderRegex.Match(line);
                if (versionHeader.Success)
                {
                    // An entry is stored only when the next header starts it off, and the last
                    // entry is stored after the loop.
                    if (currentEntry != null)
                        entries.Add(currentEntry);

                    string ver = versionHeader.Groups["ver"].Value;
                    // Without a date the title is just, for example, "Version 2.1", and Date is
                    // empty.
                    string date = versionHeader.Groups["date"].Success ? versionHeader.Groups["date"].Value : "";

                    currentEntry = new ChangelogEntry
                    {
                        Version = "Version " + ver + (date.Length > 0 ? " " + date : ""),
                        Date = date
                    };

                    // Change lines directly under a version header go into this untitled section,
                    // which RenderEntrySections draws without a "Patch" heading.
                    currentSection = new ChangelogSection();
                    currentSection.Title = "";
                    currentEntry.Sections.Clear();
                    currentEntry.Sections.Add(currentSection);

                    continue;
                }

                Match subVersionHeader = SubVersionHeaderRegex.Match(line);
                if (subVersionHeader.Success)
                {
                    // A patch header that appears before any version header is skipped.
                    if (currentEntry != null)
                    {
                        string sub = subVersionHeader.Groups["ver"].Value;

                        currentSection = new ChangelogSection();
                        currentSection.Title = sub;
                        currentEntry.Sections.Add(currentSection);
                    }

                    continue;
                }

                if (currentEntry != null && currentSection != null)
                {
                    ChangeType changeType = GetChangeTypeFromLine(line);
                    string changeText = line;

                    // Trace: "+ New mod" becomes Added with the text "New mod". A lone "+" keeps
                    // the text "+", because there is nothing after the symbol to take.
                    if (changeType == ChangeType.Added || changeType == ChangeType.Fixed || changeType == ChangeType.Removed)
                    {
                        if (line.Length > 1)
                        {
                            changeText = line.Substring(1).Trim();
                        }
                    }

                    if (!string.IsNullOrEmpty(changeText))
                    {
                        currentSection.Changes.Add(new ChangelogItem
                        {
                            Text = changeText,
                            Type = changeType
                        });
                    }
                }
            }

            if (currentEntry != null)
                entries.Add(currentEntry);

            return entries;
        }

        /// <summary>
        /// Reads tab-separated lines. Lines with three or more columns become a change, with column
        /// 0 as the symbol and column 2 as the text. A single column names a version, and
        /// two-column lines are ignored. Only entries that gained at least one change are returned.
        /// </summary>
        private List<ChangelogEntry> ParseWebChangelog(string content, string initialVersion, string initialDate)
        {
            List<ChangelogEntry> entries = new List<ChangelogEntry>();
            if (string.IsNullOrEmpty(content))
                return entries;

            string[] lines = content.Split(new[] { '\n' });
            // Starts with the caller's label, so changes that appear before any version line still
            // belong to a titled entry.
            ChangelogEntry currentEntry = new ChangelogEntry
            {
                Version = initialVersion,
                Date = initialDate,
                Changes = new List<ChangelogItem>()
            };

            foreach (string line in lines)
            {
                string currentLine = line;

                if (!string.IsNullOrEmpty(currentLine))
                {
                    currentLine = currentLine.TrimEnd('\r');

                    string[] parts = currentLine.Split('\t');
                    if (parts.Length >= 3)
                    {
                        ChangeType changeType = GetChangeTypeFromSymbol(parts[0]);
                        string changeText = parts[2];

                        if (!string.IsNullOrEmpty(changeText))
                        {
                            currentEntry.Changes.Add(new ChangelogItem { Text = changeText, Type = changeType });
                        }
                    }
                    else if (parts.Length == 1)
                    {
                        string potentialNewVersion = parts[0].Trim();
                        if (!string.IsNullOrEmpty(potentialNewVersion))
                        {
                            // Trace with initialVersion "X": a first line "1.0" renames the empty
                            // starting entry to "1.0". After "+\t\tFix" adds a change, a following
                            // line "1.1" stores that entry and opens a new one dated today. A
                            // version line that follows another version line only renames the
                            // still-empty entry.
                            if (currentEntry.Changes.Count == 0 && currentEntry.Version == initialVersion)
                            {
                                currentEntry.Version = potentialNewVersion;
                            }
                            else if (currentEntry.Changes.Count > 0)
                            {
                                entries.Add(currentEntry);
                                currentEntry = new ChangelogEntry
                                {
                                    Version = potentialNewVersion,
                                    Date = DateTime.Now.ToString("yyyy-MM-dd"),
                                    Changes = new List<ChangelogItem>()
                                };
                            }
                            else
                            {
                                currentEntry.Version = potentialNewVersion;
                            }
                        }
                    }
                }
            }

            if (currentEntry.Changes.Count > 0)
            {
                entries.Add(currentEntry);
            }

            return entries;
        }

        /// <summary>
        /// Produces one entry per commit, titled "Titanic" plus the first 7 characters of the SHA
        /// and dated from the author date. Its changes are the first line of the message and, when
        /// author data exists, a "Committed by" line. Null commits and commits without a commit
        /// payload are skipped.
        /// </summary>
        private List<ChangelogEntry> ParseGithubCommits(List<GitHubCommitModel> commits)
        {
            List<ChangelogEntry> entries = new List<ChangelogEntry>();
            if (commits == null)
                return entries;

            for (int i = 0; i < commits.Count; i++)
            {
                GitHubCommitModel c = commits[i];
                if (c == null || c.Commit == null) continue;

                string shortSha = c.Sha;
                
                // SHAs of 7 characters or fewer are kept whole.
                if (!string.IsNullOrEmpty(shortSha) && shortSha.Length > 7)
                {
                    shortSha = shortSha.Substring(0, 7);
                }

                // CRLF is normalised first so the title line never carries a trailing '\r'; Trim
                // also removes surrounding spaces.
                string[] messageLines = (c.Commit.Message ?? "").Replace("\r\n", "\n").Split('\n');
                string title = messageLines.Length > 0 ? messageLines[0].Trim() : "(no commit message)";

                string authorName = c.Commit.Author != null ? c.Commit.Author.Name : "";
                string committedDate = c.Commit.Author != null ? c.Commit.Author.Date.ToString("yyyy-MM-dd") : "";

                ChangelogEntry entry = new ChangelogEntry();
                entry.Version = "Titanic " + shortSha;
                entry.Date = committedDate;

                entry.Changes.Add(new ChangelogItem
                {
                    Text = title,
                    Type = ChangeType.None
                });

                if (!string.IsNullOrEmpty(authorName) || !string.IsNullOrEmpty(committedDate))
                {
                    entry.Changes.Add(new ChangelogItem
                    {
                        Text = "Committed by " + authorName + (committedDate.Length > 0 ? " on " + committedDate : ""),
                        Type = ChangeType.None
                    });
                }

                entries.Add(entry);
            }

            return entries;
        }

        /// <summary>
        /// Used for local file lines. Only the first character is checked, so "+foo" and "+ foo"
        /// are both Added.
        /// </summary>
        private ChangeType GetChangeTypeFromLine(string line)
        {
            if (line.StartsWith("+")) return ChangeType.Added;
            if (line.StartsWith("*")) return ChangeType.Fixed;
            if (line.StartsWith("-")) return ChangeType.Removed;
            return ChangeType.None;
        }

        /// <summary>
        /// Used for web columns. The whole column must equal the symbol, so a column of "+ " or
        /// "++" maps to None.
        /// </summary>
        private ChangeType GetChangeTypeFromSymbol(string symbol)
        {
            if (symbol == "+") return ChangeType.Added;
            if (symbol == "*") return ChangeType.Fixed;
            if (symbol == "-") return ChangeType.Removed;
            return ChangeType.None;
        }

        /// <summary>
        /// Supplies the colour of the category bar drawn by RenderChangesBatched.
        /// </summary>
        private Color GetColorForChangeType(ChangeType changeType)
        {
            switch (changeType)
            {
                case ChangeType.Added:
                    return Color.YellowGreen;
                case ChangeType.Fixed:
                    return Color.Orange;
                case ChangeType.Removed:
                    return Color.LightCoral;
                default:
                    return Color.LightBlue;
            }
        }

        /// <summary>
        /// Supplies the label text drawn inside the category bar.
        /// </summary>
        private string GetPrefixForChangeType(ChangeType changeType)
        {
            switch (changeType)
            {
                case ChangeType.Added:
                    return "Added";
                case ChangeType.Fixed:
                    return "Fixed";
                case ChangeType.Removed:
                    return "Removed";
                default:
                    return "";
            }
        }

        /// <summary>
        /// The guard turns repeated calls with the same value into no-ops, so the sprites are
        /// neither rebuilt nor removed twice.
        /// </summary>
        private void ShowLoading(bool show)
        {
            if (loadingVisible == show)
                return;
            loadingVisible = show;

            if (show)
                EnsureLoadingSprites();
            else
                RemoveLoadingSprites();
        }

        /// <summary>
        /// The Digital tab never shows the spinner, because its file load has no loading flag.
        /// </summary>
        private void UpdateLoadingState()
        {
            ChangelogTabs selectedTab = (ChangelogTabs)tabs.SelectedTab.Tag;

            bool shouldShowLoading =
                (selectedTab == ChangelogTabs.Titanic && loadingTitanic) ||
                (selectedTab == ChangelogTabs.b20130303 && loadingb20130303);

            ShowLoading(shouldShowLoading);
        }

        /// <summary>
        /// Always restarts from the first entry, so a tab switch or a finished load redraws from
        /// the top instead of appending.
        /// </summary>
        private void RefreshDisplayedChangelog()
        {
            switch ((ChangelogTabs)tabs.SelectedTab.Tag)
            {
                case ChangelogTabs.Titanic:
                    displayedChangelog = titanicChangelog;
                    break;
                case ChangelogTabs.Digital:
                    displayedChangelog = digitalChangelog;
                    break;
                case ChangelogTabs.b20130303:
                    displayedChangelog = b20130303Changelog;
                    break;
                default:
                    displayedChangelog = digitalChangelog;
                    break;
            }

            currentlyRenderedEntries = 0;
            RenderChangelog();
        }

        private void RenderChangelog()
        {
            // Clearing also resets renderedContentBottomY and the button references, which
            // RenderNextBatch relies on to start a fresh layout at Y 10.
            ClearChangelogSprites();

            if (displayedChangelog.Count == 0)
            {
                pText noDataText = new pText(@"No changelog entries found.",
                    16,
                    new Vector2(20, 20),
                    0.9f,
                    true,
                    Color.Gray);

                AddChangelogSprite(noDataText);

                // Shrinks the scrollable content to fit just the message.
                scrollableArea.SetContentDimensions(new Vector2(GameBase.WindowWidthScaled, 50));
                return;
            }

            RenderNextBatch();
        }

        /// <summary>
        /// Appends the next ENTRIES_PER_BATCH entries below what is already drawn. It first removes
        /// the old Load More link and editor button, then draws the entries, then adds a new Load
        /// More link if entries remain and the editor button again at the new bottom.
        /// </summary>
        private void RenderNextBatch()
        {
            float currentY = renderedContentBottomY;

            if (loadMoreButton != null)
            {
                RemoveChangelogSprite(loadMoreButton);
                loadMoreButton = null;
            }

            if (openInNotepadButton != null)
            {
                RemoveChangelogSprites(openInNotepadButton.SpriteCollection);
                openInNotepadButton = null;
            }

            // A 20-unit gap separates a follow-up batch from the previous one.
            if (currentlyRenderedEntries > 0)
            {
                currentY += 20;
            }

            int startIndex = currentlyRenderedEntries;
            int endIndex = Math.Min(startIndex + ENTRIES_PER_BATCH, displayedChangelog.Count);

            // For each entry: the version title, a divider 22 below it, 8 more, then the sections,
            // then a 20-unit gap. Trace: an entry at Y 10 puts its divider at 32 and its first
            // change group at 40.
            for (int i = startIndex; i < endIndex; i++)
            {
                ChangelogEntry entry = displayedChangelog[i];

                pText versionText = new pText(entry.Version,
                    18,
                    new Vector2(18, currentY),
                    0.9f,
                    true,
                    Color.White);
                AddChangelogSprite(versionText);
                currentY += 22;

                pSprite divider = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(20, currentY), 0.85f, true, Color.Gray);
                divider.VectorScale = new Vector2(GameBase.WindowWidthScaled * 1.5f, 1);
                divider.UseVectorScale = true;
                AddChangelogSprite(divider);
                currentY += 8;

                RenderEntrySections(entry, ref currentY, 65f, 60f, 18f);

                currentY += 20;
            }

            currentlyRenderedEntries = endIndex;
            // Trace: with 60 entries, the second batch renders indices 25 to 49, so hasMoreEntries
            // is true and the link reads "10 remaining".
            hasMoreEntries = endIndex < displayedChangelog.Count;

            if (hasMoreEntries)
            {
                loadMoreButton = new pText(
                    @"Load More... (" + (displayedChangelog.Count - currentlyRenderedEntries) + " remaining)",
                    16,
                    new Vector2(GameBase.WindowWidthScaled / 2, currentY),
                    0.9f,
                    true,
                    Color.Orange);
                loadMoreButton.OriginType = OriginTypes.TopCentre;
                loadMoreButton.IsClickable = true;
                loadMoreButton.TextBold = true;
                // Clicking draws the next batch; RenderNextBatch itself removes and disposes this
                // link before adding a new one.
                loadMoreButton.OnClick += delegate (object sender, EventArgs e)
                {
                    RenderNextBatch();
                };
                loadMoreButton.OnHover += delegate (object sender, EventArgs e)
                {
                    loadMoreButton.StartColour = Color.Yellow;
                };
                loadMoreButton.OnHoverLost += delegate (object sender, EventArgs e)
                {
                    loadMoreButton.StartColour = Color.Orange;
                };
                AddChangelogSprite(loadMoreButton);
                currentY += 20;
            }

            // Only the Digital tab, which comes from the local file, gets the editor button.
            if ((ChangelogTabs)tabs.SelectedTab.Tag == ChangelogTabs.Digital)
            {
                openInNotepadButton = new pButton(
                    "Open in Notepad",
                    new Vector2(GameBase.WindowWidthScaled / 2 - 75f, currentY),
                    new Vector2(150, 20),
                    0.9f,
                    Color.CornflowerBlue,
                    OpenChangelogInNotepad);

                AddChangelogSprites(openInNotepadButton.SpriteCollection);
                currentY += 20;
            }

            currentY += 20;
            renderedContentBottomY = currentY;
            // The content height never drops below the visible 430; for example, a bottom of 900
            // gives a content height of 910.
            scrollableArea.SetContentDimensions(new Vector2(GameBase.WindowWidthScaled, Math.Max(430, currentY + 10)));
        }

        /// <summary>
        /// Opens the local changelog in the configured text editor. The path is quoted so the space
        /// in the file name keeps it a single argument. A missing file or a failed start shows a
        /// notification instead.
        /// </summary>
        private void OpenChangelogInNotepad(object sender, EventArgs e)
        {
            try
            {
                string filePath = "Fenlavex's Changelog.txt";

                if (File.Exists(filePath))
                {
                    GameBase.ProcessStart(ConfigManager.sTextEditor, "\"" + filePath + "\"");
                }
                else
                {
                    NotificationManager.ShowMessage("Changelog file not found: " + filePath);
                }
            }
            catch (Exception ex)
            {
                NotificationManager.ShowMessage("Failed to open changelog: " + ex.Message);
            }
        }

        /// <summary>
        /// Entries without sections, such as web and commit entries, get a temporary untitled
        /// section that wraps entry.Changes, so one drawing path handles both shapes. A titled
        /// section gets a "Patch" heading 20 units tall before its changes.
        /// </summary>
        private void RenderEntrySections(ChangelogEntry entry, ref float currentY, float indentX, float categoryBoxWidth, float lineHeight)
        {
            List<ChangelogSection> sections = entry.Sections;

            if (sections == null || sections.Count == 0)
            {
                sections = new List<ChangelogSection>();

                ChangelogSection s = new ChangelogSection();
                s.Title = "";
                s.Changes = entry.Changes ?? new List<ChangelogItem>();

                sections.Add(s);
            }

            for (int i = 0; i < sections.Count; i++)
            {
                ChangelogSection section = sections[i];

                if (!string.IsNullOrEmpty(section.Title))
                {
                    pText subTitle = new pText("Patch " + section.Title,
                        16,
                        new Vector2(18, currentY),
                        0.9f,
                        true,
                        Color.White);
                    AddChangelogSprite(subTitle);
                    currentY += 20;
                }

                RenderChangesBatched(section.Changes, ref currentY, indentX, categoryBoxWidth, lineHeight);
            }
        }

        /// <summary>
        /// Groups the items by type, then draws the groups in the fixed order Added, Fixed,
        /// Removed, None, whatever the input order. Each typed group gets a coloured bar,
        /// categoryBoxWidth wide, at the left plus one wrapped block of bullet lines starting at
        /// indentX. None groups get the block without a bar.
        /// </summary>
        private void RenderChangesBatched(List<ChangelogItem> changes, ref float currentY, float indentX, float categoryBoxWidth, float lineHeight)
        {
            Dictionary<ChangeType, List<string>> groupedChanges = new Dictionary<ChangeType, List<string>>();

            foreach (ChangelogItem item in changes)
            {
                // Items with empty text are dropped before grouping, so a type whose items are all
                // empty gets no bar.
                if (!string.IsNullOrEmpty(item.Text))
                {
                    if (!groupedChanges.ContainsKey(item.Type))
                        groupedChanges[item.Type] = new List<string>();

                    groupedChanges[item.Type].Add(item.Text);
                }
            }

            ChangeType[] changeTypes = new[] { ChangeType.Added, ChangeType.Fixed, ChangeType.Removed, ChangeType.None };
            foreach (ChangeType changeType in changeTypes)
            {
                if (groupedChanges.ContainsKey(changeType))
                {
                    List<string> items = groupedChanges[changeType];

                    if (changeType != ChangeType.None)
                    {
                        Color categoryColor = GetColorForChangeType(changeType);
                        string prefix = GetPrefixForChangeType(changeType);

                        pSprite categoryBar = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(20, currentY), 0.85f, true, categoryColor);
                        categoryBar.VectorScale = new Vector2(categoryBoxWidth, 16);
                        categoryBar.UseVectorScale = true;
                        AddChangelogSprite(categoryBar);

                        pText categoryText = new pText(prefix,
                            9,
                            new Vector2(8.5f + categoryBoxWidth / 2, currentY + 0.5f),
                            0.9f,
                            true,
                            Color.White);
                        categoryText.OriginType = OriginTypes.TopCentre;
                        categoryText.TextBold = true;
                        AddChangelogSprite(categoryText);
                    }

                    StringBuilder sb = new StringBuilder();
                    foreach (string item in items)
                    {
                        sb.AppendLine("• " + item);
                    }

                    // TrimEnd removes the final line break added by AppendLine, so the measured
                    // height includes no trailing blank line.
                    string combinedText = sb.ToString().TrimEnd();
                    if (!string.IsNullOrEmpty(combinedText))
                    {
                        pText changeText = new pText(combinedText,
                            12,
                            new Vector2(indentX, currentY),
                            new Vector2(530 + GameBase.WindowOffsetXScaled, 0),
                            0.9f,
                            true,
                            Color.White,
                            true);
                        AddChangelogSprite(changeText);

                        // Advances by the measured height plus 5, with a minimum of 16, then by 8
                        // more below. For example, a block measuring 40 moves Y by 45 + 8 = 53.
                        currentY += Math.Max(16, changeText.MeasureText(false).Y + 5);
                    }
                    else
                    {
                        currentY += 16;
                    }

                    currentY += 8;
                }
            }
        }

        /// <summary>
        /// Adding through this method keeps changelogSprites and the scroll area's manager in step;
        /// null is ignored.
        /// </summary>
        private void AddChangelogSprite(pSprite sprite)
        {
            if (sprite == null) return;
            changelogSprites.Add(sprite);
            scrollableArea.SpriteManager.Add(sprite);
        }

        private void AddChangelogSprites(IEnumerable<pSprite> sprites)
        {
            if (sprites == null) return;
            foreach (pSprite sprite in sprites)
            {
                AddChangelogSprite(sprite);
            }
        }

        /// <summary>
        /// Removes the sprite from both places and disposes it, so it must not be reused
        /// afterwards.
        /// </summary>
        private void RemoveChangelogSprite(pSprite sprite)
        {
            if (sprite == null) return;

            scrollableArea.SpriteManager.Remove(sprite);
            changelogSprites.Remove(sprite);
            sprite.Dispose();
        }

        /// <summary>
        /// Used for multi-sprite controls such as the editor button's SpriteCollection.
        /// </summary>
        private void RemoveChangelogSprites(IEnumerable<pSprite> sprites)
        {
            if (sprites == null) return;

            foreach (pSprite sprite in sprites)
            {
                scrollableArea.SpriteManager.Remove(sprite);
                changelogSprites.Remove(sprite);
                sprite.Dispose();
            }
        }

        /// <summary>
        /// Removes and disposes every tracked sprite, including those of the Load More link and the
        /// editor button. Their references are therefore nulled here rather than removed a second
        /// time later.
        /// </summary>
        private void ClearChangelogSprites()
        {
            for (int i = 0; i < changelogSprites.Count; i++)
            {
                pSprite sprite = changelogSprites[i];
                scrollableArea.SpriteManager.Remove(sprite);
                sprite.Dispose();
            }
            changelogSprites.Clear();

            loadMoreButton = null;
            openInNotepadButton = null;
            renderedContentBottomY = 10;
        }

        /// <summary>
        /// Swaps the dimmed copy of the menu background. The old copy is always disposed, and a new
        /// one is added only when the menu has a background that is not marked Disposable.
        /// </summary>
        private void OnGlobalBackgroundChanged(object sender, EventArgs e)
        {
            if (localBackground != null)
            {
                spriteManager.Remove(localBackground);
                localBackground.Dispose();
                localBackground = null;
            }

            if (Menu.s_MenuBackground != null && !Menu.s_MenuBackground.Disposable)
            {
                pSprite newSprite = Menu.MakeBackgroundSprite();
                newSprite.StartColour = new Color(80, 80, 80);
                localBackground = newSprite;
                spriteManager.Add(localBackground);
            }
        }

        /// <summary>
        /// Static because it reaches the static backButton. Escape clicks the back button, which
        /// returns to the menu, and returning true reports the key as handled.
        /// </summary>
        private static bool GameBase_OnKeyPressed(object sender, Keys k)
        {
            if (k == Keys.Escape)
            {
                backButton.Click();
                return true;
            }
            return false;
        }

        public override void Initialize()
        {
            base.Initialize();
            GameBase.LoadComplete();
        }

        /// <summary>
        /// Unhooks the static keyboard and background events so they stop referencing this screen.
        /// Removing the background handler does no harm in cross-menu-bar mode, where it was never
        /// added.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                scrollableArea?.Dispose();
                spriteManager.Dispose();
                spriteManagerOverlay.Dispose();
                backButton.Dispose();
                KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;
                Menu.BackgroundChanged -= OnGlobalBackgroundChanged;
            }
            base.Dispose(disposing);
        }

        public override void Update()
        {
            // In cross-menu-bar mode, this screen itself advances and draws the animated
            // background every frame.
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
            {
                CrossMenuBarBackgroundRenderer.Update();
            }

            base.Update();
            // The scroll area is updated separately, because its sprites live in its own manager.
            scrollableArea?.Update();
        }

        public override void Draw()
        {
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
            {
                CrossMenuBarBackgroundRenderer.Draw();
            }

            // Drawn back to front: background and header, then the scrolled content, then the
            // overlay with the tabs, back button and loading sprites.
            base.Draw();
            spriteManager.Draw();
            scrollableArea?.Draw();
            spriteManagerOverlay.Draw();
        }
    }
}
