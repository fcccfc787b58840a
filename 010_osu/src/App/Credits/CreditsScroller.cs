/*
 * Builds a stack of credit text from the lines returned by class508_0.method_0(). Each non-empty
 * line becomes a TextSprite in color_1. Every sprite already in class864_0 is moved by the new
 * line's height, and then the new sprite is added. Each line later switches to color_0 through a
 * Dim callback scheduled with GameHost.class44_0.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ns28;
using ns77;
using osu.Graphics.Sprites;
using osu_common.Helpers;

namespace App.Credits
{
	internal sealed partial class CreditsScroller : ScrollBase
	{
		internal override void Load()
		{
			base.Load();
			foreach (string line in this.class508_0.method_0())
			{
				CreditsScroller.LineAnimator animator = new CreditsScroller.LineAnimator();
				// Empty lines add no sprite and shift nothing, so they leave no gap.
				if (line.Length != 0)
				{
					TextSprite sprite = new TextSprite(line, 9f, CreditsScroller.vector2_0);
					sprite.enum106_0 = TransformMode.const_11;
					sprite.vector2_9 = new Vector2(700f, 0f);
					sprite.origins_0 = Origins.BottomLeft;
					sprite.bool_17 = false;
					sprite.method_46(CreditsScroller.color_1);
					sprite.bool_15 = false;
					sprite.method_51(true);
					animator.Sprite = sprite;
					// The shift runs before Add, so the new sprite itself is not moved.
					this.class864_0.list_2.ForEach(new Action<ScrollItem>(animator.ApplyScroll));
					this.class864_0.Add(animator.Sprite);
					animator.Sprite.method_12(15000, Easing.const_18);
					GameHost.class44_0.Add(new VoidDelegate(animator.Dim), 320);
				}
			}
		}

		static CreditsScroller()
		{
			CreditsScroller.vector2_0 = new Vector2(0f, 0f);
			CreditsScroller.color_0 = new Color(0, 0, 0, 180);
			CreditsScroller.color_1 = new Color(50, 176, 255, 180);
		}

		private sealed class LineAnimator
		{
			public TextSprite Sprite;

			public LineAnimator()
			{
			}

			public void ApplyScroll(ScrollItem item)
			{
				item.vector2_1.Y += CreditsScroller.vector2_0.Y + Sprite.vmethod_8().Y / 0.625f / (float)GameHost.float_4;
			}

			public void Dim()
			{
				Sprite.method_46(CreditsScroller.color_0);
			}
		}
	}
}
