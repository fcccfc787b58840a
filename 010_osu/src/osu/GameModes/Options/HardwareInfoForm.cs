/*
 * Shows a plain-text hardware summary in one of two ways: as a WinForms dialog or as an ImGui
 * window. The dialog picks its colours from ConfigManager.sFormDarkMode when it is built. The
 * ImGui window draws only after Show sets its open flag and while RenderStyled is called each
 * frame. Closing the ImGui window clears that flag through ImGui.Begin's ref parameter. CPU is a
 * plain record of processor fields.
 */
using System.Drawing;
using System.Management;
using System.Windows.Forms;
using System.Numerics;
using osu.Constants;
using osu_common.Helpers;
using osu.Configuration;
using Hexa.NET.ImGui;

namespace osu.GameModes.Options
{
    public class HardwareInfoForm : pForm
    {
        private Label labelHardwareInfo;

        public HardwareInfoForm(string hardwareInfo)
        {
            Text = "Hardware Information";
            Size = new Size(500, 400);
            // Dark mode is read only once here, so toggling it later does not recolour a form that
            // is already open.
            BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackground : SystemColors.ControlLightLight;
            labelHardwareInfo = new Label
            {
                AutoSize = false,
                Size = new Size(450, 350),
                Location = new Point(10, 10),
                Text = hardwareInfo,
                TextAlign = ContentAlignment.TopLeft,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black,
                BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackground : SystemColors.ControlLightLight
            };
            Controls.Add(labelHardwareInfo);
            AutoScroll = true;
            ShowIcon = false;
        }
    }

    public class CPU
    {
        public string Name { get; set; }
        public uint Cores { get; set; }
        public uint LogicalCpus { get; set; }
        public uint Threads { get; set; }
        public string Stepping { get; set; }
    }

    public class HardwareInfoImGui
    {
        private string _hardwareInfo;
        private bool _isOpen;

        public HardwareInfoImGui(string hardwareInfo)
        {
            // A null argument becomes a fallback message, so TextWrapped always receives a string.
            _hardwareInfo = hardwareInfo ?? "No hardware information available.";
        }

        // Show the hardware info window
        public void Show()
        {
            _isOpen = true;
        }

        // Render the hardware info window
        public void RenderStyled()
        {
            // Meant to be called every frame, but it returns early until Show has run.
            if (!_isOpen) return;

            // Set the initial size of the window
            ImGui.SetNextWindowSize(new Vector2(500, 400), ImGuiCond.FirstUseEver);

            // Begin the ImGui window
            ImGuiWindowFlags windowFlags = ImGuiWindowFlags.None;
            // Begin sets _isOpen to false when the user clicks the close button, which stops
            // drawing on later frames.
            if (ImGui.Begin("Hardware Information", ref _isOpen, windowFlags))
            {
                // Display the hardware information with word wrapping.
                ImGui.TextWrapped(_hardwareInfo);

                // Add some padding at the bottom of the window.
                ImGui.Spacing();
            }

            // End is called whether or not Begin returned true, because ImGui requires every Begin
            // to have a matching End.
            ImGui.End();
        }

        // Update the hardware info to be displayed in the ImGui window
        public void UpdateHardwareInfo(string newHardwareInfo)
        {
            // Uses the same null fallback as the constructor, and the next RenderStyled frame
            // shows the new text.
            _hardwareInfo = newHardwareInfo ?? "No hardware information available.";
        }
    }
}
