/*
 * Builds a screen that requests the account's chart list from the server, turns each reply line
 * into a Chart, and stacks the visible charts in a scrollable area. Initialize creates the header,
 * search box, request and back button. The request's Finished callback fills charts, which stays
 * null until then, so searchBox_OnChange ignores typing that comes earlier. Each filter change
 * reruns DoLayout to reposition the charts. Update and Draw drive the scroll area by hand, and
 * Dispose detaches the key handler that Initialize attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using osu.Graphics.Sprites;
using Microsoft.Xna.Framework;
using osu.Graphics.UserInterface;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu_common.Helpers;
using osu.Configuration;
using osu.Helpers;
using osu.Graphics.Primitives;
using osu.Input;
using osu.Input.Handlers;
using osu.Graphics.Skinning;
using Zallevan.Engine.Graphics.Font;

namespace osu.GameModes.Select
{
    internal sealed class Charts : DrawableGameComponent
    {
        pText t_currentCategory;
        pText t_categorySelection;

        pSearchBox searchBox;

        pScrollableArea sa_chartList;

        Color c_background = new Color(34, 34, 32);
        List<Chart> charts;
        BackButton backButton;
        SpriteManager spriteManagerTop = new SpriteManager(true);
        SpriteManager baseSpriteManager = new SpriteManager(true);

        public Charts()
            : base(GameBase.Instance)
        {
        }

        public override void Initialize()
        {
            // A one-pixel white texture is stretched to the window size and tinted with
            // c_background to fill the whole screen.
            baseSpriteManager.Add(new pSprite(GameBase.WhitePixel, FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0, true, c_background) { VectorScale = new Vector2(GameBase.WindowManager.Width, GameBase.WindowManager.Height) });

            #region header stuff
            pText t_charts = new pText("charts", 28, new Vector2(27.5f, 60), 1, true, Color.White)
            {
                Origin = OriginTypes.BottomLeft
            };
            baseSpriteManager.Add(t_charts);

            t_currentCategory = new pText(MapSource.Top_Freshest.ToChartString(), 20, new Vector2(120, 58), 1, true, new Color(254, 220, 97))
            {
                Origin = OriginTypes.BottomLeft
            };
            baseSpriteManager.Add(t_currentCategory);

            searchBox = new pSearchBox(18, new Vector2(27.5f, 33), 20, TextAlignment.Left);
            searchBox.OnChange += searchBox_OnChange;
            baseSpriteManager.Add(searchBox.SpriteCollection);

            baseSpriteManager.Add(new pBox(
                new Vector2(27.5f, 62),
                new Vector2(GameBase.WindowManager.WidthScaled - 55, 1),
                1,
                Color.White));

            t_categorySelection = new pText(
                    "searching newest charts...",
                    14, new Vector2(27.5f, 70), 1, true,
                    Color.White)
                {
                    Origin = OriginTypes.TopLeft
                };
            baseSpriteManager.Add(t_categorySelection);
            #endregion

            sa_chartList = new pScrollableArea(new RectangleF(13.75f, 90, GameBase.WindowManager.WidthScaled - 27.5f, GameBase.WindowManager.HeightScaled - 27.5f - 90), Vector2.Zero, true);

            // The two placeholders receive the configured username and the password in its hashed
            // representation.
            pWebRequest r = new pWebRequest(ConfigManager.sWebHost + "/web/osu-charts.php?u={0}&h={1}", ConfigManager.sUsername, ConfigManager.Password.Get(Representation.Hashed));
            r.Finished += delegate(pWebRequest req, Exception e)
            {
                byte[] b = req.ResponseData ?? new byte[0];
                charts = new List<Chart>();

                // Each newline-separated line is one chart record whose fields are separated by
                // '|'.
                string[] cs = Encoding.UTF8.GetString(b).Split('\n');

                foreach (string line in cs)
                {
                    // A line whose Chart construction throws is skipped, so one malformed line
                    // does not discard the rest.
                    try
                    {
                        charts.Add(new Chart(line.Split('|')));
                    }
                    catch (Exception) { continue; }
                }

                // On an empty result, charts stays an empty list, so later searches lay out
                // nothing and no legend is added.
                if (charts.Count == 0)
                {
                    t_categorySelection.Text = "no results.";
                    return;
                }

                // Calling the change handler directly applies any text already typed to the fresh
                // list and performs the first layout.
                searchBox_OnChange(searchBox, false);
                t_categorySelection.Text = "";
                
                #region legend

                pSprite legendHeading = new pSprite(SkinManager.Load("chartintro2"), new Vector2(10, 0), SpriteManager.drawOrderFwd(GameBase.Time), true, Color.White);
                legendHeading.TagNumeric = -1;
                legendHeading.Tag = "legend";
                sa_chartList.SpriteManager.Add(legendHeading);
                // The heading is then removed from any chart's sprite list that contains it,
                // leaving the scroll area as its only holder.
                foreach (Chart c in charts)
                {
                    if (c.spriteManager.SpriteList.Contains(legendHeading))
                    {
                        c.spriteManager.SpriteList.Remove(legendHeading);
                    }
                }

                #endregion
            };
            r.Perform();

            backButton = new BackButton(delegate(object sender, EventArgs e)
            {
                GameBase.ChangeMode(OsuModes.Menu, false);
            }, true, false);
            spriteManagerTop.Add(backButton.SpriteCollection);

            KeyboardHandler.OnKeyPressed += onKeyPressed;

            base.Initialize();
        }

        private void DoLayout()
        {
            int index = 0;
            foreach (Chart c in charts)
            {
                if (c.Visible)
                {
                    // Only visible charts advance index. With three visible charts their offsets
                    // are 0, -90 and -180, and hidden charts keep whatever offset they had before.
                    c.spriteManager.ViewOffset.Y = -index * 90;
                    index++;
                }

                // Every chart is added to the scroll area, visible or not, and the Contains check
                // keeps repeated layouts from adding it twice.
                if (!sa_chartList.Children.Contains(c.spriteManager))
                    sa_chartList.Children.Add(c.spriteManager);
            }
            // Content height is 90 per visible chart, so three matches give 270 units to scroll
            // through.
            sa_chartList.SetContentDimensions(new Vector2(0, 90 * index));
        }

        bool onKeyPressed(object sender, Keys k)
        {
            // Escape goes through the back button's click, so both paths reach the menu the same
            // way, and returning true marks the key as handled.
            if (k == Keys.Escape)
            {
                backButton.Click();
                return true;
            }
            return false;
        }

        void searchBox_OnChange(pTextBox sender, bool newText)
        {
            if (charts == null) return;
            charts.ForEach(delegate(Chart c)
            {
                // While the search box still holds its default content every chart is shown;
                // otherwise Chart.Search decides from the typed text.
                c.Visible = searchBox.IsDefault || c.Search(sender.Text);
            });
            DoLayout();
        }

        public override void Draw()
        {
            base.Draw();
            baseSpriteManager.Draw();

            // The chart list is drawn after the base sprites and before spriteManagerTop, so the
            // back button appears above the list.
            sa_chartList.Draw();

            spriteManagerTop.Draw();
        }

        public override void Update()
        {
            base.Update();
            sa_chartList.Update();
        }

        protected override void Dispose(bool disposing)
        {
            // Removing the subscription added in Initialize stops Escape presses from reaching
            // this screen after it is disposed.
            KeyboardHandler.OnKeyPressed -= onKeyPressed;
            
            sa_chartList.Dispose();
            searchBox.Dispose();
            spriteManagerTop.Dispose();
            baseSpriteManager.Dispose();

            base.Dispose(disposing);
        }
    }
}
