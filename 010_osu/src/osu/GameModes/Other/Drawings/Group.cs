/*
 * Draws one lettered group on the draw screen and tracks its teams. The constructor works out a
 * column and row from the group index, adds a half-transparent black panel and a title there, and
 * records where team names begin. AddTeam stacks names downward from that point, and Clear removes
 * them and resets the position. Select and Deselect fade the panel between full and half opacity,
 * and ToString rebuilds the title and names as lines of text.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;
using Microsoft.Xna.Framework.Graphics;
using osu.GameModes.Main;
using System.Collections.Generic;
using osu.Helpers;
using Fields = osu.Graphics.Sprites.FieldTypes;
using Origins = osu.Graphics.Sprites.OriginTypes;
using Clocks = osu.Graphics.Sprites.ClockTypes;

namespace osu.GameModes.Other.Drawings
{
    /// <summary>
    /// Used to store all team names in a group
    /// </summary>
    internal sealed class Group
    {
        private SpriteManager spriteManager;
        private List<pText> teamNameSprites = new List<pText>();

        private char name;

        private pSprite background;

        private float initialYPos, yPos, xPos;

        /// <param name="spriteManager">SpriteManager to add group to.</param>
        /// <param name="groupID">Group's identifier.</param>
        internal Group(SpriteManager spriteManager, int groupID)
        {
            this.spriteManager = spriteManager;
            
            // 65 is 'A' in ASCII, so group 0 is named 'A' and group 1 is named 'B'.
            name = (char) (65 + groupID);
            
            // Each column holds groupsPerColumn - 1 groups (the title gaps take the rest), but at least one.
            // For example, if groupsPerColumn is 4, groups 0 to 2 sit at x 38.5 and group 3 starts the next column at 114.5.
            int perColumn = Math.Max(1, Group.groupsPerColumn - 1);
            xPos = 38.5f + (float)Math.Floor((float)groupID / perColumn) * 76;
            // From here groupID holds the row within its column, not the original index.
            groupID = groupID % perColumn;
            yPos = 6 + (11 * groupID); //size of group name + padding
            // Each row is pushed down by one full group height, on top of its 11-unit title gap.
            yPos += groupID * Group.totalGroupHeight;

            background = new pSprite(
                GameBase.WhitePixel,
                Fields.TopLeft,
                Origins.TopCentre, Clocks.Game,
                new Vector2(xPos, yPos),
                1.005f, true, Color.Black
                );
            background.Scale = 1.6f;
            background.VectorScale = new Vector2(75, Group.totalGroupHeight + 10);
            background.Alpha = 0.5f;
            spriteManager.Add(background);

            spriteManager.Add(new pText(
                String.Format(ApplicationLocalization.getResource("drawingsGroup"), name), 12,
                new Vector2(xPos, yPos), 1.01f, true, Color.White) { Origin = Origins.TopCentre });

            // Team names start 12 units below the top of the title.
            yPos += 12;

            initialYPos = yPos;
        }

        /// <summary>
        /// For example, a GroupSize of 4 gives a height of 68.
        /// </summary>
        private static float totalGroupHeight { get { return (32 + Drawings.GroupSize * 9); } }

        private static int groupsPerColumn { get { return (int)Math.Floor(720 / GameBase.WindowManager.Ratio / totalGroupHeight); } }

        internal void AddTeam(string name)
        {
            teamNameSprites.Add(new pText(name, 9, new Vector2(xPos, yPos), 1.01f, true, Color.White) { Origin = Origins.TopCentre, TextBounds = new Vector2(75, 9) });
            yPos += 9;

            spriteManager.Add(teamNameSprites[teamNameSprites.Count - 1]);
        }

        internal void Select()
        {
            background.FadeTo(1, 500);
        }

        internal void Deselect()
        {
            background.FadeTo(0.5F, 500);
        }

        internal void Clear()
        {
            // Without this reset, teams added after Clear would continue below the removed names.
            yPos = initialYPos;

            spriteManager.RemoveRange(teamNameSprites);
            teamNameSprites.Clear();
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(String.Format(ApplicationLocalization.getResource("drawingsGroup"), name));

            for (int i = 0; i < teamNameSprites.Count; i++)
            {
                builder.AppendLine(teamNameSprites[i].Text);
            }

            return builder.ToString();
        }
    }
}
