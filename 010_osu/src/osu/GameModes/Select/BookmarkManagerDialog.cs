/*
 * A WinForms dialog that lists the saved bookmark names held by the bookmarks manager and lets the
 * user rename or delete one. Each change goes into both the manager's collection and the browser
 * screen's static quick-link dictionary, is saved to disk, and the list is then rebuilt from the
 * manager so it shows what was stored. Because the dialog edits shared static state, the browser
 * screen rebuilds its dropdown after the dialog closes to show the edits. Colours are picked once
 * at construction from the dark-mode setting.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace osu.GameModes.Select
{
    public class BookmarkManagerDialog : Form
    {
        private ListBox bookmarksListBox;
        private Button renameButton, deleteButton, closeButton;

        public BookmarkManagerDialog()
        {
            Text = "Manage Bookmarks";
            Width = 440;
            Height = 300;
            StartPosition = FormStartPosition.CenterParent;

            bookmarksListBox = new ListBox { Top = 10, Left = 10, Width = 400, Height = 180 };

            renameButton = new Button { Text = "Rename", Top = 200, Left = 10, Width = 80 };
            renameButton.Click += RenameButton_Click;

            deleteButton = new Button { Text = "Delete", Top = 200, Left = 100, Width = 80 };
            deleteButton.Click += DeleteButton_Click;

            closeButton = new Button { Text = "Close", Top = 200, Left = 330, Width = 80 };
            closeButton.Click += (s, e) => this.Close();

            Controls.Add(bookmarksListBox);
            Controls.Add(renameButton);
            Controls.Add(deleteButton);
            Controls.Add(closeButton);

            LoadBookmarks();

            // Dark mode is read only here, so changing it while the dialog is open has no effect
            // until the dialog is reopened.
            BackColor = osu.Configuration.ConfigManager.sFormDarkMode
               ? osu.Constants.General.darkModeBackground
               : SystemColors.ControlLightLight;
            renameButton.BackColor = osu.Configuration.ConfigManager.sFormDarkMode
                ? Color.DarkBlue
                : Color.White;
            renameButton.ForeColor = osu.Configuration.ConfigManager.sFormDarkMode
                ? Color.White
                : Color.Black;
            closeButton.BackColor = osu.Configuration.ConfigManager.sFormDarkMode
                ? Color.DarkGreen
                : Color.White;
            closeButton.ForeColor = osu.Configuration.ConfigManager.sFormDarkMode
                ? Color.White
                : Color.Black;
            deleteButton.BackColor = osu.Configuration.ConfigManager.sFormDarkMode
                ? Color.DarkRed
                : Color.White;
            deleteButton.ForeColor = osu.Configuration.ConfigManager.sFormDarkMode
                ? Color.White
                : Color.Black;
            bookmarksListBox.BackColor = osu.Configuration.ConfigManager.sFormDarkMode
                ? osu.Constants.General.darkModeBackgroundItem
                : Color.White;
            bookmarksListBox.ForeColor = osu.Configuration.ConfigManager.sFormDarkMode
                ? Color.White
                : Color.Black;
        }


        /// <summary>
        /// Lists only the keys held by the bookmarks manager. The list box stores names alone, and
        /// each handler looks the entry up again by name.
        /// </summary>
        private void LoadBookmarks()
        {
            bookmarksListBox.Items.Clear();
            foreach (var bookmark in BookmarksManager.Bookmarks)
                bookmarksListBox.Items.Add(bookmark.Key);
        }

        private void RenameButton_Click(object sender, EventArgs e)
        {
            if (bookmarksListBox.SelectedItem == null)
            {
                MessageBox.Show("Select a bookmark to rename.");
                return;
            }
            // The URL is read before any removal so it can be re-added under the new name.
            var oldBookmark = bookmarksListBox.SelectedItem.ToString();
            var url = BookmarksManager.Bookmarks[oldBookmark];

            using (var dialog = new SimpleInputDialog("Enter new name:", "Rename Bookmark"))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    var newBookmark = dialog.InputText;
                    // Rejects an empty name or one already present in the manager, so renaming an
                    // entry to its own name is refused as a duplicate. A cancelled input dialog
                    // changes nothing.
                    if (!string.IsNullOrEmpty(newBookmark) && !BookmarksManager.Bookmarks.ContainsKey(newBookmark))
                    {
                        // The old key is removed from both collections before the new one is
                        // added. Saving comes after both are updated, so the disk copy matches the
                        // in-memory state.
                        BookmarksManager.RemoveBookmark(oldBookmark);
                        BrowserScreen.quickLinkMapping.Remove(oldBookmark);
                        BookmarksManager.AddBookmark(newBookmark, url);
                        BrowserScreen.quickLinkMapping[newBookmark] = url;
                        BookmarksManager.SaveToDisk();
                        LoadBookmarks();
                    }
                    else
                    {
                        MessageBox.Show("Invalid or duplicate name.");
                    }
                }
            }
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            if (bookmarksListBox.SelectedItem == null)
            {
                MessageBox.Show("Select a bookmark to delete.");
                return;
            }
            var bookmark = bookmarksListBox.SelectedItem.ToString();
            // Nothing is removed unless the user answers Yes.
            if (MessageBox.Show($"Delete bookmark \"{bookmark}\"?", "Confirm Delete", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                BookmarksManager.RemoveBookmark(bookmark);
                BrowserScreen.quickLinkMapping.Remove(bookmark);
                BookmarksManager.SaveToDisk();
                LoadBookmarks();
            }
        }
    }
}
