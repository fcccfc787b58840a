/*
 * Builds the Tablet options page, with a checkbox that turns OpenTabletDriver input on or off and
 * two buttons that open windows for configuring and converting the tablet area. Toggling the
 * checkbox flips the stored setting and registers or unregisters the driver with the input
 * manager. The two buttons are enabled only while the setting stays on.
 */
using System;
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
using GeckoDrawing = GeckoEngine.Graphics;

namespace osu.GameModes.Options.Tabs;

public class TabletTab(GeckoGame game) : OptionsTab(game)
{
    private readonly GeckoGame _game = game;
    private pButton? _configButton;
    private pButton? _convertButton;

    public override string Name => "Tablet";

    public override void InitializeTab()
    {
        int startHeight = 90;
        const int height = 35;

        var tabletEnabled = new pCheckbox(SpriteManager, "Enable OpenTabletDriver", new(10, startHeight), 0.8f, ConfigManager.gTabletEnabled)
        {
            Tooltip = "Enable support for graphics tablets using OpenTabletDriver",
        };

        // The handler ignores the event's status and inverts the stored flag instead. At the end
        // it sets the checkbox from that flag, not the other way round.
        tabletEnabled.OnCheckChanged += (_, _) =>
        {
            ConfigManager.gTabletEnabled = !ConfigManager.gTabletEnabled;

            if (ConfigManager.gTabletEnabled)
            {
                var driver = new OpenTabletDriverDriver(GameBase.Instance, TabletConfigurationExtensions.FromConfigManager());

                // A failed registration rolls both the setting and the checkbox back to off.
                if (!InputManager.RegisterDriver(driver))
                {
                    // At the moment, we don't provide any method of going deeper into an error.
                    ConfigManager.gTabletEnabled = false;
                    tabletEnabled.SetStatusQuietly(false);
                }
            }
            else
            {
                InputManager.UnregisterDriver<OpenTabletDriverDriver>();
            }

            // The buttons are assigned further down in this method. Here they follow the final
            // flag, so after a failed registration they end up disabled.
            _configButton!.Enabled = ConfigManager.gTabletEnabled;
            _convertButton!.Enabled = ConfigManager.gTabletEnabled;

            tabletEnabled.SetStatusQuietly(ConfigManager.gTabletEnabled);
        };

        // The buttons sit in a right-hand column 35 pixels apart, with configure at y 90 and
        // convert at y 125.
        _configButton = new pButton("Configure area...", new(340, startHeight), new(250, 30), 1, Color.CornflowerBlue, OnConfigClick, false);
        SpriteManager.Add(_configButton.SpriteCollection);
        startHeight += height;

        _convertButton = new pButton("Convert area...", new(340, startHeight), new(250, 30), 1, Color.CornflowerBlue, OnConvertClick, false);
        SpriteManager.Add(_convertButton.SpriteCollection);
        startHeight += height;
    }

    private void OnConfigClick(object? sender, EventArgs e)
    {
        _game.Gui.AddWindow(new TabletConfigurator(_game));
    }

    private void OnConvertClick(object? sender, EventArgs e)
    {
        _game.Gui.AddWindow(new TabletAreaConverter(_game));
    }
}
