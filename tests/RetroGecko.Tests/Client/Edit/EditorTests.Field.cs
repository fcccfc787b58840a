using System.IO;
using Microsoft.Xna.Framework;
using osu;
using osu.Audio;
using osu.Input.Handlers;
using osu.GameModes.Edit;
using osu.GameplayElements.HitObjects.Osu;
using osu.Graphics.Sprites;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace RetroGecko.Tests.Client.Edit;

public partial class EditorTests
{
    [Fact]
    public void DesignViewShrinksTheFieldToItsWidthAndComposeRestoresIt()
    {
        float ratio = GameBase.WindowRatio;
        Assert.Equal(ratio, GameBase.GamefieldRatio);

        editor.LoadMenu(Editor.Menus.Design);
        Assert.Equal(ratio * 400 / 512, GameBase.GamefieldRatio, 4);
        Assert.Equal((int)(400 * ratio), GameBase.GamefieldWidth);

        // The circles are drawn, and clicked, on the smaller field.
        pSprite circle = ((HitCircleOsu)manager.hitObjects[0]).SpriteHitCircle;
        Vector2 shown = GameBase.GamefieldToDisplay(new Vector2(100, 100));
        Assert.Equal(shown, circle.FieldToWindow(circle.CurrentPosition, false));
        Assert.Equal(GameBase.GamefieldRatio * circle.CurrentScale, circle.DrawScale.X, 4);
        Assert.Equal(new Vector2(100, 100), GameBase.DisplayToGamefield(shown));

        editor.LoadMenu(Editor.Menus.Compose);
        Assert.Equal(ratio, GameBase.GamefieldRatio);
    }

    [Fact]
    public void TheArrowKeySeeksTheStoppedSongByTheSnappedBeatOfTheMapsTiming()
    {
        File.WriteAllBytes(Path.Combine(root, "audio.wav"), AudioTests.Wav(4));
        AudioEngine.LoadAndPreviewMp3("audio.wav", false);
        AudioEngine.Pause();
        AudioEngine.seekTo(1000);

        KeyboardHandler.DoKeyPressed(Keys.Right);

        // The map times a beat at 500 ms: a step of its snapped part, not the untimed 0.4 s.
        Assert.True(AudioEngine.beatSync);
        Assert.Equal(1000 + 500 / Editor.beatSnapDivisor, AudioEngine.Time);
        AudioEngine.FreeMusic();
    }
}
