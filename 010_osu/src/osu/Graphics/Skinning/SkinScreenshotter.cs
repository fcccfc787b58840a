/*
 * Drives the game through a fixed tour of screens and saves a PNG of each into a folder named
 * after the current skin. The whole run happens on a background thread, with a set of config
 * values overridden by nested using blocks, and Running marks it. Game-state changes are queued on
 * GameBase.Scheduler and captures on Engine.GraphicsScheduler. Meanwhile the background thread
 * paces itself with sleeps and frame counts. At the end the play mode, mods and game mode are put
 * back, and then either the folder is opened or the game exits.
 */
using Zallevan.Engine;
using Zallevan.Engine.Platform;
using osu.Configuration;
using osu.GameModes.Play;
using osu.GameModes.Select;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.Graphics.Notifications;
using osu.Graphics.UserInterface;
using osu_common;
using System;
using System.IO;
using System.Threading;
using Zallevan.Engine.Graphics;
using OutputWindow = System.Console;

namespace osu.Graphics.Skinning;

public static class SkinScreenshotter
{
    public static bool Running { get; private set; }

    public static void ScreenshotAllModes(bool exit = false)
    {
        GameBase.RunBackgroundThread(() =>
        {
            // Set inside the thread, so it can still be false for a moment after
            // ScreenshotAllModes returns.
            Running = true;

            using (new Override<FrameSync>(ConfigManager.sFrameSync, FrameSync.Limit30))
            using (new Override<UpdateRate>(ConfigManager.sUpdateRate, UpdateRate.Limit30))
            using (new OverrideBool(ConfigManager.sComboBurst, true))
            using (new OverrideBool(ConfigManager.dShowOnScreenLog, false))
            using (new OverrideBool(ConfigManager.gHardwareCursor, false))
            using (new OverrideInt(ConfigManager.sDimLevel, 80))
            using (new OverrideBool(ConfigManager.sFpsCounter, false))
            using (new OverrideBool(ConfigManager.sShowStoryboardInMenu, false))
            using (new OverrideBool(ConfigManager.sRandomSkinOnPlay, false))
            using (new OverrideBool(ConfigManager.sComboBurst, true))
            using (new OverrideBool(ConfigManager.sAnnoyingComboBursts, false))
            {
                try
                {
                    GameBase.BringToFront();
                    GameBase.Platform.Focus();

                    screenshotAllModes(exit);
                }
                catch (Exception e)
                {
                    OutputWindow.WriteLine(e);

                    GameBase.Platform.ShowMessageBox(e.ToString(), "Error while screenshotting skin", MessageBoxButtons.OK, MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);
                }

                // Also reached after the catch, so a failed run still clears Running.
                Running = false;
            }
        });
    }

    private static void waitForFrames(int count = 3)
    {
        // Waits for count + 1 frames: starting at frame 100 with count 3, waitUntil is 103, and
        // the loop ends once frame 104 has been rendered.
        long waitUntil = GameBase.TotalFramesRendered + count;

        while (GameBase.TotalFramesRendered <= waitUntil)
            Thread.Sleep(16); //Wait 1 frame, ~60 Hz.
    }

    private static void goToMode(OsuModes mode, int delayMs = 2500)
    {
        GameBase.ChangeModeInstant(mode);
        waitForFrames();

        // Play mode waits with no time limit until the player reaches Playing; other modes just
        // sleep for delayMs.
        if (mode == OsuModes.Play)
            while (Player.Instance == null || Player.Instance.Status != PlayerStatus.Playing)
                Thread.Sleep(16); //Wait 1 frame, ~60 Hz.
        else
            Thread.Sleep(delayMs);
    }

    private static void screenshot(string folder, string name)
    {
        // The capture runs later on the graphics thread. The caller does not wait for it to
        // finish, and a failure there is rethrown on that thread after the message box.
        Engine.GraphicsScheduler.Add(() =>
        {
            try
            {
                using (MemoryStream stream = GameBase.GetScreenShotStream(ImageFileFormat.Png))
                {
                    if (stream == null)
                        throw new Exception("Could not get screenshot.");

                    string subFolder = Path.Combine(GameBase.EXPORT_FOLDER, folder);
                    string filePath = Path.Combine(subFolder, name + ".png");

                    Directory.CreateDirectory(subFolder);

                    using (Stream fileStream = File.Create(filePath))
                    {
                        stream.CopyTo(fileStream);

                        NotificationManager.ShowMessageMassive($"Screenshotted {name}", 500);
                    }
                }
            }
            catch (Exception e)
            {
                GameBase.Platform.ShowMessageBox(e.ToString(), "Error while screenshotting " + name, MessageBoxButtons.OK, MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
                throw;
            }
        }, false);
        waitForFrames(1); //Fixes race condition for directory creation.
    }

    private static void goToDialog(pDialog dialog, int delayMs = 1000)
    {
        GameBase.Scheduler.Add(() =>
        {
            GameBase.ShowDialog(dialog);
        }, false);
        Thread.Sleep(delayMs);
    }

    private static void autoplayMap(string md5)
    {
        // OR keeps any mods already enabled and adds Autoplay.
        ModManager.ModStatus |= Mods.Autoplay;

        BeatmapManager.Current = BeatmapManager.GetBeatmapByChecksum(md5);

        // Entering Play with Autoplay set is expected to give a ReplayWatcher as RunningGameMode,
        // and its overlay is hidden right after.
        goToMode(OsuModes.Play);

        ((ReplayWatcher)GameBase.RunningGameMode).HideOverlay = true;
    }

    private static void screenshotAllModes(bool exit = false)
    {
        NotificationManager.ShowMessageMassive(SkinManager.Current.RawName, 1000);

        string folderName = SkinManager.Current.RawName + " screenshots";

        GameBase.Scheduler.Add(() => GameBase.Options.Expanded = false, false);

        // Player mode, game mode and mods are saved here and put back at the end of the tour.
        PlayModes oldMode = Player.Mode;
        OsuModes gameMode = GameBase.Mode;
        Mods oldMods = ModManager.ModStatus;

        Player.Mode = PlayModes.OsuStandard;

        goToMode(OsuModes.Menu, 1500);
        screenshot(folderName, "menu");

        //Screenshot song select
        BeatmapManager.Current = BeatmapManager.GetBeatmapByChecksum("14239042515d4629ade5a9b1f4643d71"); 
        goToMode(OsuModes.SelectPlay);

        screenshot(folderName, "songselect");

        ModSelection mods = null;
        // The dialog is built on the scheduler. The one-frame wait lets that run, so mods is
        // assigned before goToDialog reads it.
        GameBase.Scheduler.Add(() =>
        {
            mods = new ModSelection(ModSelectionType.All);
        }, false);
        waitForFrames(1);
        goToDialog(mods);

        screenshot(folderName, "mods");
        GameBase.Scheduler.Add(() => mods?.Close(false), false);

        //Screenshot gameplay
        autoplayMap("14239042515d4629ade5a9b1f4643d71");

        // The gameplay captures come about 6, 8.5 and 11 seconds after play has reached Playing.
        Thread.Sleep(6000);

        screenshot(folderName, "gameplay-1");

        Thread.Sleep(2500);

        screenshot(folderName, "gameplay-2");

        Thread.Sleep(2500);

        screenshot(folderName, "gameplay-3");

        //Screenshot ranking screen
        Player.currentScore.Pass = true;

        // The score was marked as passed just above, before the ranking screen is entered and
        // Progress(false) is called on it.
        goToMode(OsuModes.Rank, 1000);
        ((GameModes.Ranking.Ranking)GameBase.RunningGameMode).Progress(false);

        screenshot(folderName, "ranking");

        //Screenshot spinner
        autoplayMap("7e974d086b522b20ecd18127a59b0161");
        // ProcessHeaders runs before RealDrainLength is read in the loop below.
        BeatmapManager.Current.ProcessHeaders();

        // Each pass sleeps for an eighth of RealDrainLength, and the first capture is skipped.
        // With a drain length of 40, each sleep is 5000 ms, and spinner-1 to spinner-4 are taken
        // at about 10, 15, 20 and 25 s.
        for (int i = 0; i < 5; i++)
        {
            Thread.Sleep((int)(BeatmapManager.Current.RealDrainLength / 8f * 1000f));

            if (i != 0)
                screenshot(folderName, "spinner-" + i);
        }

        Thread.Sleep(2500);

        screenshot(folderName, "spinner-final");

        //Screenshot pause
        goToMode(OsuModes.Rank, 500);
        // Going to Rank and back to Play restarts the map for the pause and fail captures.
        goToMode(OsuModes.Play);
        Thread.Sleep(2500);

        Player.Instance.TogglePause();
        Thread.Sleep(1000);

        waitForFrames(3);

        screenshot(folderName, "pause");

        Player.Instance.TogglePause();
        Thread.Sleep(1000);

        Player.Instance.OnFailableHp();
        Thread.Sleep(250);

        // With Failed set, this third toggle leads to the screen captured as fail.
        Player.Failed = true;
        Player.Instance.TogglePause();
        Thread.Sleep(1000);

        waitForFrames(3);

        screenshot(folderName, "fail");

        //Change back to default mode & random map
        Player.Mode = oldMode;
        ModManager.ModStatus = oldMods;
        // Uses ChangeMode rather than ChangeModeInstant, unlike the mode changes made during the
        // tour.
        GameBase.ChangeMode(gameMode, false);

        // Waits 500 ms on the scheduler before showing the final message and then either exiting
        // or opening the export folder.
        GameBase.Scheduler.AddDelayed(() =>
        {
            NotificationManager.ClearMessageMassive();
            NotificationManager.ShowMessageMassive("Done screenshotting " + SkinManager.Current.RawName + ".", 5000);

            if (exit)
                GameBase.ChangeModeInstant(OsuModes.Exit);
            else
                GameBase.OpenFolder(Path.Combine(GameBase.EXPORT_FOLDER, folderName));
        }, 500, false);
    }
}
