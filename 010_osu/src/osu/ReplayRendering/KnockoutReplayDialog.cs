/*
 * Shows a dialog that lists local replay files recorded on one beatmap, lets the user pick which
 * to include, and starts a knockout render from them. Replays are gathered from two folders,
 * deduplicated, and marked by whether an analysis file exists for them. Missing analysis is
 * produced by a nested queue that runs one replay at a time through the render controller and
 * reopens the dialog when done. More replays can be fetched from a remote score API on a worker
 * thread, written as replay files, and picked up by rebuilding the list. Starting a render copies
 * the chosen files to a per-beatmap folder, installs a KnockoutManager in global game state and
 * schedules an autoplay render.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using System.Threading;
using System.Security.Cryptography;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu_common;
using osu_common.Helpers;
using osu.Constants;
using osu.Graphics.UserInterface;
using osu.Graphics.Sprites;
using osu.Graphics.Notifications;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.Input;
using osu.Localisation;
using osu.Helpers;
using Titanic.API;
using Titanic.API.Models;
using Titanic.API.Requests;

namespace osu.ReplayRendering
{
    internal class KnockoutReplayDialog : pDialog
    {
        /// <summary>
        /// One selectable row of the list; Selected is flipped by the row's checkbox and read by
        /// startRender, HasAnalysis gates both rendering and the analysis queue.
        /// </summary>
        internal class KnockoutReplayCandidate
        {
            internal string FilePath;
            internal string PlayerName;
            internal uint Score;
            internal Mods Mods;
            internal bool Selected;
            internal bool HasAnalysis;
        }

        private readonly Beatmap beatmap;
        private readonly List<KnockoutReplayCandidate> candidates = new List<KnockoutReplayCandidate>();
        /// <summary>
        /// Keys come from getReplayIdentity; a replay already seen under the same key is skipped,
        /// so the first folder scanned wins when the same play exists twice.
        /// </summary>
        private readonly Dictionary<string, bool> loadedReplayIdentities = new Dictionary<string, bool>();

        /// <summary>
        /// Rebuilt from scratch by reloadReplayList; null until the first Display, which is why
        /// Update, Draw and Dispose all check it.
        /// </summary>
        private pScrollableArea scrollableArea;

        private const int listY = 80;
        private const int listWidth = 550;
        private const int listHeight = 190;
        private int listX;
        private const int rowX = 100;
        private const int rowHeight = 20;

        /// <summary>
        /// The vertical space value reserves room under the title for the replay list, whose top
        /// sits at listY and which is listHeight tall.
        /// </summary>
        internal KnockoutReplayDialog(Beatmap beatmap) : base("Knockout replay renderer\nSelect replays to include for " + beatmap.DisplayTitle, true, true)
        {
            this.beatmap = beatmap;
            currentVerticalSpace = 280;

            AddOption("Analyze missing", Color.CornflowerBlue, delegate { beginAnalysisQueue(); }, false);
            AddOption("Download from Titanic", Color.CornflowerBlue, delegate { beginTitanicDownload(); }, false);
            AddOption("Start render", Color.YellowGreen, delegate { startRender(); }, false);
            AddOption(LocalisationManager.GetString(OsuString.General_Cancel), Color.OrangeRed, delegate { Close(); }, false);
        }

        internal override void Display()
        {
            // The list is rebuilt on every Display, so replays or analysis files created since the
            // dialog was built show up.
            reloadReplayList();
            base.Display();
        }

        private void addReplayRow(KnockoutReplayCandidate candidate, int index)
        {
            // Rows stack at a fixed 20-pixel pitch after an 8-pixel top margin; for example index
            // 3 lands at y = 8 + 60 = 68 inside the scroll area.
            int y = 8 + (index * rowHeight);

            pCheckbox checkbox = new pCheckbox(scrollableArea.SpriteManager, getReplayRowText(candidate), 0.85f, new Vector2(rowX, y), 0.9f, candidate.Selected);
            checkbox.Tag = candidate;
            checkbox.Tooltip = candidate.FilePath;
            // The checkbox writes straight into the shared candidate object, so selections survive
            // until the list is next rebuilt, which creates new candidates.
            checkbox.OnCheckChanged += delegate(object sender, bool state)
            {
                candidate.Selected = checkbox.Checked;
            };
        }

        private string getReplayRowText(KnockoutReplayCandidate candidate)
        {
            // Score is grouped with thousands separators, so 1234567 shows as 1,234,567 in the
            // current culture.
            string line1 = getReplayPlayerName(candidate) + " - " + candidate.Score.ToString("N0") + " - " + candidate.Mods.ToString();
            if (!candidate.HasAnalysis)
                line1 += "  (no analysis)";
            return line1;
        }

        private string getReplayPlayerName(KnockoutReplayCandidate candidate)
        {
            // Names with exactly one '=' are cut to the part before it, so a fallback name built
            // as a prefix, '=' and a score id shows only the prefix; names with no '=' or several
            // are shown whole.
            string[] split = candidate.PlayerName.Split(new[] { '=' });
            if (split.Length != 2)
                return candidate.PlayerName;
            return split[0];
        }

        private void loadLocalReplays()
        {
            candidates.Clear();
            loadedReplayIdentities.Clear();
            // The user's replay folder is scanned before the Data/r download folder, so with
            // duplicate identities the user folder's file is the one listed.
            addReplaysFromFolder(GeneralHelper.Combine(new string[] { OsuMain.UserPath, "Replays" }));
            addReplaysFromFolder(GeneralHelper.Combine(new string[] { General.exeDirectory, "Data", "r" }));
        }

        private void addReplaysFromFolder(string folder)
        {
            if (!Directory.Exists(folder))
                return;

            string[] files = Directory.GetFiles(folder, "*.osr");
            for (int i = 0; i < files.Length; i++)
            {
                string file = files[i];
                Score score = ScoreManager.ReadReplayFromFile(file, false);
                if (score == null)
                    continue;
                // Only replays whose stored beatmap checksum equals this beatmap's checksum become
                // candidates; replays of other maps in the same folder are ignored.
                if (score.fileChecksum != beatmap.BeatmapChecksum)
                    continue;

                string identity = getReplayIdentity(score);
                if (loadedReplayIdentities.ContainsKey(identity))
                    continue;
                loadedReplayIdentities.Add(identity, true);

                // Analysis output is looked up as Analysis/<beatmap id>/<local score checksum>.bin
                // under the program folder; its existence alone decides HasAnalysis.
                string analysisFile = GeneralHelper.Combine(new string[] { General.exeDirectory, "Analysis", beatmap.BeatmapId.ToString(), score.LocalScoreChecksum + ".bin" });

                // Rows start selected exactly when analysis data exists, so a fresh dialog is
                // immediately ready to render.
                candidates.Add(new KnockoutReplayCandidate
                {
                    FilePath = file,
                    PlayerName = score.playerName,
                    Score = (uint)score.totalScore,
                    Mods = score.enabledMods,
                    Selected = File.Exists(analysisFile),
                    HasAnalysis = File.Exists(analysisFile)
                });
            }
        }

        private void startRender()
        {
            List<KnockoutReplayCandidate> selected = candidates.FindAll(delegate(KnockoutReplayCandidate c) { return c.Selected; });
            // An empty list is reported before an empty selection so the user is told to download
            // rather than to select.
            if (candidates.Count == 0)
            {
                NotificationManager.ShowMessage("No replays downloaded for this beatmap.\nDownload some to make a knockout!", Color.OrangeRed, 4000, null);
                return;
            }
            if (selected.Count == 0)
            {
                NotificationManager.ShowMessage("Select at least one replay.", Color.OrangeRed, 3000, null);
                return;
            }

            // Rendering is refused if even one selected replay lacks analysis; the user must run
            // the analysis queue first.
            List<KnockoutReplayCandidate> missingAnalysis = selected.FindAll(delegate(KnockoutReplayCandidate c) { return !c.HasAnalysis; });
            if (missingAnalysis.Count > 0)
            {
                NotificationManager.ShowMessage("Run analysis first. " + missingAnalysis.Count + " selected replay(s) have no analysis data.", Color.OrangeRed, 4000, null);
                return;
            }

            string knockoutFolder = GeneralHelper.Combine(new string[] { General.rendererDirectory, "Knockout", beatmap.BeatmapChecksum });
            Directory.CreateDirectory(knockoutFolder);

            // Old .osr files are cleared so a replay from a previous render of the same beatmap is
            // not picked up again.
            string[] existing = Directory.GetFiles(knockoutFolder, "*.osr");
            for (int i = 0; i < existing.Length; i++)
                File.Delete(existing[i]);

            for (int i = 0; i < selected.Count; i++)
            {
                // The zero-padded index prefix, e.g. 002-name.osr, keeps names distinct when two
                // folders hold files with the same name, and makes them sort in selection order.
                string dest = Path.Combine(knockoutFolder, i.ToString("000") + "-" + Path.GetFileName(selected[i].FilePath));
                File.Copy(selected[i].FilePath, dest, true);
            }

            KnockoutManager manager;
            // The manager is built before any global state is touched, so a failure here leaves
            // the previous knockout mode and mods as they were.
            try
            {
                manager = new KnockoutManager(knockoutFolder);
            }
            catch (Exception ex)
            {
                NotificationManager.ShowMessage("Failed to prepare knockout render:\n" + ex.Message, Color.OrangeRed, 5000, null);
                return;
            }

            // Any running knockout is ended before the new manager is installed in its place.
            GameBase.EndKnockoutMode();
            GameBase.KnockoutMode = true;
            GameBase.knockoutManager = manager;

            NotificationManager.ClearForReplayOrKnockout();
            BeatmapManager.Current = beatmap;
            // Autoplay is OR-ed into the current mods so the render drives itself while the
            // knockout replays play alongside.
            ModManager.ModStatus = (Mods)ModManager.ModStatus | Mods.Autoplay;
            ReplayRenderController.OutputNameOverride = createKnockoutOutputName();
            Close();

            // The render begins 400 ms later on the scheduler, after the dialog has closed, and is
            // passed no extra mods.
            GameBase.Scheduler.AddDelayed(delegate
            {
                ReplayRenderController.BeginAutoplayRender(beatmap, Mods.None);
            }, 400, false);
        }

        private string createKnockoutOutputName()
        {
            // Empty or null fields get placeholders, e.g. an empty title gives "Knockout - Artist
            // - Unknown title [Hard]".
            string artist = !string.IsNullOrEmpty(beatmap.Artist) ? beatmap.Artist : "Unknown artist";
            string title = !string.IsNullOrEmpty(beatmap.Title) ? beatmap.Title : "Unknown title";
            string difficulty = !string.IsNullOrEmpty(beatmap.Version) ? beatmap.Version : "Unknown difficulty";
            return "Knockout - " + artist + " - " + title + " [" + difficulty + "]";
        }

        private void beginAnalysisQueue()
        {
            // Only replays without analysis are queued, and the queue copies just their file
            // paths.
            List<KnockoutReplayCandidate> analyzable = candidates.FindAll(delegate(KnockoutReplayCandidate c) { return !c.HasAnalysis; });
            if (candidates.Count == 0)
            {
                NotificationManager.ShowMessage("No replays downloaded for this beatmap.\nDownload some to make a knockout!", Color.OrangeRed, 4000, null);
                return;
            }
            if (analyzable.Count == 0)
            {
                NotificationManager.ShowMessage("All local replays already have analysis data.", Color.YellowGreen, 3000, null);
                return;
            }

            KnockoutAnalysisQueue queue = new KnockoutAnalysisQueue(beatmap, analyzable);
            // The dialog closes before the queue starts because the queue changes game modes and
            // later opens a fresh dialog.
            Close();
            queue.Start();
        }

        /// <summary>
        /// Drives analysis one replay at a time through callbacks and scheduler delays rather than
        /// a loop, because each analysis runs inside the game's own mode changes. index points at
        /// the next path to try; succeeded and failed count outcomes for the final message.
        /// </summary>
        private sealed class KnockoutAnalysisQueue
        {
            private readonly Beatmap beatmap;
            private readonly List<string> filePaths = new List<string>();
            private int index;
            private int succeeded;
            private int failed;
            /// <summary>
            /// Counts 250 ms polls while waiting for the game to become idle; reset after each
            /// finished analysis.
            /// </summary>
            private int waitAttempts;

            internal KnockoutAnalysisQueue(Beatmap beatmap, List<KnockoutReplayCandidate> candidates)
            {
                this.beatmap = beatmap;
                for (int i = 0; i < candidates.Count; i++)
                    filePaths.Add(candidates[i].FilePath);
            }

            internal void Start()
            {
                index = 0;
                succeeded = 0;
                failed = 0;
                beginNext();
            }

            private void beginNext()
            {
                // An analysis is never started while a render is running or pending or while in
                // Play mode; instead the queue polls until that clears.
                if (ReplayRenderController.IsRunningOrPending || GameBase.Mode == OsuModes.Play)
                {
                    waitForSafeNextReplay();
                    return;
                }

                // Unreadable replays and those whose replay data fails to load are counted as
                // failed and skipped within this same call, so one bad file does not stall the
                // queue.
                while (index < filePaths.Count)
                {
                    Score score = ScoreManager.ReadReplayFromFile(filePaths[index]);
                    if (score == null)
                    {
                        failed++;
                        index++;
                        continue;
                    }

                    try
                    {
                        // Compressed replay data is loaded from local storage only when the read
                        // left it empty, then decoded before analysis.
                        if (score.rawReplayCompressed == null)
                            score.LoadLocalData();
                        score.ReadReplayData();
                    }
                    catch
                    {
                        failed++;
                        index++;
                        continue;
                    }

                    // The beatmap and the replay's own mods are made current so the analysis run
                    // matches how the replay was played.
                    BeatmapManager.Current = beatmap;
                    ModManager.ModStatus = score.enabledMods;
                    NotificationManager.ShowMessage("Analyzing replay " + (index + 1) + " / " + filePaths.Count + "\n" + score.playerName, Color.CornflowerBlue, 4000, null);
                    ReplayRenderController.BeginAnalysis(score, analysisFinished);
                    // Returns here; the next step happens only when the controller calls
                    // analysisFinished.
                    return;
                }

                finish();
            }

            private void analysisFinished(Score score, string analysisPath, bool success)
            {
                // Success requires both the controller's flag and a usable output file, see
                // isValidAnalysisFile.
                if (success && isValidAnalysisFile(analysisPath))
                    succeeded++;
                else
                    failed++;

                // index advances before the scheduled reset so the next beginNext moves on even if
                // this replay failed.
                index++;
                // Replay input state is cleared and the game returned to song select on the
                // scheduler, then the queue waits for the game to settle instead of starting the
                // next analysis immediately.
                GameBase.Scheduler.Add(delegate
                {
                    InputManager.ReplayMode = false;
                    InputManager.ReplayScore = null;
                    InputManager.ReplayStartTime = 0;
                    InputManager.ReplayFrame = 0;
                    InputManager.ReplayToEnd = false;
                    InputManager.Buffering = false;
                    GameBase.ChangeMode(OsuModes.SelectPlay);
                    waitAttempts = 0;
                    waitForSafeNextReplay();
                }, false);
            }

            private void waitForSafeNextReplay()
            {
                GameBase.Scheduler.AddDelayed(delegate
                {
                    if (ReplayRenderController.IsRunningOrPending || GameBase.Mode == OsuModes.Play)
                    {
                        waitAttempts++;
                        // 80 polls at 250 ms give about 20 seconds; after that every unprocessed
                        // replay, e.g. 3 when index is 2 of 5, is counted as failed and the queue
                        // stops.
                        if (waitAttempts >= 80)
                        {
                            failed += filePaths.Count - index;
                            finish();
                            return;
                        }
                        waitForSafeNextReplay();
                        return;
                    }
                    beginNext();
                }, 250, false);
            }

            private bool isValidAnalysisFile(string path)
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                    return false;

                FileInfo fi = new FileInfo(path);
                // Files of 4 bytes or fewer are treated as failed analyses even though they exist.
                if (fi.Length <= 4)
                    return false;

                return true;
            }

            private void finish()
            {
                InputManager.ReplayMode = false;
                InputManager.ReplayScore = null;
                GameBase.ChangeMode(OsuModes.SelectPlay);

                NotificationManager.ShowMessage("Replay analysis complete.\nCreated: " + succeeded + (failed > 0 ? "\nFailed: " + failed : ""), failed > 0 ? Color.Orange : Color.YellowGreen, 6000, null);
                // A new dialog is opened so the list is rebuilt and newly analysed replays start
                // selected.
                GameBase.Scheduler.Add(delegate
                {
                    new KnockoutReplayDialog(beatmap).Display();
                }, false);
            }
        }

        private void beginTitanicDownload()
        {
            // Falls back to the current beatmap only if this dialog has none; a missing or
            // non-positive id means there is nothing to query.
            Beatmap current = beatmap ?? BeatmapManager.Current;
            if (current == null || current.BeatmapId <= 0)
            {
                NotificationManager.ShowMessage("This beatmap has no Titanic beatmap id.", Color.OrangeRed, 3000, null);
                return;
            }

            NotificationManager.ShowMessage("Downloading Titanic replays...", Color.CornflowerBlue, 3000, null);
            // Network and file work runs on a thread-pool thread; results are counted in locals
            // and handed back through the scheduler, so UI and list changes happen on the game
            // thread.
            ThreadPool.QueueUserWorkItem(delegate
            {
                int downloaded = 0;
                int skipped = 0;
                int failed = 0;
                string error = null;

                try
                {
                    // Blocks the worker until the score list arrives; an empty or missing list
                    // becomes an exception and is shown as the download error.
                    ScoreCollectionResponseCompact collection = new BeatmapScoresRequest(current.BeatmapId).BlockingPerform(GameBase.API);
                    if (collection == null || collection.Scores == null || collection.Scores.Count == 0)
                        throw new Exception("No scores were returned for this beatmap.");

                    string folder = GeneralHelper.Combine(new string[] { General.exeDirectory, "Data", "r" });
                    Directory.CreateDirectory(folder);

                    foreach (ScoreModelWithoutBeatmap model in collection.Scores)
                    {
                        // Only scores whose Mode is 0 are kept, matching the PlayModes.Osu set on
                        // the rebuilt score.
                        if (model == null || model.Mode != 0)
                            continue;

                        // The file name combines beatmap checksum and score id, so a score already
                        // downloaded is skipped rather than fetched again.
                        string path = Path.Combine(folder, current.BeatmapChecksum + "-titanic-" + model.Id + ".osr");
                        if (File.Exists(path))
                        {
                            skipped++;
                            continue;
                        }

                        try
                        {
                            byte[] replayBytes = downloadTitanicReplayBytes(model.Id);
                            if (replayBytes == null || replayBytes.Length == 0)
                            {
                                failed++;
                                continue;
                            }

                            Score score = createScoreFromTitanicModel(model, current, replayBytes);
                            writeReplayFile(score, path);

                            // Each written file is read back and must carry this beatmap's
                            // checksum; otherwise it is deleted and counted as failed, so it never
                            // reaches the list.
                            Score check = ScoreManager.ReadReplayFromFile(path, false);
                            if (check == null || check.fileChecksum != current.BeatmapChecksum)
                            {
                                try { File.Delete(path); } catch { }
                                failed++;
                                continue;
                            }

                            downloaded++;
                        }
                        catch
                        {
                            failed++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }

                GameBase.Scheduler.Add(delegate
                {
                    if (error != null)
                    {
                        NotificationManager.ShowMessage("Titanic replay download failed:\n" + error, Color.OrangeRed, 5000, null);
                        return;
                    }

                    NotificationManager.ShowMessage("Titanic replays downloaded: " + downloaded + (skipped > 0 ? "\nSkipped existing: " + skipped : "") + (failed > 0 ? "\nFailed: " + failed : ""), failed > 0 ? Color.Orange : Color.YellowGreen, 5000, null);
                    // Rebuilding the list on the game thread shows the new files from Data/r.
                    reloadReplayList();
                }, false);
            });
        }

        private void writeReplayFile(Score score, string path)
        {
            // FileMode.Create truncates any existing file at the path before the score is
            // serialised into it.
            using (Stream stream = File.Open(path, FileMode.Create))
            {
                SerializationWriter sw = new SerializationWriter(stream);
                score.WriteToStream(sw);
            }
        }

        private byte[] downloadTitanicReplayBytes(long scoreId)
        {
            using (WebClient wc = new WebClient())
            {
                return wc.DownloadData("https://replays.example/web/osu-getreplay.php?c=" + scoreId);
            }
        }

        /// <summary>
        /// Builds a local, offline score from the API model and the downloaded bytes; numeric
        /// fields are narrowed by casts, so hit counts become ushort and ids and totals become int.
        /// </summary>
        private Score createScoreFromTitanicModel(ScoreModelWithoutBeatmap m, Beatmap current, byte[] replayBytes)
        {
            Score score = new Score();
            score.isOnline = false;
            score.onlineId = (int)m.Id;
            score.fileChecksum = current.BeatmapChecksum;
            score.playMode = PlayModes.Osu;
            score.enabledMods = (Mods)m.Mods;
            score.totalScore = (int)m.TotalScore;
            score.maxCombo = m.MaxCombo;
            score.count300 = (ushort)m.Count300;
            score.count100 = (ushort)m.Count100;
            score.count50 = (ushort)m.Count50;
            score.countMiss = (ushort)m.CountMiss;
            score.countGeki = (ushort)m.CountGeki;
            score.countKatu = (ushort)m.CountKatu;
            score.pass = m.Passed;
            score.perfect = m.Perfect;
            score.rawReplayCompressed = replayBytes;
            score.rawGraph = "";
            // Without a user record the name falls back to a prefix plus the score id, which
            // getReplayPlayerName later cuts back to the prefix.
            score.playerName = m.User != null ? m.User.Name : "Titanic=" + m.Id;
            try
            {
                DateTime submittedAt = m.SubmittedAt;
                // Timestamps with unspecified kind are taken as UTC; if reading the date throws,
                // the current UTC time is used.
                if (submittedAt.Kind == DateTimeKind.Unspecified)
                    submittedAt = DateTime.SpecifyKind(submittedAt, DateTimeKind.Utc);
                score.date = submittedAt;
            }
            catch
            {
                score.date = DateTime.UtcNow;
            }
            return score;
        }

        /// <summary>
        /// Two replays are duplicates when their compressed replay bytes hash the same; without
        /// replay bytes, a key of player name and all scoring statistics is used instead.
        /// </summary>
        private string getReplayIdentity(Score score)
        {
            if (score.rawReplayCompressed != null && score.rawReplayCompressed.Length > 0)
                return score.fileChecksum + ":raw:" + getByteHash(score.rawReplayCompressed);

            return score.fileChecksum + ":score:" + score.playerName + ":" + score.totalScore + ":" + score.maxCombo + ":" + score.enabledMods + ":" + score.count300 + ":" + score.count100 + ":" + score.count50 + ":" + score.countMiss + ":" + score.countGeki + ":" + score.countKatu;
        }

        private string getByteHash(byte[] bytes)
        {
            // MD5 digest as 32 lowercase hex characters with BitConverter's dashes removed.
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>
        /// Replaces the whole scroll area instead of updating rows, so every checkbox and its
        /// handler is recreated from the new candidates.
        /// </summary>
        private void reloadReplayList()
        {
            loadLocalReplays();
            if (scrollableArea != null)
            {
                scrollableArea.Dispose();
                scrollableArea = null;
            }

            scrollableArea = new pScrollableArea(new Rectangle(listX, listY, listWidth, listHeight), Vector2.Zero, false, 0f);
            scrollableArea.SpriteManager.CatchUniversal = true;

            if (candidates.Count == 0)
            {
                pText text = new pText("No replays downloaded for this beatmap. Download some to make a knockout!", 13, new Vector2(rowX, 0), 0.9f, true, Color.White);
                scrollableArea.SpriteManager.Add(text);
            }
            else
            {
                for (int i = 0; i < candidates.Count; i++)
                    addReplayRow(candidates[i], i);
            }

            // Content height is at least the visible height; e.g. 12 candidates give 12 × 20 + 10
            // = 250 against 190, so the list scrolls.
            scrollableArea.SetContentDimensions(new Vector2(listWidth, Math.Max(listHeight, candidates.Count * rowHeight + 10)));
        }

        public override void Update()
        {
            // The scroll area is updated before the dialog so its checkboxes see input first.
            if (scrollableArea != null)
                scrollableArea.Update();
            base.Update();
        }

        internal override void Draw()
        {
            // The list is drawn after the dialog so it appears on top of the dialog background.
            base.Draw();
            if (scrollableArea != null)
                scrollableArea.Draw();
        }

        protected override void Dispose(bool disposing)
        {
            if (scrollableArea != null)
                scrollableArea.Dispose();
            base.Dispose(disposing);
        }
    }
}
