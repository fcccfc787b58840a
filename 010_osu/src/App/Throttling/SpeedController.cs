/*
 * Mirrors playback position onto a progress slider on each speed update and, while a seek target
 * is set, steers the playback rate toward it until within 100 units of it, then restores rate 1.
 * Sprites draw only when the interface is visible, no overlay is active and the interface isn't
 * hidden.
 */
using System;
using App.Configuration;
using App.Controllers;
using App.Interface;
using App.Motion;
using App.Overlays;

namespace App.Throttling
{
	internal sealed partial class SpeedController : ControllerBase
	{
		protected override void Dispose(bool disposing)
		{
			this.spriteManager.Dispose();
			this.progressSlider.Dispose();
			base.Dispose(disposing);
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		internal void Draw()
		{
			if (InterfaceState.IsVisible() && OverlayManager.ActiveOverlay == null && !GameSettings.HideInterface)
			{
				this.spriteManager.Draw();
			}
		}

		public override void UpdateSpeed()
		{
			base.UpdateSpeed();
			this.progressSlider.SetValue((float)MotionState.CurrentTime / (float)MotionState.TotalLength, true);
			if (this.seekTarget != null)
			{
				int target = this.seekTarget.Value;
				int distance = Math.Abs(target - MotionState.CurrentTime);
				if (distance < 100)
				{
					// Returning here leaves seekTarget set, so the rate stays unchanged while
					// paused.
					if (MotionState.IsPaused() && GameSettings.PauseOnSeek)
					{
						return;
					}
					MotionState.SetRate(1f);
					this.seekTarget = null;
				}
				else if (target > MotionState.CurrentTime)
				{
					// The rate grows with distance: 2000 ahead gives 0.8 + 1 = 1.8, capped at 10.
					MotionState.SetRate(Math.Min(10f, 0.8f + (float)distance / 2000f));
				}
				else
				{
					// Backward mirror: 2000 behind gives -0.2 - 1 = -1.2, floored at -10.
					MotionState.SetRate(Math.Max(-10f, -0.2f - (float)distance / 2000f));
				}
			}
			else
			{
				// With no seek pending, the target slider tracks actual progress.
				this.targetSlider.SetValue(this.progressSlider.CurrentValue, true);
			}
		}
	}
}
