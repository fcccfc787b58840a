/*
 * Shows a plug-in's window in the game's ImGui overlay: the title, flags and layout come from the
 * plug-in's PluginWindow.
 */
using GeckoEngine;
using GeckoEngine.Gui.Components;
using Hexa.NET.ImGui;
using RetroGecko.PluginSdk.Gui;

namespace osu.Gui.Components
{
    public class PluginWindowComponent : WindowComponent
    {
        private readonly PluginWindow window;

        public PluginWindowComponent(PluginWindow window)
            : base((GeckoGame)window.Game.Game)
        {
            this.window = window;
        }

        public override string Title => window.Title;

        public override ImGuiWindowFlags Flags => window.Flags;

        public override void BeforeFirstLayout()
        {
            window.BeforeFirstLayout();
        }

        public override void Layout()
        {
            window.Layout();
        }
    }
}
