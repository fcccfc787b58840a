/*
 * A player as the game shows them: name, id and statistics, and the sprites that draw the
 * player's name and rank in a corner of the menu.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Graphics.Sprites;

namespace osu.Online.Drawable
{
    public partial class User
    {
        public int Id;
        public string Name = string.Empty;
        public string AvatarUrl;
        public double Accuracy;
        public float Level;
        public int PlayCount;
        public int Rank;
        public long RankedScore;
        public long TotalScore;

        public List<pSprite> Sprites = new List<pSprite>();

        private pText nameText;
        private pText statsText;

        /// <summary>
        /// Creates the name and statistics sprites at the given position.
        /// </summary>
        public void PopulateSprites(Vector2 position, bool alwaysDraw)
        {
            nameText = new pText(string.Empty, 14, position, Vector2.Zero, 0.9f, alwaysDraw, Color.White, false);
            statsText = new pText(string.Empty, 10, position + new Vector2(0, 16), Vector2.Zero, 0.9f, alwaysDraw, Color.White, false);

            Sprites.Clear();
            Sprites.Add(nameText);
            Sprites.Add(statsText);
            Refresh();
        }

        /// <summary>
        /// Shows the current name and statistics; without a name the configured user name is shown.
        /// </summary>
        public void Refresh()
        {
            if (Name.Length == 0)
                Name = ConfigManager.sUsername;

            if (nameText == null)
                return;

            nameText.Text = Name.Length > 0 ? Name : "Guest";
            statsText.Text = Id > 0 ? $"#{Rank} {Accuracy:0.00}% Lv{Level:0}" : string.Empty;
        }
    }
}
