/*
 * Steers GameClock toward a pending target held in nullable_0. Each Update passes smethod_72 a
 * factor that grows with the distance from int_6, then passes 1 and clears the target once within
 * 100.
 */
using System;
using ns17;
using ns25;
using ns5;
using ns80;
using ns9;

namespace Audio.Offset
{
	internal sealed partial class AudioOffsetAdjuster : UpdateComponent
	{
		protected override void Dispose(bool isDisposing)
		{
			this.class906_0.Dispose();
			this.class876_0.Dispose();
			base.Dispose(isDisposing);
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		internal void Draw()
		{
			if (PlatformInfo.smethod_0() && PlayerState.class10_0 == null && !ConfigFlags.bool_16)
				this.class906_0.Draw();
		}

		public override void Update()
		{
			base.Update();

			this.class876_0.SetValue((float)GameClock.int_6 / (float)GameClock.smethod_30(), true);

			if (this.nullable_0.HasValue)
			{
				int delta = this.nullable_0.Value;
				int deltaFromCurrent = Math.Abs(delta - GameClock.int_6);

				if (deltaFromCurrent < 100)
				{
					if (GameClock.smethod_70() && ConfigFlags.bool_8)
						return;

					GameClock.smethod_72(1f);
					this.nullable_0 = null;
				}
				else if (delta > GameClock.int_6)
				{
					// Example: a target 1000 ahead gives 0.8 + 1000/2000 = 1.3, capped at 10.
					GameClock.smethod_72(Math.Min(10f, 0.8f + deltaFromCurrent / 2000f));
				}
				else
				{
					// Behind the target the factor is negative: 1000 behind gives -0.2 - 0.5 =
					// -0.7.
					GameClock.smethod_72(Math.Max(-10f, -0.2f - deltaFromCurrent / 2000f));
				}
			}
			else
			{
				this.class876_1.SetValue(this.class876_0.double_1, true);
			}
		}
	}
}
