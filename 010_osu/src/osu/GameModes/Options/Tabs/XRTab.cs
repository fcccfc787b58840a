/*
 * Builds the VR Mode options page with a single checkbox for OpenXR support. Changing it asks for
 * confirmation because a restart is required, and the setting is only saved when the user
 * confirms.
 */
using GeckoEngine;
using GeckoEngine.Gui.Components;
using GeckoEngine.Gui.Enums;
using GeckoEngine.Input.Drivers.Tablet;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input;
using osu.Localisation;
using GeckoDrawing = GeckoEngine.Graphics;

namespace osu.GameModes.Options.Tabs;

public class XRTab(Game game) : OptionsTab(game)
{
    public override string Name => "VR Mode";

    public override void InitializeTab()
    {
        int startHeight = 90;

        var xrEnabled = new pCheckbox(SpriteManager, "Enable OpenXR (VR mode)", new Vector2(10, startHeight), 0.9f, ConfigManager.gOpenXR)
        {
            Tooltip = "Enable support for VR headsets through the use of OpenXR. This feature is in its early stages right now."
        };

        // status is the checkbox's new value. Nothing is stored yet, because the dialog decides
        // whether it is kept.
        xrEnabled.OnCheckChanged += (_, status) =>
        {
            var f = new pDialog(LocalisationManager.GetString(OsuString.Options_Graphics_RestartRequired), true);

            f.AddOption(LocalisationManager.GetString(OsuString.General_Confirm), Color.YellowGreen, (_, _) =>
            {
                // The setting is saved before the game is restarted.
                ConfigManager.gOpenXR = status;
                GameBase.Restart();
            });

            f.AddOption(LocalisationManager.GetString(OsuString.General_Cancel), Color.OrangeRed, (_, _) =>
            {
                // Cancelling puts the checkbox back to its previous value and leaves the stored
                // setting untouched.
                xrEnabled.SetStatusQuietly(!status);
            });

            GameBase.ShowDialog(f);
        };
    }
}
