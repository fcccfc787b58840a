/*
 * Drives replay video renders and replay analysis runs through static state that the game loop,
 * audio engine and input manager read. BeginRender, BeginAutoplayRender and BeginAnalysis stop any
 * running operation, record the new one and switch the game into Play. Once the player reports it
 * is ready, TryStart activates the run, choosing a dump manager by renderer for renders. Each
 * tick, IncrementFrame decides whether that tick is captured or skipped, and RenderFrameReady
 * feeds audio, writes the frame and checks for the end. Stop writes any analysis file, stops the
 * dump, resets the state and finally invokes the analysis callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using osu_common;
using osu_common.Helpers;
using osu.Audio;
using osu.Configuration;
using osu.Graphics.Notifications;
using osu.GameplayElements.Scoring;
using osu.GameplayElements.Beatmaps;
using osu.Input;
using osu.Online;
using osu.GameModes.Play;
using osu.Helpers;

namespace osu.ReplayRendering
{
    internal static class ReplayRenderController
    {
        /// <summary>
        /// Which kind of run is under way; None when idle.
        /// </summary>
        private enum ReplayRenderOperation
        {
            None,
            Render,
            Analysis
        }

        /// <summary>
        /// Requested means a run has begun but TryStart has not yet activated it; Active means it
        /// is running.
        /// </summary>
        internal static bool Requested;
        internal static bool Active;
        internal static Score Score;
        internal static IReplayDumpManager Dump;

        //Replay Rendering
        internal static bool FastFrame;
        /// <summary>
        /// Captured frames per second, clamped by TryStart to 1..1000, with non-positive settings
        /// becoming 60.
        /// </summary>
        static int framerate;

        // This thingy is to ensure the correct number of frames from a floating point framerate,
        // and to make sure the framerate is inderectly interpolated to the replay itself
        static int[] frameDelays;
        /// <summary>
        /// Next frameDelays entry to load; wraps by modulo.
        /// </summary>
        static int curDelayIndex;
        /// <summary>
        /// Ticks left to skip before the next capture.
        /// </summary>
        static int curDelay;

        internal static bool AnalysisMode;
        internal static List<ReplayEvent> AnalysisEvents;
        internal static string AnalysisScoreChecksum;

        /// <summary>
        /// Also serves as milliseconds per second for the frame delays and as the framerate
        /// ceiling.
        /// </summary>
        private const int RenderEndPadding = 1000;
        /// <summary>
        /// Extra time analysis keeps running past the last replay frame or hit object.
        /// </summary>
        private const int AnalysisEndPadding = 3000;
        /// <summary>
        /// Audio time at which a render ends once gameplay completes; null until then.
        /// </summary>
        private static int? renderEndTime;
        private static ReplayRenderOperation operation = ReplayRenderOperation.None;
        internal delegate void ReplayAnalysisFinishedHandler(Score score, string analysisPath, bool success);
        internal static ReplayAnalysisFinishedHandler AnalysisFinished;
        internal static string OutputNameOverride;

        internal static bool IsRunningOrPending
        {
            // True while anything is pending, active or left in analysis mode; the Begin methods
            // and StopFromGameplay use it to decide whether to call Stop.
            get { return Requested || Active || Dump != null || operation != ReplayRenderOperation.None || AnalysisMode || GameBase.AnalysisMode; }
        }

        internal static bool IsAnalysisRunning
        {
            get { return operation == ReplayRenderOperation.Analysis || AnalysisMode || GameBase.AnalysisMode; }
        }

        internal static bool IsRenderRunning
        {
            get { return operation == ReplayRenderOperation.Render; }
        }

        internal static void Request(Score score)
        {
            BeginRender(score);
        }

        internal static void BeginRender(Score score)
        {
            // Any current run is stopped first, which also fires a pending analysis callback.
            if (IsRunningOrPending)
                Stop();

            operation = ReplayRenderOperation.Render;
            Score = score;
            Requested = true;
            Active = false;
            FastFrame = false;
            AnalysisMode = false;
            AnalysisEvents = null;
            AnalysisScoreChecksum = null;
            AnalysisFinished = null;
            AudioEngine.ReplayAnalysisManualTime = false;

            GameBase.AnalysisMode = false;
            GameBase.BeginReplayRenderTiming();
            GameBase.RenderingMode = true;
            AudioEngine.ResetReplayRenderBassMix();
            // Autoplay renders share every step above and differ only in how playback starts.
            StartReplayPlayback(score);
        }

        internal static void BeginAutoplayRender(Beatmap beatmap, Mods mods)
        {
            if (IsRunningOrPending)
                Stop();

            operation = ReplayRenderOperation.Render;
            Score = null;
            Requested = true;
            Active = false;
            FastFrame = false;
            AnalysisMode = false;
            AnalysisEvents = null;
            AnalysisScoreChecksum = null;
            AnalysisFinished = null;
            AudioEngine.ReplayAnalysisManualTime = false;

            GameBase.AnalysisMode = false;
            GameBase.BeginReplayRenderTiming();
            GameBase.RenderingMode = true;
            AudioEngine.ResetReplayRenderBassMix();
            StartAutoplayPlayback(beatmap, mods);
        }

        private static void StartReplayPlayback(Score score)
        {
            if (score == null)
                return;

            // Replay data is loaded from local storage, and parsed, only when missing.
            if (score.rawReplayCompressed == null)
                score.LoadLocalData();

            if (score.replay == null || score.replay.Count == 0)
                score.ReadReplayData();

            StreamingManager.StopSpectating(false);

            InputManager.ReplayMode = true;
            InputManager.ReplayScore = score;
            InputManager.ReplayStartTime = 0;
            InputManager.ReplayStreaming = false;
            InputManager.ReplayFrame = 0;

            Player.Seed = score.Seed;
            ModManager.ModStatus = score.enabledMods;

            // If no beatmap matches the checksum, the current beatmap stays selected.
            Beatmap map = BeatmapManager.GetBeatmapByChecksum(score.fileChecksum);
            if (map != null)
                BeatmapManager.Current = map;

            GameBase.ChangeMode(OsuModes.Play);
        }

        private static void StartAutoplayPlayback(Beatmap beatmap, Mods mods)
        {
            if (beatmap == null)
                return;

            StreamingManager.StopSpectating(false);
            BeatmapManager.Current = beatmap;

            InputManager.ReplayMode = false;
            InputManager.ReplayScore = null;
            InputManager.ReplayStartTime = 0;
            InputManager.ReplayStreaming = false;
            InputManager.ReplayFrame = 0;

            // Autoplay is added to the given mods, and replay input stays off because no replay
            // drives play.
            ModManager.ModStatus = mods | Mods.Autoplay;

            GameBase.ChangeMode(OsuModes.Play);
        }

        internal static void RenderFrameReady()
        {
            if (!Active)
                return;

            // Analysis runs capture nothing.
            if (operation == ReplayRenderOperation.Analysis)
                return;

            if (Dump == null)
                return;

            // Audio is fed on every tick, skipped or not, while only captured ticks write a frame.
            Dump.UpdateAudio();

            if (!FastFrame)
                Dump.WriteFrame();

            if (shouldStopRenderAtEndOfAudio())
                finishRenderAtEndOfAudio();
        }

        private static void finishRenderAtEndOfAudio()
        {
            StopFromGameplay();
            InputManager.ReplayMode = false;
            InputManager.ReplayScore = null;
            // Replay input is cleared after Stop, and the game returns to song select.
            GameBase.ChangeMode(OsuModes.SelectPlay);
        }

        private static bool shouldStopRenderAtEndOfAudio()
        {
            if (operation != ReplayRenderOperation.Render)
                return false;

            if (!GameBase.RenderingMode)
                return false;

            // The end time set when gameplay completed takes priority.
            if (renderEndTime.HasValue && AudioEngine.Time >= renderEndTime.Value)
                return true;

            // With an unknown audio length, only renderEndTime can end the render.
            if (AudioEngine.AudioLength <= 0)
                return false;

            // Otherwise the render ends 1000 ms past the end of the track, measured without the
            // audio offset, or from 100 ms before the end if playback has already stopped.
            if (AudioEngine.Time - AudioEngine.Offset >= AudioEngine.AudioLength + RenderEndPadding)
                return true;

            if (AudioEngine.AudioState == AudioStates.Stopped && AudioEngine.Time - AudioEngine.Offset >= AudioEngine.AudioLength - 100)
                return true;

            return false;
        }

        //This is to start just after the gamebase frame renderer did its job as well as player not dense replay frame rendering code
        internal static void TryStart()
        {
            if (operation == ReplayRenderOperation.Analysis)
            {
                // Waits until the player exists and reports it is ready.
                if (!Requested || Active || Player.Instance == null || Player.Instance.ReplayRenderReady == false)
                    return;

                framerate = ConfigManager.sReplayRendererFramerate.Value <= 0 ? 60 : ConfigManager.sReplayRendererFramerate.Value;
                if (framerate < 1)
                    framerate = 60;

                // Capping at 1000 keeps every frame delay at least one tick.
                if (framerate > RenderEndPadding)
                    framerate = RenderEndPadding;

                GameBase.BeginReplayRenderTiming();
                GameBase.RenderingMode = true;
                GameBase.FastFrame = false;
                // Analysis has no dump manager; manual audio timing is switched on instead.
                AudioEngine.ReplayAnalysisManualTime = true;
                CalculateFrameDelays();
                Active = true;
                Requested = false;
                FastFrame = false;
                return;
            }

            if (operation != ReplayRenderOperation.Render)
                return;

            if (!Requested || Active || Player.Instance == null || Player.Instance.ReplayRenderReady == false)
                return;

            // Only OpenGL, DX11 and D3D have dump managers.
            if (GameBase.OGL == false && GameBase.DX11 == false && GameBase.D3D == false)
            {
                NotificationManager.ShowMessageMassive("What the hell kind of renderer are you using?", 2000, NotificationManager.NotificationType.Error);
                Stop();
                return;
            }

            try
            {
                framerate = ConfigManager.sReplayRendererFramerate.Value <= 0 ? 60 : ConfigManager.sReplayRendererFramerate.Value;
                if (framerate < 1)
                    framerate = 60;

                if (framerate > RenderEndPadding)
                    framerate = RenderEndPadding;

                CalculateFrameDelays();

                if (GameBase.DX11)
                    Dump = new Dx11ReplayDumpManager();
                else if (GameBase.D3D)
                    Dump = new XnaReplayDumpManager();
                else
                    Dump = new OpenGlReplayDumpManager();
                // Dump is assigned before Initialize, so if Initialize throws, the Stop in the
                // handler still reaches it.
                Dump.Initialize(framerate);

                Active = true;
                Requested = false;
                FastFrame = false;
            }
            catch (Exception err)
            {
                NotificationManager.ShowMessageMassive("Replay render failed:\n" + err.Message, 4000, NotificationManager.NotificationType.Error);
                Stop();
            }
        }

        internal static bool IncrementFrame()
        {
            if (operation == ReplayRenderOperation.Analysis)
            {
                // Analysis ends itself once play passes the end time.
                if (shouldStopAnalysisAtEnd())
                {
                    StopFromGameplay();
                    FastFrame = false;
                    return false;
                }
            }

            if (!Active || frameDelays == null || frameDelays.Length == 0)
            {
                FastFrame = false;
                return false;
            }

            // Returns false (capture) when the countdown reaches zero and loads the next delay
            // minus one; otherwise returns true (skip). With [17,17,16], the first call captures,
            // the next 16 skip, and so on: 3 captures per 50 ticks.
            if (curDelay-- == 0)
            {
                curDelay = frameDelays[curDelayIndex++ % frameDelays.Length] - 1;
                FastFrame = false;
                return false;
            }

            FastFrame = true;
            return true;
        }

        private static int GCD(int a, int b)
        {
            // Euclid's algorithm; GCD(0, n) returns n, which keeps the divisor nonzero when the
            // framerate divides 1000.
            while (b > 0)
            {
                int temp = a % b;
                a = b;
                b = temp;
            }

            return a;
        }

        private static void CalculateFrameDelays()
        {
            // Example at 60 fps: remainder 40, common delay 16, divisor GCD(40,60) = 20, so 3
            // entries, 2 of them one higher: [17,17,16]. That is 50 ticks per 3 frames, averaging
            // 1000/60. At 1000 fps the table is [1].
            int remainder = RenderEndPadding % framerate;
            int commonDelay = RenderEndPadding / framerate;
            int divisor = GCD(remainder, framerate);
            int count = remainder / divisor;
            frameDelays = new int[framerate / divisor];

            for (int i = 0; i < frameDelays.Length; i++)
                frameDelays[i] = commonDelay;

            for (int i = 0; i < count; i++)
                frameDelays[i]++;

            curDelayIndex = 0;
            curDelay = 0;
        }

        internal static void UpdateAudio()
        {
            if (Active && Dump != null)
                Dump.UpdateAudio();
        }

        internal static void Stop()
        {
            // The kind of run and the callback are captured here because the reset below clears
            // them.
            bool wasRenderOperation = operation == ReplayRenderOperation.Render || GameBase.RenderingMode;
            bool wasAnalysisOperation = operation == ReplayRenderOperation.Analysis || AnalysisMode || GameBase.AnalysisMode;
            Score finishedScore = Score;
            string analysisPath = null;
            bool analysisSuccess = false;
            ReplayAnalysisFinishedHandler analysisHandler = AnalysisFinished;

            if (wasAnalysisOperation)
            {
                try
                {
                    // Written before any reset, since it reads Score, AnalysisEvents and the
                    // checksum.
                    analysisPath = WriteAnalysis();
                    analysisSuccess = !String.IsNullOrEmpty(analysisPath);
                }
                catch (Exception err)
                {
                    NotificationManager.ShowMessageMassive("Replay analysis failed:\n" + err.Message, 4000, NotificationManager.NotificationType.Error);
                }
            }

            if (Dump != null)
            {
                try
                {
                    // A failing dump stop is reported, but the rest of the state still resets.
                    Dump.Stop();
                }
                catch (Exception err)
                {
                    NotificationManager.ShowMessageMassive("Replay dump stop failed:\n" + err.Message, 5000, NotificationManager.NotificationType.Error);
                }
                Dump = null;
            }

            Active = false;
            Requested = false;
            FastFrame = false;
            Score = null;
            OutputNameOverride = null;
            operation = ReplayRenderOperation.None;
            AnalysisMode = false;
            AnalysisEvents = null;
            AnalysisScoreChecksum = null;
            AnalysisFinished = null;
            frameDelays = null;
            curDelayIndex = 0;
            curDelay = 0;
            framerate = 0;
            renderEndTime = null;

            AudioEngine.ReplayAnalysisManualTime = false;

            GameBase.RenderingMode = false;
            GameBase.AnalysisMode = false;
            GameBase.FastFrame = false;

            // Normal playback is restored only after a render, not after analysis.
            if (wasRenderOperation && !wasAnalysisOperation)
                AudioEngine.RestorePlaybackAfterReplayRender();

            if (GameBase.knockoutManager != null)
            {
                try
                {
                    GameBase.knockoutManager.Dispose();
                }
                catch {}
                GameBase.knockoutManager = null;
            }

            GameBase.KnockoutMode = false;

            // The callback runs last, after all state is reset, with the score, path and result
            // captured above.
            if (wasAnalysisOperation && analysisHandler != null)
                analysisHandler(finishedScore, analysisPath, analysisSuccess);
        }

        internal static void BeginAnalysis(Score score)
        {
            BeginAnalysis(score, null);
        }

        internal static void BeginAnalysis(Score score, ReplayAnalysisFinishedHandler callback)
        {
            if (IsRunningOrPending)
                Stop();

            operation = ReplayRenderOperation.Analysis;
            Score = score;
            Requested = true;
            Active = false;
            FastFrame = false;
            // Analysis writes no video, so there is no dump manager.
            Dump = null;
            AudioEngine.ReplayAnalysisManualTime = false;

            AnalysisMode = true;
            AnalysisEvents = new List<ReplayEvent>();
            AnalysisScoreChecksum = score.LocalScoreChecksum;
            AnalysisFinished = callback;

            Beatmap map = BeatmapManager.GetBeatmapByChecksum(score.fileChecksum);
            if (map != null)
                Directory.CreateDirectory(GeneralHelper.Combine(Constants.General.exeDirectory, "Analysis", map.BeatmapId.ToString()));

            GameBase.AnalysisMode = true;
            // Rendering mode stays off until TryStart turns it on.
            GameBase.RenderingMode = false;
            GameBase.FastFrame = false;

            StartReplayPlayback(score);
        }

        private static string WriteAnalysis()
        {
            // Returns null and writes nothing when data is missing or the beatmap is unknown.
            if (Score == null || AnalysisEvents == null || AnalysisScoreChecksum == null)
                return null;

            Beatmap map = BeatmapManager.GetBeatmapByChecksum(Score.fileChecksum);
            if (map == null)
                return null;

            string dir = GeneralHelper.Combine(Constants.General.exeDirectory, "Analysis", map.BeatmapId.ToString());
            Directory.CreateDirectory(dir);

            // One file per score checksum in the beatmap's folder; FileMode.Create overwrites an
            // earlier run.
            string path = Path.Combine(dir, AnalysisScoreChecksum + ".bin");
            using (Stream s = File.Open(path, FileMode.Create))
            using (BinaryWriter writer = new BinaryWriter(s))
            {
                // Little-endian layout: a uint count, then 16 bytes per event (int time, uint
                // score, int combo, int type), so 100 events give 1,604 bytes.
                writer.Write((uint)AnalysisEvents.Count);
                for (int i = 0; i < AnalysisEvents.Count; i++)
                {
                    ReplayEvent e = AnalysisEvents[i];
                    writer.Write(e.time);
                    writer.Write(e.score);
                    writer.Write(e.combo);
                    writer.Write((int)e.type);
                }
            }

            NotificationManager.ShowMessage("Analysis written:\n" + path, Microsoft.Xna.Framework.Graphics.Color.YellowGreen, 5000);

            return path;
        }

        internal static void StopFromGameplay()
        {
            if (!IsRunningOrPending)
                return;

            Stop();
        }

        internal static void MarkGameplayCompleteForRender()
        {
            if (operation != ReplayRenderOperation.Render || !GameBase.RenderingMode)
                return;

            // Only the first completion counts; later calls keep the original end time.
            if (renderEndTime.HasValue)
                return;

            renderEndTime = AudioEngine.Time + RenderEndPadding;
        }

        private static bool shouldStopAnalysisAtEnd()
        {
            if (operation != ReplayRenderOperation.Analysis)
                return false;

            if (Score == null)
                return false;

            // The end time is the later of the last replay frame and the last hit object's end.
            int endTime = 0;

            if (Score.replay != null && Score.replay.Count > 0)
                endTime = Score.replay[Score.replay.Count - 1].time;

            if (Player.Instance != null && Player.Instance.hitObjectManager != null && Player.Instance.hitObjectManager.hitObjectsCount > 0)
            {
                int hitObjectEnd = Player.Instance.hitObjectManager.hitObjects[Player.Instance.hitObjectManager.hitObjectsCount - 1].EndTime;
                if (hitObjectEnd > endTime)
                    endTime = hitObjectEnd;
            }

            // With neither available, analysis does not end here.
            if (endTime <= 0)
                return false;

            // Example: a last frame at 120000 and a last object ending at 119500 stop analysis
            // once audio reaches 123000.
            return AudioEngine.Time >= endTime + AnalysisEndPadding;
        }
    }
}
