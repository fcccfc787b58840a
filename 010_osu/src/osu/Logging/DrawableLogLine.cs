/*
 * Builds one on-screen log row as three text boxes placed left to right: the target, the level and
 * the message, each one placed after the measured width of the one before. After half a second the
 * message box drops from its blue highlight to the plain translucent black, and after four seconds
 * all three fade out while sliding left. The owning log takes the sprites from Drawables and uses
 * TextHeight as the distance to push older rows down.
 */
using System.Collections.Generic;
using osu.Graphics;
using osu.Graphics.Sprites;
using Zallevan.Engine.Graphics.Sprites;
using Zallevan.Engine.Logging;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Logging;

/// <summary>
/// A class representing a line in the OnScreenLog.
/// </summary>
internal class DrawableLogLine
{
    internal float TextHeight { get; init; }
    /// <summary>
    /// Filled by createText in creation order: target, level, message.
    /// </summary>
    internal List<pDrawable> Drawables = new(3);

    // Visual Constants

    internal static Vector2 Padding { get; } = new(0, 0);

    /// <summary>
    /// Shared alpha out of 255 for both background colours, so the end of the flash changes only
    /// the hue.
    /// </summary>
    private const byte alpha = 180;
    
    // How long should we wait until we start fading?
    private const int visibilityDurationMs = 4000;

    // How long should a new line keep its highlight colour?
    private const int flashDurationMs = 500;
    
    private static readonly Color bg = new(0, 0, 0, alpha);
    private static readonly Color bgNew = new(50, 176, 255, alpha);
    
    /// <summary>
    /// The three createText calls share currentPadding, so each box starts where the previous one
    /// ended.
    /// </summary>
    public DrawableLogLine(LogLine line)
    {
        var currentPadding = new Vector2(0, 0);

        var targetText = createText(line.Target, ref currentPadding, line.Target.ToColor());
        var levelText = createText(line.Level, ref currentPadding, line.Level.ToColor());
        var contentText = createText(line.Message, ref currentPadding, bgNew);
        
        // Only the message is measured for height; all three boxes use the same size 9 text.
        TextHeight = contentText.MeasureText().Y;

        GameBase.Scheduler.AddDelayed(() =>
        {
            // Right edge of the row, measured when the timer fires. For example, with a target 30
            // wide and a level 20 wide, the offsets are 0, 30.1 and 50.2, so a 100-wide message
            // gives 150.2, and moving every box to X -150.2 puts all of them left of zero.
            var length = contentText.MeasureText().X + contentText.Position.X;
            
            animateFadeOut(targetText, length);
            animateFadeOut(levelText, length);
            animateFadeOut(contentText, length);
        }, visibilityDurationMs);

        GameBase.Scheduler.AddDelayed(() =>
        {
            contentText.BackgroundColour = bg;
        }, flashDurationMs);
    }

    private void animateFadeOut(pDrawable text, float length)
    {
        text.AlwaysDraw = false;
        text.FadeOut(200, EasingTypes.InExpo);
        text.MoveToX(-length, 200, EasingTypes.InExpo);
    }

    /// <summary>
    /// Places a text box at the running offset plus the shared Padding, shows content through
    /// ToString, then advances the offset by the box width plus 0.1 and records the box in
    /// Drawables.
    /// </summary>
    private pText createText(object content, ref Vector2 currentPadding, Color bgColor)
    {
        var text = new pText(
            content.ToString(),
            9,
            (currentPadding + Padding),
            1f, true, Color.White)
        {
            Field = FieldTypes.Native,
            Origin = OriginTypes.TopLeft,
            TextRenderSpecific = true,
            BackgroundColour = bgColor,
            TextAa = false,
            TextShadow = true
        };

        // 0.1 to add spacing between the different "boxes"
        currentPadding.X += 0.1f + text.MeasureText().X;

        Drawables.Add(text);
        return text;
    }
}
