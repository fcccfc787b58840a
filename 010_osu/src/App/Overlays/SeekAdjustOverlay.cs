/*
 * Moves playback toward an optional target position held in nullable_0 by setting a rate each
 * update through Playback.smethod_68. It also keeps class836_0 at the current position as a
 * fraction of Playback.smethod_30(). Within 100 of the target, the rate returns to 1 and the
 * target is cleared.
 */
using System;
using Microsoft.Xna.Framework;
using ns19;
using ns25;
using ns5;
using ns89;
using ns9;

namespace App.Overlays
{
	internal sealed partial class SeekAdjustOverlay : ScreenComponent
	{
		protected override void Dispose(bool disposing)
		{
			this.class864_0.Dispose();
			this.class836_0.Dispose();
			base.Dispose(disposing);
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		internal void Draw()
		{
			if (!(!GameplayState.smethod_0() || CurrentScreen.class10_0 != null || Options.bool_15))
			{
				this.class864_0.Draw();
			}
		}

		public override void Update()
		{
			base.Update();
			this.class836_0.SetValue((float)Playback.int_6 / (float)Playback.smethod_30(), true);
			if (this.nullable_0.HasValue)
			{
				int value = this.nullable_0.Value;
				int distance = Math.Abs(value - Playback.int_6);
				if (distance < 100)
				{
					if (Playback.smethod_66() && Options.bool_7)
					{
						return;
					}
					Playback.smethod_68(1f);
					this.nullable_0 = null;
					return;
				}
				else
				{
					if (value > Playback.int_6)
					{
						// Example: a target 4000 ahead gives 0.8 + 2 = 2.8, and the rate reaches
						// its cap of 10 at 18400.
						Playback.smethod_68(Math.Min(10f, 0.8f + (float)distance / 2000f));
						return;
					}
					Playback.smethod_68(Math.Max(-10f, -0.2f - (float)distance / 2000f));
					return;
				}
			}
			else
			{
				this.class836_1.SetValue(this.class836_0.double_1, true);
			}
		}
	}
}
