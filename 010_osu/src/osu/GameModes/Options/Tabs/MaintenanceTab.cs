/*
 * Builds the maintenance page as a grid of buttons whose click handlers run one-off jobs on the
 * beatmap library, the skin and the game folder. The columns sit at x 10 and x 270, and each pair
 * of rows is 44 px below the last (y 90, 134, 178). The deleteUnmapped variable is reused for
 * every button, and each button's sprites go into SpriteManager as soon as it is built. Handlers
 * open the current directory through the host and queue star rating calculations. They also delete
 * unranked maps others made after the user confirms. Finally, they start the skin conversion in
 * the background and clear the new-map flag on every beatmap.
 */
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.GameModes.Play;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Helpers;
using System.Collections.Generic;
using System;
using osu.GameplayElements.Beatmaps;
using osu_common;
using System.Runtime.InteropServices;
using osu.Graphics.UserInterface;
using osu.Graphics.Sprites;
using osu.Graphics.Renderers;
using osu.Graphics.Skinning;
using osu.Jobs;
using osu.GameModes.Options.Tabs;
using osu.Localisation;

namespace osu.GameModes.Options.Tabs
{
    public class MaintenanceTab : OptionsTab
    {
        public MaintenanceTab(Game game)
            : base(game)
        {
        }

        public override string Name
        {
            get { return LocalisationManager.GetString(OsuString.Options_TabMaintenance); }
        }

        public override void InitializeTab()
        {
            int yStart = 90;
            int diff = 22;

            pButton deleteUnmapped = new pButton(
                "Open osu! folder",
                new Vector2(10, yStart), new Vector2(230, 30), 0.9f, Color.BlueViolet,
                (a, b) =>
                {
                    // Opens the process's current working directory through the game host.
                    GameBase.Instance.Host.PresentDirectory(Environment.CurrentDirectory);
                });

            SpriteManager.Add(deleteUnmapped.SpriteCollection);

            deleteUnmapped = new pButton(
                "Pre-generate Star Ratings",
                new Vector2(10 + 260, yStart), new Vector2(230, 30), 0.9f, Color.DarkOrange,
                (a, b) =>
                {
                    // Three modes times ten mod combinations gives 30 calls, each scheduling
                    // difficulty jobs for all maps in that mode and mod set.
                    List<PlayModes> modes = new List<PlayModes>()
                    {
                        PlayModes.Osu,
                        PlayModes.Taiko,
                        PlayModes.CatchTheBeat,
                    };

                    List<Mods> mods = new List<Mods>()
                    {
                        Mods.None,
                        Mods.Hidden,
                        Mods.HardRock,
                        Mods.DoubleTime,
                        Mods.Flashlight,
                        Mods.Easy,
                        Mods.HalfTime,
                        Mods.Hidden | Mods.HardRock,
                        Mods.DoubleTime | Mods.Hidden,
                        Mods.DoubleTime | Mods.Easy,
                    };

                    foreach (var mode in modes)
                    {
                        foreach (var mod in mods)
                        {
                            DifficultyCalculator.ScheduleJobsForAllMaps(mode, mod);
                        }
                    }
                });

            SpriteManager.Add(deleteUnmapped.SpriteCollection);

            yStart += diff * 2;

            deleteUnmapped = new pButton(
                LocalisationManager.GetString(OsuString.Options_DeleteAllUnrankedMaps),
                new Vector2(10, yStart), new Vector2(230, 30), 0.9f, Color.DarkOrange,
                delegate
                {
                    // A map is picked when it is pending or not submitted, made by someone other
                    // than the configured username, and no map in the same folder is ranked or
                    // made by that user. A folder holding two pending maps from another creator
                    // yields both; one ranked map in that folder saves them all.
                    List<Beatmap> unmapped = BeatmapManager.Beatmaps.FindAll(
                        delegate(Beatmap bm)
                        {
                            if (bm.SubmissionStatus == SubmissionStatus.Pending || bm.SubmissionStatus == SubmissionStatus.NotSubmitted)
                            {
                                if (bm.Creator != ConfigManager.sUsername)
                                {
                                    return
                                        BeatmapManager.Beatmaps.FindAll(
                                            delegate(Beatmap bm2) { return bm2.ContainingFolder == bm.ContainingFolder && (bm2.SubmissionStatus == SubmissionStatus.Ranked || bm2.Creator == ConfigManager.sUsername); })
                                            .Count == 0;
                                }
                            }

                            return false;
                        });

                    // MenuActive is raised around the modal box and lowered afterwards, whatever
                    // the answer.
                    GameBase.MenuActive = true;

                    // The warning text includes how many maps were found; deletion and the forced
                    // full refresh happen only on OK.
                    if (NotificationManager.MessageBox(string.Format(LocalisationManager.GetString(OsuString.Options_DeleteWarning), unmapped.Count), MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == MessageBoxResult.OK)
                    {
                        unmapped.ForEach(delegate(Beatmap dl) { BeatmapManager.DeleteBeatmap(dl, true); });

                        BeatmapImport.ForceFullRefresh = true;
                    }

                    GameBase.MenuActive = false;

                    // The current beatmap is cleared even when the user cancels.
                    BeatmapManager.Current = null;
                });

            SpriteManager.Add(deleteUnmapped.SpriteCollection);

            deleteUnmapped = new pButton(
                "Generate @1x sprites from skin",
                new Vector2(10 + 260, yStart), new Vector2(230, 30), 0.9f, Color.DarkOrange,
                (_, _) => { _ = Task.Run(SkinHighQualityConvertJob.RunJobAsync); });

            SpriteManager.Add(deleteUnmapped.SpriteCollection);

            yStart += diff * 2;

            deleteUnmapped = new pButton(
                LocalisationManager.GetString(OsuString.Options_MarkMapsPlayed),
                new Vector2(10, yStart), new Vector2(230, 30), 0.9f, Color.DarkOrange,
                delegate
                {
                    // Clears the new flag on every loaded beatmap, then shows a confirmation for
                    // 4000 ms.
                    BeatmapManager.Beatmaps.ForEach(delegate(Beatmap bm) { bm.NewFile = false; });

                    NotificationManager.ShowMessage(LocalisationManager.GetString(OsuString.Options_MarkMapsPlayed_Success), Color.YellowGreen, 4000);
                });

            // The tooltip is set on every sprite in the button, so hovering any part of it shows
            // the text.
            deleteUnmapped.SpriteCollection.ForEach(delegate(pSprite p) { p.ToolTip = LocalisationManager.GetString(OsuString.Options_MarkMapsPlayed_Tooltip); });

            SpriteManager.Add(deleteUnmapped.SpriteCollection);
        }
    }
}
