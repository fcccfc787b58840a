/*
 * Turns each newly taken text line into a highlighted sprite at the bottom left and pushes the
 * older sprites up by the new line's height, so the text scrolls upward. Each line fades out over
 * 15000, and after a 320 delay its background switches from the blue highlight to a darker
 * translucent colour.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using ns28;
using ns77;
using osu_common.Helpers;
namespace Screens.ScrollingText
{
	internal sealed partial class ScrollingTextDisplay : ScrollingTextBase
	{
		internal bool IsEnabled()
		{
			return this.enabled;
		}
		internal override void UpdateLines()
		{
			base.UpdateLines();
			if (this.spriteManager != null)
			{
				// When disabled, lines are still added but drawn invisible.
				this.spriteManager.Alpha = (this.IsEnabled() ? 1 : 0);
			}
			foreach (string line in this.lineSource.TakeLines())
			{
				ScrollingTextDisplay.LineState state = new ScrollingTextDisplay.LineState();
				// Null or empty lines add no sprite.
				if (line != null && line.Length != 0)
				{
					TextSprite text = new TextSprite(line, 9f, ScrollingTextDisplay.basePosition, 1f, false, Color.White);
					text.Anchor = SpriteAnchor.BottomLeft;
					text.TextBounds = new Vector2(700f, 0f);
					text.Origin = Origins.BottomLeft;
					text.TextShadow = false;
					text.SetBackgroundColor(ScrollingTextDisplay.highlightColor);
					text.TextBorder = false;
					text.RefreshTexture(true);
					state.Sprite = text;
					// Existing sprites are shifted before the new one is added, so only the new
					// line sits at the base position.
					this.spriteManager.Sprites.ForEach(new Action<ScrollableSprite>(state.OffsetLine));
					// Only the first sprite is checked, so at most one line is dropped per new
					// line.
					if (this.spriteManager.Sprites.Count > 0 && this.spriteManager.Sprites[0].Position.Y > 480f)
					{
						this.spriteManager.Remove(this.spriteManager.Sprites[0]);
					}
					this.spriteManager.Add(state.Sprite);
					state.Sprite.FadeOut(15000, TransformEasing.OutCubic);
					RuntimeHost.Scheduler.AddDelayed(new VoidDelegate(state.ResetColor), 320, false);
				}
			}
		}
		static ScrollingTextDisplay()
		{
			ScrollingTextDisplay.basePosition = new Vector2(0f, 0f);
			ScrollingTextDisplay.fadedColor = new Color(0, 0, 0, 180);
			ScrollingTextDisplay.highlightColor = new Color(50, 176, 255, 180);
		}
		private sealed partial class LineState
		{
			public void OffsetLine(ScrollableSprite sprite)
			{
				// With basePosition.Y at zero, a text height of 10 and a WindowRatio of 1 moves
				// each sprite by 16.
				sprite.Position.Y = sprite.Position.Y + (ScrollingTextDisplay.basePosition.Y + this.Sprite.MeasureText().Y / 0.625f / RuntimeHost.WindowRatio);
			}
			public void ResetColor()
			{
				this.Sprite.SetBackgroundColor(ScrollingTextDisplay.fadedColor);
			}
		}
	}
}
