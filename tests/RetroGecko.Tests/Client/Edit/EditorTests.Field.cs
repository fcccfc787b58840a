using System.IO;
using Microsoft.Xna.Framework;
using osu;
using osu.Audio;
using osu.Input.Handlers;
using osu.GameModes.Edit;
using osu.GameplayElements.HitObjects.Osu;
using osu.Graphics.Sprites;
using osu.Graphics.OpenGl;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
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

    [Fact]
    public void ObjectsTheSongHasPassedShowAgainWhenTheEditorSeeksBackToThem()
    {
        OsuModes mode = GameBase.Mode;
        GameBase.Mode = OsuModes.Edit;
        try
        {
            pSprite circle = ((HitCircleOsu)manager.hitObjects[0]).SpriteHitCircle;
            pSprite ball = ((SliderOsu)manager.hitObjects[1]).sliderFollower;
            foreach (int time in new[] { 1000, 2500, 4000 })
            {
                AudioEngine.Time = time;
                editor.Update(new GameTime());
                circle.Update();
                ball.Update();
            }

            AudioEngine.Time = 1000;
            Assert.Equal(UpdateResult.Visible, circle.Update());
            Assert.Equal(1, circle.CurrentAlpha);
            // The slider's ball, seen on its way at 2500, is not shown before the slider begins.
            Assert.Equal(UpdateResult.NotVisible, ball.Update());
        }
        finally
        {
            GameBase.Mode = mode;
        }
    }

    [Fact]
    public void TheTimelinesSliderBarLeavesTheFieldsLinesThin()
    {
        using (OsuGlControl form = new OsuGlControl(GraphicsMode.Default, 2, 1, GraphicsContextFlags.Default))
        {
            Assert.NotEqual(System.IntPtr.Zero, form.Handle);
            AudioEngine.Time = 2000;
            editor.Update(new GameTime());
            editor.Draw(new GameTime());
            Assert.Equal(1, GL.GetFloat(GetPName.LineWidth));
        }
    }
}
