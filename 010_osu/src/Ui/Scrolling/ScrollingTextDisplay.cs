/*
 * Turns each non-empty string from class523_0.method_0 into a highlighted text sprite added to the
 * class906_0 container at the base position. Before each add, every sprite already in list_2 moves
 * down by the new line's scaled Y, and the first one is removed once it is below 480. Each new
 * sprite gets method_16(15000, ...) and passes ResetColor, which applies the dimmed color, to
 * class44_0.method_1 with 320.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ns28;
using ns77;
using osu.Graphics.Sprites;
using osu_common.Helpers;

namespace Ui.Scrolling
{
	internal sealed class ScrollingTextDisplay : ScrollingTextBase
	{
		private static readonly Vector2 BasePosition = new Vector2(0f, 0f);

		private static readonly Color DimmedColor = new Color(0, 0, 0, 180);

		private static readonly Color HighlightColor = new Color(50, 176, 255, 180);

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsEnabled()
		{
			return this.bool_0;
		}

		internal override void SpawnLines()
		{
			base.SpawnLines();

			if (this.class906_0 != null)
				this.class906_0.float_0 = this.IsEnabled() ? 1 : 0;
			using (IEnumerator<string> enumerator = this.class523_0.method_0().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string current = enumerator.Current;
					ScrollLine scrollLine = new ScrollLine();
					// Null or empty strings are skipped, and the ScrollLine built for them is
					// discarded.
					if (current != null && current.Length != 0)
					{
						TextSprite sprite = new TextSprite(current, 9f, ScrollingTextDisplay.BasePosition, 1f, false, Color.White);
						sprite.enum115_0 = SpriteFieldType.const_11;
						sprite.vector2_9 = new Vector2(700f, 0f);
						sprite.origins_0 = Origins.BottomLeft;
						sprite.bool_17 = false;
						sprite.method_53(ScrollingTextDisplay.HighlightColor);
						sprite.bool_15 = false;
						sprite.method_58(true);
						scrollLine.Sprite = sprite;
						this.class906_0.list_2.ForEach(new Action<SpriteBase>(scrollLine.ApplyOffset));
						// Only the first sprite is checked, so at most one line is dropped per new
						// line.
						if (this.class906_0.list_2.Count > 0 && this.class906_0.list_2[0].vector2_1.Y > 480f)
							this.class906_0.Remove(this.class906_0.list_2[0]);
						this.class906_0.Add(scrollLine.Sprite);
						scrollLine.Sprite.method_16(15000, EasingType.const_18);
						GameHost.class44_0.method_1(new VoidDelegate(scrollLine.ResetColor), 320, false);
					}
				}
			}
		}

		private sealed class ScrollLine
		{
			public TextSprite Sprite;

			public ScrollLine()
			{
			}

			public void ApplyOffset(SpriteBase target)
			{
				// Shifts the target by the Y of the new sprite's vmethod_11 result, divided by
				// 0.625 and by GameHost.float_4; BasePosition.Y is 0, so it adds nothing.
				target.vector2_1.Y = target.vector2_1.Y + (ScrollingTextDisplay.BasePosition.Y + this.Sprite.vmethod_11().Y / 0.625f / GameHost.float_4);
			}

			public void ResetColor()
			{
				this.Sprite.method_53(ScrollingTextDisplay.DimmedColor);
			}
		}
	}
}
