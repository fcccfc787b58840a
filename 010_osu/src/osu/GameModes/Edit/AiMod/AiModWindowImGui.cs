/*
 * Hosts the editor's AiMod panel as an ImGui window. It runs a set of play-mode-specific rulesets
 * over cloned hit objects, groups their reports by AiModType, and lists them in tabs with severity
 * icons and timestamps. RunAiMod rebuilds Reports, the error and warning counts and the shown
 * difficulty. It is called on construction, on reopening, on Refresh and whenever a check checkbox
 * changes. Render does nothing until Register hooks it into GameBase's GUI callbacks, and it
 * returns early while IsOpen is false. Clicking a row selects the report's related hit objects and
 * seeks the audio; closing the window fires OnClose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Hexa.NET.ImGui;
using osu.Audio;
using osu.Configuration;
using osu.GameplayElements;
using osu.GameModes.Edit.AiMod.Rulesets;
using osu.GameModes.Edit.AiMod.Rulesets.Osu;
using osu.GameModes.Edit.AiMod.Rulesets.Taiko;
using AiReport = osu.GameModes.Edit.AiMod.AIReport;

namespace osu.GameModes.Edit.AiMod
{
    /// <summary>
    /// Dispose only releases the plugin loader; removing the render callback is done separately by
    /// Unregister.
    /// </summary>
    internal class AiModWindowImGui : IDisposable
    {
        private readonly Editor editor;
        /// <summary>
        /// Updated during Render to whichever tab ImGui reports as open in the current frame.
        /// </summary>
        private AiModType activeTab = AiModType.All;
        /// <summary>
        /// Compared by reference to highlight a row; cleared by RunAiMod, since the old report
        /// objects are replaced, and whenever no ImGui window has focus.
        /// </summary>
        private AiReport selectedReport = null;

        /// <summary>
        /// Keyed by ruleset type, so every ruleset sharing a type appends to the same list, and the
        /// All entry is rebuilt last from the others. A type for which no ruleset returned a list
        /// has no key, which Render shows as a count of 0.
        /// </summary>
        internal Dictionary<AiModType, List<AiReport>> Reports = new Dictionary<AiModType, List<AiReport>>();
        /// <summary>
        /// Filled only on the first RunAiMod and reused afterwards, so the factory's play-mode
        /// choice is made once for the lifetime of this window.
        /// </summary>
        private List<AiModRuleset> Rulesets = new List<AiModRuleset>();

        private readonly AiModPluginLoader pluginLoader;

        public bool IsOpen = true;
        public event EventHandler OnClose;

        private BeatmapDifficulty m_difficulty;
        /// <summary>
        /// Counted over the All list at the end of RunAiMod and read by Render for the summary
        /// numbers and their colours.
        /// </summary>
        private int errors = 0;
        private int warnings = 0;
        /// <summary>
        /// Guards Register and Unregister so the render callback is added at most once and only
        /// removed if it was added.
        /// </summary>
        private bool registered = false;

        /// <summary>
        /// Static copies of the check toggles, seeded from ConfigManager when the type is first
        /// used and re-read by SyncConfig; each checkbox writes both the static and ConfigManager.
        /// </summary>
        internal static bool CheckDistanceSnap = ConfigManager.sAiModDistanceSnap;
        internal static bool CheckTitanicSpecific = ConfigManager.sAiModCheckTitanicSpecific;
        internal static bool CheckOutdated = ConfigManager.sAiModOutdatedChecks;
        internal static bool ChecktpDifficulty = ConfigManager.sAiModtpDifficulty;
        internal static bool CheckJumpDetector = ConfigManager.sAiModJumpDetector;

        /// <summary>
        /// Order of the tabs in the tab bar, with All first; a type missing from this array gets no
        /// tab of its own, but its reports still reach All.
        /// </summary>
        private static readonly AiModType[] TabOrder = new[]
        {
            AiModType.All,
            AiModType.Compose,
            AiModType.Design,
            AiModType.Timing,
            AiModType.Meta,
            AiModType.Mapset,
        };

        /// <summary>
        /// Runs the checks immediately, so Reports, the counts and the difficulty are filled before
        /// the first Render.
        /// </summary>
        public AiModWindowImGui(Editor editor)
        {
            this.editor = editor;
            pluginLoader = new AiModPluginLoader();

            SyncConfig();
            RunAiMod();
        }

        /// <summary>
        /// Re-running only on a closed-to-open transition keeps an already open window from
        /// recomputing; a reopened window also gets its starting size requested again through
        /// firstRender.
        /// </summary>
        public void Show()
        {
            bool wasOpen = IsOpen;
            IsOpen = true;
            if (!wasOpen)
            {
                firstRender = true;
                SyncConfig();
                RunAiMod();
            }
        }

        /// <summary>
        /// Refreshes the static toggles from ConfigManager before a run.
        /// </summary>
        private static void SyncConfig()
        {
            CheckDistanceSnap = ConfigManager.sAiModDistanceSnap;
            CheckTitanicSpecific = ConfigManager.sAiModCheckTitanicSpecific;
            CheckOutdated = ConfigManager.sAiModOutdatedChecks;
            ChecktpDifficulty = ConfigManager.sAiModtpDifficulty;
            CheckJumpDetector = ConfigManager.sAiModJumpDetector;
        }

        /// <summary>
        /// True until the first Render after construction or reopening, which then requests the
        /// 650×600 starting size.
        /// </summary>
        private bool firstRender = true;

        public void Register()
        {
            if (!registered)
            {
                GameBase.Instance.Gui.RegisterRenderCallback(Render);
                registered = true;
            }
        }

        public void Unregister()
        {
            if (registered)
            {
                GameBase.Instance.Gui.UnregisterRenderCallback(Render);
                registered = false;
            }
        }

        public void Render()
        {
            if (!IsOpen) return;

            if (firstRender)
            {
                // ImGuiCond.Appearing applies the size only when the window appears, so a size the
                // user drags to is kept while the window stays open.
                ImGui.SetNextWindowSize(new Vector2(650f, 600f), ImGuiCond.Appearing);
                firstRender = false;
            }

            // Local copy handed to ImGui.Begin; the close button or Escape clears it, and IsOpen
            // itself is only updated after End.
            bool isOpen = IsOpen;
            if (ImGui.Begin("AiMod", ref isOpen))
            {
                // Checked only while Begin returns true, that is while the window's contents are
                // being drawn.
                if (ImGui.IsKeyPressed(ImGuiKey.Escape))
                    isOpen = false;

                // Each toggle follows the same pattern: copy to a local for ImGui's ref parameter,
                // and on change write the static and ConfigManager, then re-run every ruleset.
                bool titanicSpec = CheckTitanicSpecific;
                if (ImGui.Checkbox("Titanic Specific", ref titanicSpec))
                {
                    CheckTitanicSpecific = titanicSpec;
                    ConfigManager.sAiModCheckTitanicSpecific = titanicSpec;
                    RunAiMod();
                }
                ImGui.SameLine();

                bool distSnap = CheckDistanceSnap;
                if (ImGui.Checkbox("Distance Snap", ref distSnap))
                {
                    CheckDistanceSnap = distSnap;
                    ConfigManager.sAiModDistanceSnap = distSnap;
                    RunAiMod();
                }
                ImGui.SameLine();

                bool outdated = CheckOutdated;
                if (ImGui.Checkbox("Outdated", ref outdated))
                {
                    CheckOutdated = outdated;
                    ConfigManager.sAiModOutdatedChecks = outdated;
                    RunAiMod();
                }
                ImGui.SameLine();

                bool tp = ChecktpDifficulty;
                if (ImGui.Checkbox("tp", ref tp))
                {
                    ChecktpDifficulty = tp;
                    ConfigManager.sAiModtpDifficulty = tp;
                    RunAiMod();
                }
                ImGui.SameLine();

                bool jump = CheckJumpDetector;
                if (ImGui.Checkbox("Jumps", ref jump))
                {
                    CheckJumpDetector = jump;
                    ConfigManager.sAiModJumpDetector = jump;
                    RunAiMod();
                }

                ImGui.Separator();

                // Counts turn yellow or red only when non-zero; a zero count stays white.
                var warningColor = warnings > 0 ?
                    new Vector4(1f, 1f, 0f, 1f) :
                    new Vector4(1f, 1f, 1f, 1f);
                var errorColor = errors > 0 ?
                    new Vector4(1f, 0f, 0f, 1f) :
                    new Vector4(1f, 1f, 1f, 1f);
                
                if (ImGui.Button("Refresh"))
                    RunAiMod();

                ImGui.SameLine(0, 16);
                ImGui.AlignTextToFramePadding();
                ImGui.Text("Difficulty:");
                ImGui.SameLine();
                // m_difficulty comes from the Meta ruleset in RunAiMod, falling back to Insane.
                ImGui.TextColored(new Vector4(0.196f, 1f, 0.196f, 1f), m_difficulty.ToString());

                ImGui.SameLine(0, 16);
                ImGui.AlignTextToFramePadding();
                ImGui.Text("Warnings:");
                ImGui.SameLine();
                ImGui.TextColored(warningColor, warnings.ToString());

                ImGui.SameLine(0, 16);
                ImGui.AlignTextToFramePadding();
                ImGui.Text("Errors:");
                ImGui.SameLine();
                ImGui.TextColored(errorColor, errors.ToString());

                ImGui.Separator();

                float rowHeight = ImGui.GetTextLineHeightWithSpacing();
                // Minimum row height: one text line plus 3 px of padding.
                float baseIconRowHeight = rowHeight + 3f;

                if (ImGui.BeginTabBar("AiModTabs"))
                {
                    foreach (AiModType tabType in TabOrder)
                    {
                        // The count is read before BeginTabItem so closed tabs still show it in
                        // their label; a missing key counts as 0.
                        Reports.TryGetValue(tabType, out var reports);
                        int count = reports?.Count ?? 0;

                        if (ImGui.BeginTabItem($"{tabType} ({count})"))
                        {
                            activeTab = tabType;

                            // A tab whose type has no key in Reports draws an empty body.
                            if (Reports.TryGetValue(activeTab, out reports))
                            {
                                // The child fills the remaining height, so a long table scrolls
                                // inside the tab instead of growing the window.
                                ImGui.BeginChild($"Child_{tabType}", new Vector2(0, ImGui.GetContentRegionAvail().Y));

                                if (ImGui.BeginTable($"ReportTable_{tabType}", 3,
                                    ImGuiTableFlags.Borders | ImGuiTableFlags.RowBg |
                                    ImGuiTableFlags.SizingStretchSame))
                                {
                                    // Fixed 34 px icon and 120 px time columns; the information
                                    // column takes the rest of the width.
                                    ImGui.TableSetupColumn("Icon", ImGuiTableColumnFlags.WidthFixed, 34f);
                                    ImGui.TableSetupColumn("Information", ImGuiTableColumnFlags.WidthStretch);
                                    ImGui.TableSetupColumn("Time", ImGuiTableColumnFlags.WidthFixed, 120);
                                    ImGui.TableHeadersRow();
                                    
                                    // Icon positions are collected per row and drawn after
                                    // EndTable on the draw list, so they land on top of the row
                                    // backgrounds and the selectable's highlight.
                                    var iconsToDraw = new List<SeverityIconDraw>();

                                    int rowIndex = 0;
                                    foreach (AiReport report in reports)
                                    {
                                        // Without a per-row ID, every row's "##report" selectable
                                        // would share one ID.
                                        ImGui.PushID(rowIndex);
                                        ImGui.TableNextRow();

                                        ImGui.TableSetColumnIndex(0);
                                        var cellPos = ImGui.GetCursorScreenPos();
                                        float cellWidth = ImGui.GetColumnWidth();
                                        float iconRowHeight = Math.Max(baseIconRowHeight, ImGui.GetTextLineHeightWithSpacing() + 3f);

                                        ImGui.TableSetColumnIndex(1);
                                        string info = report.Information ?? string.Empty;
                                        bool rowSelected = ReferenceEquals(selectedReport, report);
                                        const float textWrapMinWidth = 1f;
                                        // Wrap width is the information cell's remaining width
                                        // minus cell padding, floored at 1 px so CalcTextSize
                                        // never gets a zero or negative wrap width.
                                        float availableTextWidth = Math.Max(textWrapMinWidth, ImGui.GetContentRegionAvail().X - ImGui.GetStyle().CellPadding.X);
                                        var wrappedTextSize = ImGui.CalcTextSize(info, false, availableTextWidth);
                                        // The row grows to fit the wrapped text plus 6 px; e.g.
                                        // text 45 px tall gives a 51 px row whenever the base
                                        // height is smaller.
                                        iconRowHeight = Math.Max(iconRowHeight, wrappedTextSize.Y + 6f);
                                        var rowStartPos = ImGui.GetCursorScreenPos();
                                        
                                        // An empty-labelled selectable spanning all columns at the
                                        // row height is the row's click and highlight area; the
                                        // information text is drawn over it afterwards.
                                        if (ImGui.Selectable("##report", rowSelected, ImGuiSelectableFlags.SpanAllColumns, new Vector2(0, iconRowHeight)))
                                        {
                                            selectedReport = report;
                                            if (report.RelatedHitObjects != null && report.RelatedHitObjects.Count > 0)
                                                editor.Compose.Select(report.RelatedHitObjects.ToArray());
                                            // Time -1 marks reports with no position, such as the
                                            // "No problems" entry; other reports seek to their
                                            // time minus ConfigManager.sOffset.
                                            if (report.Time != -1)
                                                AudioEngine.seekTo(report.Time - ConfigManager.sOffset);
                                        }
                                        // Hover is read right after the selectable, before the
                                        // text call makes the text the last item.
                                        bool hoveredInfoRow = ImGui.IsItemHovered();
                                        
                                        // Moves the cursor back to the row's top, 2 px down, so
                                        // the text overlays the selectable instead of being placed
                                        // below it.
                                        ImGui.SetCursorScreenPos(rowStartPos + new Vector2(0, 2f));
                                        ImGui.PushTextWrapPos(ImGui.GetCursorPosX() + availableTextWidth);
                                        ImGui.TextUnformatted(info);
                                        ImGui.PopTextWrapPos();
                                        
                                        if (hoveredInfoRow && info.Length > 0)
                                            ImGui.SetTooltip(info);

                                        // Back in column 0 to place the icon centre at the middle
                                        // of the cell's width and of the row height.
                                        ImGui.TableSetColumnIndex(0);
                                        cellPos = ImGui.GetCursorScreenPos();
                                        iconsToDraw.Add(new SeverityIconDraw
                                        {
                                            Severity = report.Severity,
                                            Center = new Vector2(cellPos.X + (cellWidth * 0.5f), cellPos.Y + (iconRowHeight * 0.5f))
                                        });

                                        ImGui.TableSetColumnIndex(2);
                                        // Centres the single-line time text vertically within the
                                        // possibly taller row.
                                        ImGui.SetCursorPosY(ImGui.GetCursorPosY() + Math.Max(0f, (iconRowHeight - rowHeight) * 0.5f));
                                        if (report.Time != -1)
                                        {
                                            // Formats as minutes:seconds:milliseconds; e.g. 83456
                                            // gives 1, 23 and 456, shown as "01:23:456".
                                            int min = report.Time / 60000;
                                            int sec = (report.Time % 60000) / 1000;
                                            int ms = report.Time % 1000;
                                            ImGui.Text($"{min:00}:{sec:00}:{ms:000}");
                                        }
                                        else
                                        {
                                            ImGui.Text("");
                                        }

                                        ImGui.PopID();
                                        rowIndex++;
                                    }
                                    
                                    ImGui.EndTable();

                                    // This is the child window's draw list, matching the screen
                                    // coordinates captured for each row.
                                    var drawList = ImGui.GetWindowDrawList();
                                    foreach (var icon in iconsToDraw)
                                        DrawSeverityIcon(drawList, icon.Severity, icon.Center);
                                }

                                ImGui.EndChild();
                            }
                            ImGui.EndTabItem();
                        }
                    }
                    ImGui.EndTabBar();
                }

                // The selection highlight is dropped whenever no ImGui window has focus.
                if (!ImGui.IsWindowFocused(ImGuiFocusedFlags.AnyWindow))
                    selectedReport = null;
            }
            ImGui.End();

            // Fires OnClose only on the open-to-closed transition, so it runs once per close.
            if (!isOpen && IsOpen)
            {
                IsOpen = false;
                OnClose?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Per-row icon request, held until the table has ended.
        /// </summary>
        private struct SeverityIconDraw
        {
            public Severity Severity;
            public Vector2 Center;
        }

        /// <summary>
        /// Draws a 20 px wide yellow triangle with a black exclamation mark for warnings, a red
        /// circle with a white cross for errors, or a blue circle with a white "i"; any other
        /// severity falls back to the info icon.
        /// </summary>
        private static void DrawSeverityIcon(ImDrawListPtr dl, Severity severity, Vector2 center)
        {
            uint white = ImGui.ColorConvertFloat4ToU32(new Vector4(1f, 1f, 1f, 1f));
            uint black = ImGui.ColorConvertFloat4ToU32(new Vector4(0f, 0f, 0f, 1f));
            uint warningYellow = ImGui.ColorConvertFloat4ToU32(new Vector4(1f, 1f, 0f, 1f));
            uint infoBlue = ImGui.ColorConvertFloat4ToU32(new Vector4(0f, 0.5f, 1f, 1f));
            uint errorRed = ImGui.ColorConvertFloat4ToU32(new Vector4(1f, 0f, 0f, 1f));
            const float radius = 9f;

            switch (severity)
            {
                case Severity.Warning:
                    dl.AddTriangleFilled(
                        new Vector2(center.X, center.Y - 10f),
                        new Vector2(center.X - 10f, center.Y + 9f),
                        new Vector2(center.X + 10f, center.Y + 9f),
                        warningYellow);
                    dl.AddRectFilled(new Vector2(center.X - 1f, center.Y - 5f), new Vector2(center.X + 1f, center.Y + 3f), black);
                    dl.AddRectFilled(new Vector2(center.X - 1f, center.Y + 6f), new Vector2(center.X + 1f, center.Y + 8f), black);
                    break;
                case Severity.Error:
                    dl.AddCircleFilled(center, radius, errorRed);
                    float offset = 5f;
                    dl.AddLine(new Vector2(center.X - offset, center.Y - offset), new Vector2(center.X + offset, center.Y + offset), white, 2.0f);
                    dl.AddLine(new Vector2(center.X + offset, center.Y - offset), new Vector2(center.X - offset, center.Y + offset), white, 2.0f);
                    break;
                case Severity.Info:
                default:
                    dl.AddCircleFilled(center, radius, infoBlue);
                    dl.AddRectFilled(new Vector2(center.X - 1f, center.Y - 5f), new Vector2(center.X + 1f, center.Y - 3f), white);
                    dl.AddRectFilled(new Vector2(center.X - 1f, center.Y), new Vector2(center.X + 1f, center.Y + 7f), white);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds every report list from scratch: old reports are dropped, each ruleset runs over
        /// the same cloned hit objects, and the All list, the counts and the difficulty are
        /// recomputed. The selection is reset because the old report objects no longer appear in
        /// any list.
        /// </summary>
        internal void RunAiMod()
        {
            Reports.Clear();

            if (Rulesets.Count == 0)
            {
                // The factory properties read the current beatmap's play mode, and because the
                // list is only filled while empty, that choice sticks for this window; plugin
                // rulesets come after the built-in ones.
                Rulesets.Add(AIFactory.AICompose);
                Rulesets.Add(AIFactory.AIDesign);
                Rulesets.Add(AIFactory.AITiming);
                Rulesets.Add(AIFactory.AIMeta);
                Rulesets.Add(AIFactory.AIMapset);
                Rulesets.Add(AIFactory.AIModtpDifficulty);
                Rulesets.Add(AIFactory.AIModJumpDetector);
                Rulesets.AddRange(pluginLoader.Rulesets);
            }

            HitObjectManager hitObjectManager = Editor.Instance.hitObjectManager;
            // Done before cloning, so the copies are taken from objects whose position offsets
            // have been cleared.
            hitObjectManager.ClearPositionOffsets();

            List<osu.GameplayElements.HitObjects.HitObjectBase> hitObjects = new List<osu.GameplayElements.HitObjects.HitObjectBase>();
            // All rulesets receive this one shared list of clones rather than the manager's own
            // list.
            foreach (var hitObject in hitObjectManager.hitObjects)
                hitObjects.Add((osu.GameplayElements.HitObjects.HitObjectBase)hitObject.Clone(hitObjectManager));

            foreach (AiModRuleset ruleset in Rulesets)
            {
                // A null result adds nothing, and the type then gets no key unless another ruleset
                // of the same type returned a list.
                var generatedReports = ruleset.Run(hitObjects);
                if (generatedReports != null)
                {
                    if (!Reports.ContainsKey(ruleset.Type))
                        Reports[ruleset.Type] = new List<AiReport>();
                    Reports[ruleset.Type].AddRange(generatedReports);
                }
            }

            // Find returns the first Meta-typed ruleset; if there is none, or it isn't an AIMeta,
            // the shown difficulty defaults to Insane.
            var metaRuleset = Rulesets.Find(r => r.Type == AiModType.Meta) as AIMeta;
            m_difficulty = metaRuleset != null ? metaRuleset.Difficulty : BeatmapDifficulty.Insane;

            int problemCount = 0;
            var allReports = new List<AiReport>();
            // Gathers the per-type lists in enum declaration order, skipping All itself.
            foreach (AiModType type in Enum.GetValues(typeof(AiModType)))
            {
                if (type == AiModType.All)
                    continue;

                if (!Reports.TryGetValue(type, out var typeReports))
                    continue;

                // Every report counts here, Info included, so the placeholder below appears only
                // when no ruleset reported anything at all.
                problemCount += typeReports.Count;
                allReports.AddRange(typeReports);
            }

            // The placeholder has time -1 and Info severity, so clicking it doesn't seek and it
            // adds to neither count.
            if (problemCount == 0)
                allReports.Add(new AiReport(-1, Severity.Info, "No problems were found in this map!"));

            Reports[AiModType.All] = allReports;

            errors = Reports[AiModType.All].Count(r => r.Severity == Severity.Error);
            warnings = Reports[AiModType.All].Count(r => r.Severity == Severity.Warning);

            selectedReport = null;
        }

        public void Dispose()
        {
            pluginLoader.Dispose();
        }

        /// <summary>
        /// Returns whichever of two snapped candidates, computed with 16 and with 12 as the second
        /// argument, is nearer to time; a tie goes to the 12 result. E.g. time 1000 with candidates
        /// 998 and 1003 returns 998.
        /// </summary>
        internal static int GetClosestSnappedTime(int time)
        {
            int prev = Editor.Instance.Timing.BeatSnapValue(time, 16, time);
            int next = Editor.Instance.Timing.BeatSnapValue(time, 12, time);

            return Math.Abs(prev - time) < Math.Abs(next - time) ? prev : next;
        }

        /// <summary>
        /// True means unsnapped: neither candidate lies within 1 ms of time. E.g. time 1000 with
        /// candidates 999 and 1010 gives false, with 997 and 1004 true.
        /// </summary>
        internal static bool TestBeatSnap(int time)
        {
            int prev = Editor.Instance.Timing.BeatSnapValue(time, 16, time);
            int next = Editor.Instance.Timing.BeatSnapValue(time, 12, time);
            return !(Math.Abs(prev - time) <= 1 || Math.Abs(next - time) <= 1);
        }
    }
}
