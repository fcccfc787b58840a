using Microsoft.Xna.Framework;
using osu.Audio;
using osu.GameModes.Edit.Records;
using osu.GameplayElements.HitObjects;
using osu.Input.Handlers;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace RetroGecko.Tests.Client.Edit;

public partial class EditorTests
{
    [Fact]
    public void PlacingMovingDeletingAndTimingGoThroughTheChangeRecords()
    {
        string[] start = Objects();
        KeyboardHandler.DoKeyPressed(Keys.D2);
        mouse(304, 304, false);
        mouse(304, 304, true);
        mouse(304, 304, false);
        KeyboardHandler.DoKeyPressed(Keys.D1);
        mouse(304, 304, false);
        string[] placed = Objects();
        mouse(304, 304, true);
        mouse(304, 304, true);
        mouse(400, 304, true);
        mouse(400, 304, false);
        string[] moved = Objects();
        HitObject circle = manager.hitObjects.Find(h => h.Position == new Vector2(400, 304));
        Assert.NotNull(circle);

        editor.SelectSingle(circle);
        editor.DeleteSelection();
        string[] deleted = Objects();
        int points = AudioEngine.TimingPoints.Count;
        editor.TimingAdd();
        Assert.Equal(points + 1, AudioEngine.TimingPoints.Count);
        Assert.True(editor.ChangeManager.UndoAllowed);

        editor.Undo();
        Assert.Equal(points, AudioEngine.TimingPoints.Count);
        string[][] steps = { start, placed, moved, deleted };
        for (int i = steps.Length - 2; i >= 0; i--)
        {
            editor.Undo();
            Assert.Equal(steps[i], Objects());
        }
        for (int i = 1; i < steps.Length; i++)
        {
            editor.Redo();
            Assert.Equal(steps[i], Objects());
        }
        editor.Redo();
        Assert.Equal(points + 1, AudioEngine.TimingPoints.Count);
    }

    [Fact]
    public void AnUndoneBeatLengthChangeRestoresTheBeatLengthAndAnUnchangedStepIsDropped()
    {
        ChangeManager changes = editor.ChangeManager;
        ControlPoint point = AudioEngine.TimingPoints[0];

        changes.BeginAction(ChangeType.Timing, ActionType.TimingBeatLength, point);
        changes.FinishAction(false, false);
        Assert.False(changes.UndoAllowed);

        changes.BeginAction(ChangeType.Timing, ActionType.TimingBeatLength, point);
        point.beatLength = -50;
        changes.FinishAction(false, false);
        changes.Undo();
        Assert.Equal(500, point.beatLength);
        Assert.True(point.timingChange);

        changes.Redo();
        Assert.Equal(-50, point.beatLength);
        Assert.False(point.timingChange);
    }

    [Fact]
    public void AMeterAndAnEffectChangeAreUndoneAndRedone()
    {
        ChangeManager changes = editor.ChangeManager;
        ControlPoint point = AudioEngine.TimingPoints[0];

        changes.BeginAction(ChangeType.Timing, ActionType.TimingMeter, point);
        point.TimeSignature = 3;
        changes.FinishAction(false, false);
        changes.BeginAction(ChangeType.Timing, ActionType.TimingEffect, point);
        point.EffectFlags = EffectFlags.Kiai | EffectFlags.OmitFirstBarLine;
        changes.FinishAction(false, false);

        changes.Undo();
        Assert.Equal(EffectFlags.None, point.EffectFlags);
        changes.Undo();
        Assert.Equal(4, point.TimeSignature);

        changes.Redo();
        Assert.Equal(3, point.TimeSignature);
        changes.Redo();
        Assert.True(point.kiaiMode && point.omitFirstBarLine);
    }

    [Fact]
    public void ANewComboToggledWithQNumbersTheCombosAgainAndBackOnUndo()
    {
        HitObject slider = manager.hitObjects[1];
        editor.SelectSingle(slider);
        editor.Update(new GameTime());
        KeyboardHandler.DoKeyPressed(Keys.Q);
        Assert.Equal(2, slider.ComboNumber);

        editor.Undo();
        Assert.Equal(1, slider.ComboNumber);
    }

    [Fact]
    public void NewComboReverseAndRotationGoThroughTheChangeRecords()
    {
        HitObject circle = manager.hitObjects[0];
        string[] start = Objects();
        editor.SelectSingle(circle);
        editor.Update(new GameTime());
        bool combo = circle.NewCombo;
        KeyboardHandler.DoKeyPressed(Keys.Q);
        Assert.NotEqual(combo, circle.NewCombo);

        editor.RotateSelectionClockwise();
        string[] rotated = Objects();
        editor.SelectAll();
        editor.ReverseSelection();
        string[] reversed = Objects();
        Assert.NotEqual(rotated, reversed);

        editor.Undo();
        Assert.Equal(rotated, Objects());
        editor.Undo();
        Assert.Equal(start, Objects());
        editor.Undo();
        Assert.Equal(combo, circle.NewCombo);

        editor.Redo();
        Assert.NotEqual(combo, circle.NewCombo);
        editor.Redo();
        editor.Redo();
        Assert.Equal(reversed, Objects());
    }
}
