/*
 * Each update sets the progress gauge from int_32 over int_36, then either steers toward a pending
 * scroll target by passing a rate to smethod_57 or, with no target, copies the progress gauge into
 * the display gauge.
 */
using System;
using Scenes;

namespace Scrolling
{
	internal sealed partial class ScrollController : ScreenBase
	{
		protected override void Dispose(bool disposing)
		{
			overlayRenderer.Dispose();
			progressGauge.Dispose();
			base.Dispose(disposing);
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		internal void Draw()
		{
			if (Input.TouchState.smethod_0() && Game.GameState.class10_0 == null && !Config.ScrollSettings.bool_15)
			{
				overlayRenderer.Draw();
			}
		}

		public override void Update()
		{
			base.Update();
			progressGauge.SetValue((float)Camera.CameraState.int_32 / (float)Camera.CameraState.int_36, true);
			if (pendingScrollTarget.HasValue)
			{
				int target = pendingScrollTarget.Value;
				int distance = Math.Abs(target - Camera.CameraState.int_32);
				// Within 100 units the rate resets to 1 and the target clears, unless smethod_55
				// and bool_7 are both true.
				if (distance < 100)
				{
					if (!Camera.CameraState.smethod_55() || !Config.ScrollSettings.bool_7)
					{
						Camera.CameraState.smethod_57(1f);
						pendingScrollTarget = null;
					}
				}
				else if (target > Camera.CameraState.int_32)
				{
					// A distance of 1000 gives 0.8 + 0.5 = 1.3.
					Camera.CameraState.smethod_57(Math.Min(10f, 0.8f + (float)distance / 2000f));
				}
				else
				{
					// Moving back is slower: a distance of 1000 gives -0.7.
					Camera.CameraState.smethod_57(Math.Max(-10f, -0.2f - (float)distance / 2000f));
				}
			}
			else
			{
				displayGauge.SetValue(progressGauge.double_1, true);
			}
		}
	}
}
