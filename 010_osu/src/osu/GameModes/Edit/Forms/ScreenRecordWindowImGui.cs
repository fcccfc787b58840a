/*
 * Draws an ImGui "Recorder" window that shows whether screen recording is active, lets the user
 * set a name, frame rate and output format while idle, and starts or stops recording through the
 * statically imported ScreenRecordController. Register adds Render to the game GUI's render
 * callbacks and Unregister removes it, with a flag keeping either from running twice. Render draws
 * only while IsOpen is set; closing by the title-bar button or Escape clears IsOpen and raises
 * OnClose. Show reopens the window, and Dispose unregisters and stops any running recording.
 */
using Hexa.NET.ImGui;
using osu.Configuration;
using osu.ReplayRendering;
using System;
using System.Numerics;
using static osu.ReplayRendering.ScreenRecordController;

namespace osu.GameModes.Edit.Forms
{
    internal class ScreenRecordWindowImGui : IDisposable
    {
        public bool IsOpen = true;
        /// <summary>
        /// Show sets this again, so the default size is reapplied each time the window is reopened.
        /// </summary>
        private bool firstRender = true;
        private int framerate = 60;
        private string name = "";
        private bool registered;
        public event EventHandler OnClose;
        
        private static string formatLabel(EditorRecorderFormat format)
        {
            if (format == EditorRecorderFormat.Avif)
                return "AVIF - silent forum clip";
            return "MP4 - video + audio";
        }

        public void Register()
        {
            if (registered)
                return;
            GameBase.Instance.Gui.RegisterRenderCallback(Render);
            registered = true;
        }

        public void Unregister()
        {
            if (!registered)
                return;
            GameBase.Instance.Gui.UnregisterRenderCallback(Render);
            registered = false;
        }

        public void Render()
        {
            if (!IsOpen)
                return;

            if (firstRender)
            {
                // With ImGuiCond.Appearing the size applies only as the window appears, so a
                // user's resize is kept while it stays open.
                ImGui.SetNextWindowSize(new Vector2(340f, 175f), ImGuiCond.Appearing);
                firstRender = false;
            }

            // A local copy lets the close button and Escape mark the window closed without
            // touching IsOpen until after End.
            bool open = IsOpen;

            if (ImGui.Begin("Recorder", ref open, ImGuiWindowFlags.None))
            {
                if (ImGui.IsKeyPressed(ImGuiKey.Escape))
                    open = false;

                bool recording = IsRecording;

                ImGui.AlignTextToFramePadding();
                ImGui.Text("Status:");
                ImGui.SameLine();

                if (recording)
                    ImGui.TextColored(new Vector4(1f, 0.15f, 0.15f, 1f), "Recording");
                else
                    ImGui.Text("Idle");

                ImGui.SameLine(0f, 16f);
                ImGui.Text("Time:");
                ImGui.SameLine();
                ImGui.Text(ElapsedString);

                ImGui.Separator();

                // Name and FPS inputs are greyed out during recording, so they cannot change
                // mid-recording.
                ImGui.BeginDisabled(recording);

                ImGui.SetNextItemWidth(220f);
                ImGui.InputText("Name", ref name, 128);

                ImGui.SetNextItemWidth(80f);
                ImGui.InputInt("FPS", ref framerate);

                // Clamps typed or stepped values to 1–240, e.g. 0 becomes 1 and 300 becomes 240.
                if (framerate < 1)
                    framerate = 1;

                if (framerate > 240)
                    framerate = 240;

                // The chosen format lives in the config setting, not in this window.
                EditorRecorderFormat currentFormat = ConfigManager.sEditorRecorderFormat.Value;

                // While recording, the combo is hidden and the format in use is shown as plain
                // text below instead.
                if (!recording)
                {
                    ImGui.SetNextItemWidth(220f);

                    if (ImGui.BeginCombo("Format", formatLabel(currentFormat)))
                    {
                        bool mp4Selected = currentFormat == EditorRecorderFormat.Mp4;
                        bool avifSelected = currentFormat == EditorRecorderFormat.Avif;

                        if (ImGui.Selectable("MP4 - video + audio", mp4Selected))
                            ConfigManager.sEditorRecorderFormat.Value = EditorRecorderFormat.Mp4;

                        if (ImGui.Selectable("AVIF - silent forum clip", avifSelected))
                            ConfigManager.sEditorRecorderFormat.Value = EditorRecorderFormat.Avif;

                        ImGui.EndCombo();
                    }
                }

                ImGui.EndDisabled();

                if (recording)
                    ImGui.Text("Format: " + formatLabel(OutputFormat));

                if (!recording)
                {
                    if (ImGui.Button("Record", new Vector2(110f, 0f)))
                        Start(name, framerate);
                }
                else
                {
                    if (ImGui.Button("Stop", new Vector2(110f, 0f)))
                        Stop();
                }
            }

            // End is called even when Begin returns false, as ImGui requires.
            ImGui.End();

            // Only the change from open to closed raises OnClose, so the event fires once per
            // close.
            if (!open && IsOpen)
            {
                IsOpen = false;
                OnClose?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            Unregister();

            // Stop is called only when a recording is active.
            if (IsRecording)
                Stop();
        }

        public void Show()
        {
            IsOpen = true;
            firstRender = true;
        }
    }
}
