/*
 * The ranking panel's visual editor of a beatmap set's display title: the title as it will show over the
 * set's background, with the set's length, edited in a text box. Saving keeps the title for the panel
 * (ConfigManager.sRankingPanelDisplayTitle, which the panel reads once loaded) and opens the panel again;
 * cancelling opens it again as it was.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;

namespace osu.GameModes.Select
{
    internal class DisplayTitleEditor : pDialog
    {
        private readonly RankingPanel panel;

        internal DisplayTitleEditor(string displayTitle, int beatmapLength, string bgPath, RankingPanel panel)
            : base("Display Title Editor")
        {
            this.panel = panel;
            if (File.Exists(bgPath))
            {
                pTexture background = pTexture.FromFile(bgPath);
                spriteManager.Add(new pSprite(background, FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game, new Vector2(320, 240), 0.1f, true, new Color(255, 255, 255, 120))
                {
                    Scale = 480f / background.Height
                });
            }

            string length = TimeSpan.FromMilliseconds(beatmapLength).ToString(@"m\:ss");
            pText preview = new pText(displayTitle + " (" + length + ")", 18, new Vector2(320, 180), 0.9f, true, Color.White) { OriginType = OriginTypes.Centre };
            spriteManager.Add(preview);

            pTextBox title = new pTextBox(displayTitle, 14, new Vector2(170, 220), 300, 0.95f);
            title.OnChange += (sender, newText) => preview.Text = sender.Text + " (" + length + ")";
            spriteManager.Add(title.SpriteCollection);

            currentVerticalSpace = 280;
            AddOption("Save", Color.LimeGreen, (sender, e) =>
            {
                ConfigManager.sRankingPanelDisplayTitle = title.Text;
                reopenPanel();
            });
            AddCancel("Cancel", null, (sender, e) => reopenPanel());
        }

        private void reopenPanel()
        {
            GameBase.ShowDialog(new RankingPanel("Ranking Panel", false, panel.BeatmapSet));
        }
    }
}
