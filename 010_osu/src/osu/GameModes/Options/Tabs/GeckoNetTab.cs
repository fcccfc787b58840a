/*
 * Builds the GeckoNet options page. Three checkboxes switch the protocol on or off, show other
 * players' cursors and upload the cursor from the current skin, and two sliders set cursor opacity
 * for normal and TAG multiplayer. Each control writes its ConfigManager setting from its own
 * change handler the moment it changes, not from a per-frame update. Toggling GeckoNet also starts
 * or stops it on the game instance, and toggling cursor display resets MultiCursorsManager.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Online.GeckoNet;

namespace osu.GameModes.Options.Tabs;

public class GeckoNetTab(Game game) : OptionsTab(game)
{
    /// <summary>
    /// The shared start of both slider tooltips; the current alpha is appended to it as a
    /// percentage.
    /// </summary>
    private const string tooltip = "Controls how transparent cursors should be in multiplayer";
        
    public override string Name => "GeckoNet";

    public override void InitializeTab()
    {
        int pos = 90;

        // check is reused for all three boxes. Each handler is attached before the next
        // assignment, so all three boxes stay wired.
        pCheckbox check = new pCheckbox(SpriteManager, "Enable GeckoNet", new Vector2(10f, pos), 0.8f, ConfigManager.gGeckoNetEnabled);
        check.Tooltip = "Enable GeckoNet, RetroGecko's custom protocol for viewing cursors in multiplayer, and sharing skins and beatmaps directly!";
        check.OnCheckChanged += (_, status) =>
        {
            ConfigManager.gGeckoNetEnabled = status;
            
            if (status)
                GameBase.Instance.StartGeckoNet();
            else
                GameBase.Instance.StopGeckoNet();
        };
        
        check = new pCheckbox(SpriteManager, "Show cursors in multiplayer", new Vector2(340f, pos), 0.8f, ConfigManager.gGeckoNetCursorsEnabled);
        check.Tooltip = "Allows you to see other players' cursors in multiplayer when other players are using GeckoNet";
        check.OnCheckChanged += (_, status) =>
        {
            ConfigManager.gGeckoNetCursorsEnabled = status;
            // MultiCursorsManager is reset on every toggle, whether cursors are turned on or off.
            MultiCursorsManager.Reset();
        };
        
        // Only the right column has a second row, at y 112.
        pos += 22;
        
        check = new pCheckbox(SpriteManager, "Upload cursor from skin", new Vector2(340f, pos), 0.8f, ConfigManager.gGeckoNetUploadOwnCursor);
        check.Tooltip = "Upload the cursor textures and settings from your current skin when joining a multiplayer lobby, so others can see them.";
        check.OnCheckChanged += (_, status) => ConfigManager.gGeckoNetUploadOwnCursor = status;

        pos += 44;

        // Each label is centred over its slider: 10 + 250/2 = 135 and 340 + 250/2 = 465.
        pText normalCursorAlphaText = new pText("Cursor alpha in normal multiplayer", 15f, new Vector2(135f, pos), Vector2.Zero, 0.7f, true, Color.White, true)
        {
            OriginType = OriginTypes.Centre
        };
        SpriteManager.Add(normalCursorAlphaText);

        pText tagCursorAlphaText = new pText("Cursor alpha in TAG multiplayer", 15f, new Vector2(465f, pos), Vector2.Zero, 0.7f, true, Color.White, true)
        {
            OriginType = OriginTypes.Centre
        };
        SpriteManager.Add(tagCursorAlphaText);
            
        pos += 22;
            
        // Alpha runs from 0 to 1. The tooltip shows it multiplied by 100 with no decimals, so 0.35
        // reads "(35%)".
        _normalSlider = new pSliderBar(SpriteManager, 0, 1, ConfigManager.gGeckoNetNormalCursorAlpha, new Vector2(10f, pos), 250)
        {
            ToolTip = tooltip + $" ({ConfigManager.gGeckoNetNormalCursorAlpha * 100:N0}%)"
        };
        _normalSlider.ValueChanged += NormalSliderOnValueChanged;
            
        _tagSlider = new pSliderBar(SpriteManager, 0, 1, ConfigManager.gGeckoNetTAGCursorAlpha, new Vector2(340f, pos), 250)
        {
            ToolTip = tooltip + $" ({ConfigManager.gGeckoNetTAGCursorAlpha * 100:N0}%)"
        };
        _tagSlider.ValueChanged += TagSliderOnValueChanged;
    }

    pSliderBar _normalSlider;
    pSliderBar _tagSlider;

    void NormalSliderOnValueChanged(object sender, EventArgs e)
    {
        ConfigManager.gGeckoNetNormalCursorAlpha = (float)_normalSlider.current;
        // The tooltip is rebuilt from the value just stored, so it follows the slider as it moves.
        _normalSlider.ToolTip = tooltip + $" ({ConfigManager.gGeckoNetNormalCursorAlpha * 100:N0}%)";
    }

    void TagSliderOnValueChanged(object sender, EventArgs e)
    {
        // This mirrors the normal slider but writes the TAG multiplayer alpha.
        ConfigManager.gGeckoNetTAGCursorAlpha = (float)_tagSlider.current;
        _tagSlider.ToolTip = tooltip + $" ({ConfigManager.gGeckoNetTAGCursorAlpha * 100:N0}%)";
    }
}
