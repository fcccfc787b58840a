/*
 * Shows a visual settings panel along the bottom edge during play: a background dim slider and
 * storyboard, skin and hitsound toggles that write into the current beatmap's settings and into
 * static flags on EventManager, SkinManager and AudioEngine. The constructor builds all sprites,
 * then syncs controls and flags from the beatmap. Update compares the mouse height with the panel
 * top and calls Show or Hide, which slide every sprite up or down. Draw renders the panel and
 * fades the pause screen as the panel rises. Until the map has been played, or a config flag
 * allows it, dim is capped at 60 and the toggles are disabled.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Events;
using osu.GameplayElements.Scoring;
using osu.Input;
using osu.Input.Handlers;

namespace osu.GameModes.Play.Components;

internal class FunSpoilerSettings : GameComponent
{
    #region Internal methods

    public FunSpoilerSettings(Game game)
        : base(game)
    {
        Initialize();
        // Must follow Initialize, since it writes into the checkboxes that Initialize creates.
        RestoreSettings();
    }

    private void RestoreSettings()
    {
        bool allowAll = CurrentMapHasBeenPlayed;
        // Beatmap dim wins over the global setting, then the cap applies: with no beatmap dim,
        // config 80 and an unplayed map, the dim becomes 60.
        EventManager.UserDimLevel = Math.Min(allowAll ? 100 : 60,
            BeatmapManager.Current.DimLevel ?? ConfigManager.gDimLevel);
        // The assignment sets the global flag and feeds the checkbox its negation; storyboards are
        // forced on while toggles are not allowed.
        checkboxStoryboard.SetStatusQuietly(!(EventManager.ShowStoryboard = !allowAll ||
                                                                            !BeatmapManager.Current.DisableStoryboard));
        // Skins are ignored only when toggles are allowed and the beatmap asks for it; the same
        // rule applies to hitsounds below.
        checkboxSkin.SetStatusQuietly(SkinManager.IgnoreBeatmapSkin = allowAll && BeatmapManager.Current.DisableSkin);
        checkboxHitsounds.SetStatusQuietly(AudioEngine.IgnoreBeatmapSamples = allowAll && BeatmapManager.Current.DisableSamples);
    }

    internal void CheckMapContent()
    {
        // The &= can only turn the checkbox off: it stays usable if already checked, so it can be
        // unchecked, or if the map has a storyboard.
        checkboxStoryboard.Enabled &= checkboxStoryboard.Checked || Player.Instance.eventManager.HasStoryboard;
    }

    #endregion

    #region Variables

    private readonly SpriteManager spriteManager = new(true);
    private const int VISIBLE_TIME = 400;
    private const int initial_display = 45;
    /// <summary>
    /// Panel height when open; initial_display is the strip that peeks up when collapsed.
    /// </summary>
    private int extended_display = 150;
    private bool alwaysShow;
    private pSprite background;
    /// <summary>
    /// Game time of the last Show, 0 before the first; Hide is ignored until this time passes.
    /// </summary>
    private int LastShow;
    internal bool Activated;
    private pSliderBar backgroundTransparency;
    private pCheckbox checkboxStoryboard, checkboxSkin, checkboxHitsounds;

    internal int WIDTH => GameBase.WindowWidthScaled;

    private int HEIGHT => initial_display;

    /// <summary>
    /// With a scaled height of 768 the top is 618 when open and 723 when collapsed.
    /// </summary>
    private int YPOS => GameBase.WindowHeightScaled - (Activated ? extended_display : initial_display);
    private bool HideOffscreen;

    #endregion

    private bool CurrentMapHasBeenPlayed => ConfigManager.gVisualSettingsAlwaysAllowed || BeatmapManager.Current.PlayerRank < Rankings.F;

    protected override void Dispose(bool disposing)
    {
        spriteManager.Dispose();
        backgroundTransparency.Dispose();
        base.Dispose(disposing);
    }

    public override void Initialize()
    {
        // At startup this is the bottom edge of the screen, so every sprite starts just off screen
        // and is positioned by Show and Hide relative to this start.
        int ypos = YPOS + initial_display;
        int xofs = 0;

        //Shadow panel
        background = new pSprite(GameBase.WhitePixel, FieldTypes.StandardSnapCentre, OriginTypes.Centre,
            ClockTypes.Game, new Vector2(0, ypos), 0.68f, true, new Color(0, 78, 155, 180));
        background.UseVectorScale = true;
        background.CurrentScale = 1.6f;
        // A strip 3 units tall across the width, drawn as a line above the main panel.
        background.VectorScale = new Vector2(WIDTH, 3);
        spriteManager.Add(background);

        ypos += 3;

        //Background panel
        background = new pSprite(GameBase.WhitePixel, FieldTypes.StandardSnapCentre, OriginTypes.Centre,
            ClockTypes.Game, new Vector2(0, ypos), 0.68f, true, new Color(0, 0, 0, 180));
        background.UseVectorScale = true;
        background.CurrentScale = 1.6f;
        background.VectorScale = new Vector2(WIDTH, extended_display);
        spriteManager.Add(background);

        spriteManager.Add(new pText("Visual", 24, new Vector2(xofs, ypos), Vector2.Zero, 0.99F, true, Color.LightBlue, true)
        { Field = FieldTypes.StandardNoScale, TextBold = true });

        ypos += 15;

        spriteManager.Add(new pText("Settings", 22, new Vector2(xofs + 50, ypos), Vector2.Zero, 1, true, Color.White, true)
        { Field = FieldTypes.StandardNoScale, TextBold = true });

        ypos += 30;

        var allowAll = CurrentMapHasBeenPlayed;

        spriteManager.Add(new pText("Background Dim", 10, new Vector2(xofs + 20, ypos), new Vector2(WIDTH, 20), 1, true, Color.White, true)
        { Field = FieldTypes.StandardNoScale, TextBold = true, TextAa = false });

        spriteManager.Add(new pText("Toggles" + (!allowAll ? "(finish map first!)" : string.Empty), 10, new Vector2(xofs + 20+240, ypos), new Vector2(WIDTH, 20), 1, true, allowAll ? Color.White : Color.DarkGray, true)
        { Field = FieldTypes.StandardNoScale, TextBold = true, TextAa = false });

        ypos += 20;

        // The range matches the cap in RestoreSettings, 0 to 60 until toggles are allowed.
        backgroundTransparency = new pSliderBar(spriteManager, 0, allowAll ? 100 : 60, BeatmapManager.Current.DimLevel ?? ConfigManager.gDimLevel,
            new Vector2(xofs + 20, ypos), 200);
        backgroundTransparency.ValueChanged += backgroundTransparency_ValueChanged;

        checkboxStoryboard = new pCheckbox(spriteManager, "Disable storyboard", 0.8f,
            new Vector2(xofs + 20+240, ypos), 1, false)
        { Enabled = allowAll };
        checkboxStoryboard.OnCheckChanged += checkboxStoryboard_OnCheckChanged;

        ypos += 20;

        checkboxSkin = new pCheckbox(spriteManager, "Ignore skin", 0.8f,
            new Vector2(xofs + 20+240, ypos), 1, false);
        checkboxSkin.OnCheckChanged += checkboxSkin_OnCheckChanged;
        checkboxSkin.Enabled = allowAll;

        ypos += 20;

        checkboxHitsounds = new pCheckbox(spriteManager, "Ignore hitsounds", 0.8f,
            new Vector2(xofs + 20+240, ypos), 1, false);
        checkboxHitsounds.OnCheckChanged += checkboxHitsounds_OnCheckChanged;
        checkboxHitsounds.Enabled = allowAll;

        base.Initialize();
    }

    private void checkboxHitsounds_OnCheckChanged(object sender, bool status)
    {
        BeatmapManager.Current.DisableSamples = status;
        showRestartNotice();
    }

    private void checkboxSkin_OnCheckChanged(object sender, bool status)
    {
        BeatmapManager.Current.DisableSkin = status;
        showRestartNotice();
    }

    private void checkboxStoryboard_OnCheckChanged(object sender, bool status)
    {
        BeatmapManager.Current.DisableStoryboard = status;
        // The global flag is updated at once, so storyboards need no restart, unlike skin and
        // hitsounds.
        EventManager.ShowStoryboard = !status;
    }

    private void backgroundTransparency_ValueChanged(object sender, EventArgs e)
    {
        EventManager.UserDimLevel = (int)backgroundTransparency.current;
        // Stored on the beatmap so RestoreSettings picks it up next time.
        BeatmapManager.Current.DimLevel = EventManager.UserDimLevel;
        backgroundTransparency.knob.ToolTip = EventManager.UserDimLevel + "% dimmed";
    }

    private void showRestartNotice() => NotificationManager.ShowMessageMassive("Please restart the map for changes to take effect", 1000);

    internal void Show(bool extended = false, bool instant = false)
    {
        // Text sprites without a texture are re-measured on the first show only.
        if (LastShow == 0)
        {
            //First show, refresh all fonts again as they may not have been measured correctly due to initial load.
            spriteManager.SpriteList.ForEach(s =>
            {
                if (s is pText && s.localTexture == null) ((pText)s).MeasureText();
            });
        }

        LastShow = GameBase.Time;

        // An extended show keeps the panel up for at least one second.
        if (extended) LastShow += 1000;

        // An already open panel only gets its hold time refreshed.
        if (Activated) return;

        if (instant)
            spriteManager.SpriteList.ForEach(
                s => s.CurrentPosition = new Vector2(s.StartPosition.X, s.StartPosition.Y - extended_display));
        else
            spriteManager.SpriteList.ForEach(
                s => s.MoveTo(new Vector2(s.StartPosition.X, s.StartPosition.Y - extended_display), VISIBLE_TIME,
                    EasingTypes.In));

        Activated = true;
    }

    internal void Hide(bool? hideOffscreen = null)
    {
        // Skips during the hold time, or when already closed in the requested mode; a null
        // argument never equals the bool, so then only the Activated check applies.
        if (GameBase.Time < LastShow || hideOffscreen == HideOffscreen && !Activated) return;

        if (hideOffscreen != null)
            HideOffscreen = (bool)hideOffscreen;

        spriteManager.SpriteList.ForEach(
            s => s.MoveTo(new Vector2(s.StartPosition.X, s.StartPosition.Y - (HideOffscreen ? 0 : initial_display)),
                VISIBLE_TIME, EasingTypes.Out));

        backgroundTransparency.KillCapture();
        Activated = false;
    }

    internal void Draw()
    {
        if (Player.Instance == null) return;

        // Nothing is drawn once the panel is closed off screen and has finished moving.
        if (!Activated && HideOffscreen && background.CurrentPosition == background.StartPosition) return;

        spriteManager.Draw();

        Player.Instance.spriteManagerPauseScreen.Alpha = 1 - Math.Max(0,
            (background.StartPosition.Y - background.CurrentPosition.Y - initial_display) / (extended_display - initial_display));
    }

    public override void Update(GameTime time)
    {
        // Divides by the window ratio so the mouse Y is in the same scaled units as YPOS.
        var show = MouseManager.MousePosition.Y / GameBase.WindowRatio > YPOS;

        // The panel opens only when the mouse is below its top, and either it is not hidden off
        // screen while paused or in a break with no current break object, or a replay is running.
        if ((!HideOffscreen && (Player.Paused
                                || EventManager.BreakMode && EventManager.BreakCurrent == null) || InputManager.ReplayMode) &&
            show)
            Show();
        else if (!show && Activated)
            Hide();

        base.Update(time);
    }
}
