/*
 * Runs an in-game web browser mode. A sprite header with an address box, buttons and a quick-link
 * dropdown sits above an embedded browser control that fills the rest of the window. The static
 * quickLinkMapping dictionary holds built-in links plus saved bookmarks and is shared with the
 * bookmark manager dialog, which edits it directly; the dropdown is built from it and rebuilt
 * after that dialog closes. Choosing a link copies its URL into the address box before loading it,
 * and adding a bookmark updates the manager, the dictionary and the dropdown before saving.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Helpers.Forms;
using osu.Input;
using osu.Input.Handlers;
using osu.Online;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace osu.GameModes.Select
{
    class BrowserScreen : DrawableGameComponent
    {
        SpriteManager spriteManager;
        dBrowser browser;
        IDropdown quickLinks;
        pTextBoxOmniscient urlTextbox;
        pSprite screenshot;
        /// <summary>
        /// Keys compare case-insensitively, so a name that differs from an existing entry only in
        /// case counts as the same entry.
        /// </summary>
        public static Dictionary<string, string> quickLinkMapping = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Digital Client Wiki", $"file://{Path.Combine(osu.Constants.General.wikiDirectory, "index.html")}" },
            { "Titanic", "https://osu.server.example" },
            { "Old osu! Website", "http://old.website.example" },
            { "Google", "http://www.google.com" },
            { "Bing", "http://www.bing.com" },
            { "Old Reddit", "http://old.reddit.com" },
            { "Discross", "http://discross.rc24.xyz" },
            { "Blue Dwarf", "http://bluedwarf.top/cackle/index.php" },
            {"Community CtB Leaderboards","https://leaderboards.example/CTB%20Mod%20Leaderboards/html/index.html" },
            { "Digital Test Page", $"file://{Path.Combine(osu.Constants.General.wikiDirectory, "DigitalTestPage.html")}" },
            { "Changelog", $"file://{Path.Combine(osu.Constants.General.wikiDirectory, "Changelog.html")}" }
        };

        internal BrowserScreen(Game game) : base(game)
        {
            KeyboardHandler.OnKeyPressed += GameBase_OnKeyPressed;

            spriteManager = new SpriteManager(true);

            // Reads the bookmarks property once and discards the value, so only a side effect of
            // its getter can matter here.
            _ = BookmarksManager.Bookmarks;
            float headerPaddingMultiplier = 0.11f;
            // The header takes 11% of the window height, e.g. 84.48 for a 768-high window. The
            // browser starts at that offset and its size is the window minus the offset, so it
            // keeps full width and gets the remaining 683.52 in height.
            float headerPadding = GameBase.WindowHeight * headerPaddingMultiplier;
            pSprite headerBackground = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0.68f, true, Color.TransparentBlack) { CurrentAlpha = 1, UseVectorScale = true, VectorScale = new Vector2(GameBase.WindowWidth, headerPadding) };
            spriteManager.Add(headerBackground);

            pSprite mainButtonOutline = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0.00f, true, Color.TransparentBlack) { CurrentAlpha = 1, UseVectorScale = true, VectorScale = new Vector2(GameBase.WindowWidth * 1.1f, GameBase.WindowWidth * 1.1f) };
            spriteManager.Add(mainButtonOutline);

            // The address box starts at x 52.5 and is 520 or 400 wide, ending at 572.5 or 452.5.
            // The Go button is placed at 575 or 455, just past it.
            urlTextbox = new pTextBoxOmniscient(12, new Vector2(52.5f, 5f), GameBase.Widescreen ? 520 : 400, false, 1.1f);
            urlTextbox.Text = $"file://{Path.Combine(osu.Constants.General.wikiDirectory, "index.html")}";
            spriteManager.Add(urlTextbox.SpriteCollection);

            Vector2 gbrVecPos = new Vector2(0, headerPadding);
            Vector2 gbrVecSize = new Vector2(GameBase.WindowWidth, GameBase.WindowHeight) - gbrVecPos;  
            browser = new dBrowser(GameBase.Form, $"file://{Path.Combine(osu.Constants.General.wikiDirectory, "index.html")}", gbrVecPos, gbrVecSize);

            pButton backButton = new pButton(@"Back", new Vector2(0, 0), new Vector2(50,25), 1f, Color.DarkRed, new EventHandler(BackToMenu));
            spriteManager.Add(backButton.SpriteCollection);

            pButton goButton = new pButton(@"Go", new Vector2(GameBase.Widescreen ? 575 : 455, 0), new Vector2(35,25), 1f, Color.Green, LoadButton_OnClick);
            spriteManager.Add(goButton.SpriteCollection);

            pButton popupButton = new pButton("Popup Browser", new Vector2(0, 25), new Vector2(125,25), 1f, Color.DarkGoldenrod, PopupButton_OnClick);
            spriteManager.Add(popupButton.SpriteCollection);

            pButton addBookmarkButton = new pButton("Add Bookmark", new Vector2(125, 25), new Vector2(125,25), 1f, Color.Green, AddBookmarkButton_OnClick);
            spriteManager.Add(addBookmarkButton.SpriteCollection);

            pButton manageBookmarksButton = new pButton("Manage Bookmarks", new Vector2(250, 25), new Vector2(160,25), 1f, Color.DarkBlue, ManageBookmarksButton_OnClick);
            spriteManager.Add(manageBookmarksButton.SpriteCollection);

            quickLinks = DropdownFactory.Create(ConfigManager.sDropdownStyle, spriteManager, "Bookmarks", new Vector2(415, 30), 160, 1f, false, false);
            // Built-in links are added first, then saved bookmarks whose names are not already
            // keys, so a saved bookmark never replaces a built-in entry of the same name.
            foreach (KeyValuePair<string, string> kvp in quickLinkMapping)
                quickLinks.AddOption(kvp.Key, kvp.Value);

            foreach (KeyValuePair<string, string> kvp in BookmarksManager.Bookmarks)
            {
                if (!quickLinkMapping.ContainsKey(kvp.Key))  // Avoid duplicate bookmarks
                {
                    quickLinkMapping[kvp.Key] = kvp.Value; // Update dictionary
                    quickLinks.AddOption(kvp.Key, kvp.Value);
                }
            }
            quickLinks.OnSelect += quickLink_OnSelect;
            // While the dropdown is open, the live browser is swapped for a still capture scaled
            // to the screen and moved to y 51.5, so the list is drawn over a picture rather than
            // over the control.
            quickLinks.OnDropdownOpened += delegate
            {
                screenshot = browser.GetScreenshotSprite(0.999f); // Capture the WebBrowser snapshot
                screenshot.ScaleToScreen(true, false);
                screenshot.MoveTo(new Vector2(0, 51.5f), 0);
                browser.SetVisible(false); // Hide the actual WebBrowser before displaying the dropdown
                spriteManager.Add(screenshot);
            };
            quickLinks.OnDropdownClosed += delegate
            {
                // The null check lets a close without a preceding capture pass through. The
                // capture is removed from the manager before it is disposed, and the live browser
                // is shown again either way.
                if (screenshot != null)
                {
                    spriteManager.Remove(screenshot);
                    screenshot.Dispose();
                    screenshot = null;
                }
                browser.SetVisible(true);
            };
        }

        private void LoadButton_OnClick(object sender, EventArgs e)
        {
            string url = urlTextbox.Text;

            // Any absolute URI is accepted here, including the file addresses used by the built-in
            // links. An address without a scheme, such as example.com, is rejected.
            if (Uri.TryCreate(url, UriKind.Absolute, out _))
                browser.Load(url);
            else
                MessageBox.Show("Please enter a valid website URL. Did you forget https?", "Invalid URL", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// This also sets the address box to the returned URL. A missing selection, or a selected
        /// object that is not a string, falls back to the local wiki index page.
        /// </summary>
        private string GetSelectedQuickLinkUrl()
        {
            string defaultUrl = $"file://{Path.Combine(osu.Constants.General.wikiDirectory, "index.html")}";
            string selectedUrl = quickLinks.SelectedObject as string;
            if (!string.IsNullOrEmpty(selectedUrl))
            {
                urlTextbox.Text = selectedUrl;
                return selectedUrl;
            }
            urlTextbox.Text = defaultUrl;
            return defaultUrl;
        }

        private void PopupButton_OnClick(object sender, EventArgs e)
        {
            // ShowDialog blocks until the popup closes, and the using block then disposes it.
            using (BrowserPopup popup = new BrowserPopup(GetSelectedQuickLinkUrl()))
                popup.ShowDialog();
        }

        private void quickLink_OnSelect(object sender, EventArgs e)
        {
            var url = GetSelectedQuickLinkUrl();
            browser.Load(url);
        }

        bool GameBase_OnKeyPressed(object sender, Microsoft.Xna.Framework.Input.Keys k)
        {
            switch (k)
            {
                case Microsoft.Xna.Framework.Input.Keys.Escape:
                    BackToMenu(null, EventArgs.Empty);
                    return true;
                case Microsoft.Xna.Framework.Input.Keys.Enter:
                    // Enter loads whatever is in the address box, whether or not it was just
                    // typed.
                    LoadButton_OnClick(null, EventArgs.Empty);   // Load the website when Enter is pressed
                    return true;
            }
            return false;
        }

        private void BackToMenu(object sender, EventArgs e)
        {
            // Continued playback is flagged before the back sound plays and the mode changes. The
            // status update with no argument follows the mode change.
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuBack, true);
            GameBase.ChangeMode(OsuModes.Menu);
            BanchoClient.UpdateStatus();
        }

        public override void Initialize()
        {
            base.Initialize();

            GameBase.LoadComplete();

            // Reports the web-browsing status once the mode has loaded; leaving through BackToMenu
            // updates the status again.
            BanchoClient.UpdateStatus(osu_common.bStatus.WebBrowsing);
        }

        protected override void Dispose(bool disposing)
        {
            // Managed children and the static key subscription are released only on an explicit
            // dispose. Otherwise the static event keeps this screen reachable and delivers keys to
            // it.
            if (disposing)
            {
                spriteManager.Dispose();
                browser.Dispose();
                urlTextbox.Dispose();

                KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;
            }

            base.Dispose(disposing);
        }


        public override void Update()
        {
            base.Update();
            Vector2 mousePosition = MouseManager.MousePosition;
            // Runs every frame, so MenuActive follows the pointer continuously: set while it is
            // over the browser area and cleared as soon as it leaves.
            if (browser.IsMouseInside(mousePosition))
            {
                GameBase.MenuActive = true;
            }
            else
                GameBase.MenuActive = false;
        }

        public override void Draw()
        {
            base.Draw();

            spriteManager.Draw();
        }
        private void AddBookmarkButton_OnClick(object sender, EventArgs e)
        {
            string url = urlTextbox.Text;

            // Bookmarks need an absolute http or https URL, which is stricter than the Go button:
            // file addresses can be visited but not bookmarked.
            if (!IsValidUrl(url))
            {
                MessageBox.Show("Please enter a valid URL.", "Invalid URL", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Check for duplicate by value
            foreach (var pair in quickLinkMapping)
            {
                if (String.Equals(pair.Value, url, StringComparison.OrdinalIgnoreCase))
                {
                    MessageBox.Show("This URL is already bookmarked.", "Duplicate Bookmark", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }

            // This second check asks the bookmarks manager directly. It covers saved entries left
            // out of the dictionary at construction because their name matched a built-in link.
            if (BookmarksManager.BookmarkExists(url))
            {
                MessageBox.Show("This URL is already bookmarked.", "Duplicate Bookmark", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using (var dialog = new SimpleInputDialog("Enter bookmark name:", "Add Bookmark"))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    string bookmarkKey = dialog.InputText;
                    // An empty name or a cancelled dialog adds nothing and shows no message. The
                    // dictionary and dropdown change only when the manager accepts the name, and
                    // the save comes after the success message.
                    if (!string.IsNullOrEmpty(bookmarkKey))
                    {
                        if (BookmarksManager.AddBookmark(bookmarkKey, url))
                        {
                            quickLinkMapping[bookmarkKey] = url;
                            quickLinks.AddOption(bookmarkKey, url);
                            MessageBox.Show("Bookmark added!", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            BookmarksManager.SaveToDisk();
                        }
                        else
                        {
                            MessageBox.Show("Bookmark already exists.", "Duplicate Bookmark", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For example, an https address passes, while a file or ftp address parses but fails the
        /// scheme test.
        /// </summary>
        public static bool IsValidUrl(string url)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out var uriResult) &&
                   (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
        }

        private void ManageBookmarksButton_OnClick(object sender, EventArgs e)
        {
            using (var manager = new BookmarkManagerDialog())
            {
                manager.ShowDialog();
            }
            // The dropdown is cleared and refilled from the shared dictionary because the dialog
            // may have renamed or deleted entries in it while open.
            quickLinks.RemoveAllOptions();
            foreach (KeyValuePair<string, string> kvp in quickLinkMapping)
                quickLinks.AddOption(kvp.Key, kvp.Value);
        }
    }
}
