using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using osu;
using osu.Configuration;
using Microsoft.Xna.Framework;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects.Osu;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Jobs;
using Xunit;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace RetroGecko.Tests.Client;

[Collection("Client statics")]
public class SkinTests : IDisposable
{
    private readonly string userPath = Path.Combine(Path.GetTempPath(), "skins-" + Guid.NewGuid().ToString("N"));
    private readonly string previousDirectory = Environment.CurrentDirectory;
    private readonly string skinFolder;

    public SkinTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);

        skinFolder = Path.Combine(userPath, "Skins", "Blue");
        Directory.CreateDirectory(skinFolder);
        Environment.CurrentDirectory = userPath;
    }

    public void Dispose()
    {
        ConfigManager.sSkin = "Default";
        SkinManager.LoadSkin(true);
        Environment.CurrentDirectory = previousDirectory;
        Directory.Delete(userPath, true);
    }

    private void image(string name, int width, int height)
    {
        using (Bitmap bitmap = new Bitmap(width, height))
            bitmap.Save(Path.Combine(skinFolder, name), ImageFormat.Png);
    }

    private void select(string ini)
    {
        File.WriteAllText(Path.Combine(skinFolder, "skin.ini"), ini);
        ConfigManager.sSkin = "Blue";
        SkinManager.LoadSkin(true);
    }

    [Fact]
    public void SkinFolderGivesItsIniImagesAndColours()
    {
        image("hit300@2x.png", 8, 4);
        image("hit300.png", 3, 3);
        select("[General]\nName: Blue Skin\nAuthor: someone\n\n[Colours]\nCombo1: 10, 20, 30\nSliderBorder: 1,2,3,4\nBad: 300,0,0\n[Fonts]\nScorePrefix: numbers\nScoreOverlap: 3\n");

        Assert.Equal("Blue Skin", SkinManager.Current.SkinName);
        Assert.Equal("someone", SkinManager.Current.SkinAuthor);
        Assert.Equal("numbers", SkinManager.Current.FontScore);
        Assert.Equal(3, SkinManager.Current.FontScoreOverlap);
        Assert.Contains("Blue", SkinManager.SkinNames());

        pTexture texture = SkinManager.Load("hit300");
        Assert.Equal(8, texture.Width);
        Assert.Equal(2, texture.DpiScale);
        Assert.Equal(SkinSource.Skin, texture.Source);
        Assert.Same(texture, SkinManager.Load("hit300"));
        Assert.Equal(3, SkinManager.Load("hit300", true, false, false).Width);

        Assert.Equal(new Color(10, 20, 30), SkinManager.LoadColour("Combo1", false));
        Assert.Equal(new Color(1, 2, 3, 4), SkinManager.LoadColour("SliderBorder", false));
        Assert.False(SkinManager.Colours.ContainsKey("Bad"));
        // What the skin leaves out comes from the default skin, or is transparent.
        Assert.Equal(new Color(81, 212, 255), SkinManager.LoadColour("CrossMenuTopColour", false));
        Assert.Equal(0, SkinManager.LoadColour("SliderTrackOverride", true).A);
    }

    [Fact]
    public void HitCirclesDrawTheSkinsArtAndAPlaceholderWhereItHasNone()
    {
        image("hitcircle@2x.png", 256, 256);
        image("hitcircleoverlay.png", 128, 128);
        select("[General]\nName: Blue\n");

        HitCircleOsu circle = new HitCircleOsu(new Vector2(100, 100), 1000, true);
        Assert.Same(SkinManager.Load("hitcircle"), circle.SpriteHitCircle.Texture);
        // A circle's art is 128 pixels (256 at twice the resolution) across its diameter.
        Assert.Equal(HitObjectManager.HitObjectRadius * 2, circle.SpriteHitCircle.CurrentScale * 128, 3);
        Assert.Contains(circle.SpriteHitCircleOverlay, circle.Sprites);
        // This skin has no approach circle: the placeholder square of the circle's size closes in.
        Assert.Same(GameBase.WhitePixel, circle.SpriteApproachCircle.Texture);

        // The default skin's own art is blank: placeholders, and no overlay.
        ConfigManager.sSkin = "Default";
        SkinManager.LoadSkin(true);
        circle = new HitCircleOsu(new Vector2(100, 100), 1000, true);
        Assert.Same(GameBase.WhitePixel, circle.SpriteHitCircle.Texture);
        Assert.Null(circle.SpriteHitCircleOverlay);
    }

    [Fact]
    public void ASkinsOwnComboColoursAreAllTheCombosTake()
    {
        select("[Colours]\nCombo1: 255,0,0\nCombo2: 0,0,255\n");
        new HitObjectManager().ComboColoursReset();
        Assert.Equal(new[] { new Color(255, 0, 0), new Color(0, 0, 255) }, HitObjectManager.ComboColours);
    }

    [Fact]
    public void BeatmapColoursComeFirstOnlyWhereAllowed()
    {
        select("[Colours]\nCombo1: 10,20,30\n");
        SkinManager.BeatmapColours["Combo1"] = new Color(1, 1, 1);
        try
        {
            Assert.Equal(new Color(1, 1, 1), SkinManager.LoadColour("Combo1", true));
            Assert.Equal(new Color(10, 20, 30), SkinManager.LoadColour("Combo1", false));
        }
        finally
        {
            SkinManager.BeatmapColours.Clear();
        }
    }

    [Fact]
    public void MissingImageFallsBackToTheDefaultPlaceholder()
    {
        image("menu-back-0.png", 2, 2);
        image("menu-back-1.png", 2, 2);
        select("[General]\nName: Blue\n");

        Assert.Same(TextureManager.Placeholder, SkinManager.Load("no-such-image"));
        Assert.Null(SkinManager.Load("no-such-image", SkinSource.Skin));
        Assert.Null(SkinManager.LoadAll("no-such-image", SkinSource.Skin, true));
        Assert.Equal(2, SkinManager.LoadAll("menu-back").Length);

        // A configured skin without a folder gives the default skin.
        ConfigManager.sSkin = "Gone";
        SkinManager.LoadSkin();
        Assert.True(SkinManager.IsDefault);
        Assert.Equal("Default", ConfigManager.sSkin);
        Assert.Equal(SkinSource.Osu, SkinManager.Load("menu-back").Source);
    }

    [Fact]
    public void MissingArtOfAPressedControlTakesTheControlsSizeAndOtherMissingArtStaysBlank()
    {
        pTexture retry = SkinManager.Load("pause-retry");
        Assert.Equal(new[] { 300, 80 }, new[] { retry.Width, retry.Height });
        pTexture mods = new Microsoft.Xna.Framework.Content.ResourceContentManager(GameBase.Instance.Services, Resource1.ResourceManager)
            .Load<Microsoft.Xna.Framework.Graphics.Texture2D>("selection-mods");
        Assert.Equal(new[] { 48, 54 }, new[] { mods.Width, mods.Height });
        pTexture arrow = SkinManager.Load("play-warningarrow");
        Assert.Equal(new[] { 1, 1 }, new[] { arrow.Width, arrow.Height });

        // A skin's own image is drawn as it is.
        image("pause-retry.png", 2, 2);
        select("[General]\nName: Blue\n");
        Assert.Equal(2, SkinManager.Load("pause-retry").Width);
    }

    [Fact]
    public void ManiaSectionIsPickedByItsKeyCount()
    {
        select("[Mania]\nKeys: 4\nColumnWidth: 40,41,42,43\nColumnLine: 1,0,1,1,1\nHitPosition: 300\nSpecialStyle: 1\nKey0: D\nColourHold: 1,2,3\nNoteImage0: custom-note\n[Mania]\nKeys: 7\nHitPosition: 420\n");

        SkinManager.LoadManiaSkin(4, true);
        ManiaSkin mania = SkinManager.CurrentManiaSkin;
        Assert.Equal(new[] { 40, 41, 42, 43 }, mania.ColumnWidth);
        Assert.Equal(new[] { true, false, true, true, true }, mania.ColumnLine);
        Assert.Equal(300, mania.HitPosition);
        Assert.True(mania.SpecialStyle);
        Assert.Equal(Keys.D, mania.KeyDict["Key0"]);
        Assert.Equal(new Color(1, 2, 3), mania.Colours["ColourHold"]);
        Assert.Equal("custom-note", mania.ImageMap["NoteImage0"]);

        SkinManager.LoadManiaSkin(5, true);
        Assert.Equal(5, SkinManager.CurrentManiaSkin.ColumnWidth.Count);
        Assert.Equal(6, SkinManager.CurrentManiaSkin.ColumnLine.Count);
        Assert.Equal(402, SkinManager.CurrentManiaSkin.HitPosition);
    }

    [Fact]
    public void Create1xJobWritesHalfSizeImages()
    {
        image("button@2x.png", 40, 20);
        image("kept@2x.png", 40, 20);
        image("kept.png", 3, 3);
        select("[General]\nName: Blue\n");

        SkinCreate1xAssetsJob.RunJobAsync();

        string written = Path.Combine(skinFolder, "button.png");
        for (int i = 0; i < 200 && !File.Exists(written); i++)
            Thread.Sleep(25);
        Thread.Sleep(100);

        using (Bitmap bitmap = new Bitmap(written))
            Assert.Equal(new Size(20, 10), bitmap.Size);
        // An existing 1x image is left as it is.
        using (Bitmap bitmap = new Bitmap(Path.Combine(skinFolder, "kept.png")))
            Assert.Equal(new Size(3, 3), bitmap.Size);
    }

    [Fact]
    public async System.Threading.Tasks.Task HighQualityJobConvertsAnUpperCaseNameAndKeepsItsSource()
    {
        image("big@2X.png", 40, 20);
        select("[General]\nName: Blue\n");
        GameBase.Status ??= new osu.Overlays.Drawable.StatusOverlay();

        await SkinHighQualityConvertJob.RunJobAsync();

        using (Bitmap bitmap = new Bitmap(Path.Combine(skinFolder, "big.png")))
            Assert.Equal(new Size(20, 10), bitmap.Size);
        using (Bitmap bitmap = new Bitmap(Path.Combine(skinFolder, "big@2X.png")))
            Assert.Equal(new Size(40, 20), bitmap.Size);
    }

    [Fact]
    public void MaintenanceTabRunsTheHighQualityJobOnTheSkin()
    {
        image("button@2x.png", 40, 20);
        select("[General]\nName: Blue\n");

        GameBase.Status ??= new osu.Overlays.Drawable.StatusOverlay();
        osu.GameModes.Options.Tabs.MaintenanceTab tab = new osu.GameModes.Options.Tabs.MaintenanceTab(GameBase.Instance);
        tab.InitializeTab();
        try
        {
            // The button's box: its caption sits at the centre of the 230x30 box.
            var sprites = tab.SpriteManager.SpriteList;
            var caption = sprites.Find(s => s.Text == "Generate @1x sprites from skin");
            sprites.Find(s => s.IsClickable && s.StartPosition == caption.StartPosition - new Microsoft.Xna.Framework.Vector2(115, 15)).Click();

            string written = Path.Combine(skinFolder, "button.png");
            for (int i = 0; i < 400 && !File.Exists(written); i++)
                Thread.Sleep(25);
            Thread.Sleep(200);

            using (Bitmap bitmap = new Bitmap(written))
                Assert.Equal(new Size(20, 10), bitmap.Size);
        }
        finally
        {
            tab.Dispose();
        }
    }
}
