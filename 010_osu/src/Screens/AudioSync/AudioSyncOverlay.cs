/*
 * Shows a progress bar for the audio clock's position. When a seek target is set, it moves
 * playback toward it by changing the playback rate on each update instead of jumping. Draw renders
 * only when the environment is active, no session is current and overlays are not hidden.
 */
using System;
using ns17;
using ns25;
using ns5;
using ns80;
using ns9;
namespace Screens.AudioSync
{
	internal sealed partial class AudioSyncOverlay : OverlayBase
	{
		protected override void Dispose(bool disposing)
		{
			this.spriteManager.Dispose();
			this.progressBar.Dispose();
			base.Dispose(disposing);
		}
		public override void Initialize()
		{
			base.Initialize();
		}
		internal void Draw()
		{
			if (!EnvironmentState.IsActive())
			{
				return;
			}
			if (SessionState.Current != null || ConfigFlags.HideOverlays)
			{
				return;
			}
			this.spriteManager.Draw();
		}
		public override void Update()
		{
			base.Update();
			this.progressBar.SetValue((float)AudioClock.CurrentTime / (float)AudioClock.GetLength(), true);
			if (this.seekTarget.HasValue)
			{
				int target = this.seekTarget.Value;
				int distance = Math.Abs(target - AudioClock.CurrentTime);
				if (distance < 100)
				{
					// Within 100 time units the seek ends, except while playing with
					// KeepPlaybackRate set, when the target and rate are kept.
					if (!AudioClock.IsPlaying() || !ConfigFlags.KeepPlaybackRate)
					{
						AudioClock.SetPlaybackRate(1f);
						this.seekTarget = null;
					}
					return;
				}
				if (target > AudioClock.CurrentTime)
				{
					// Forward speed grows with distance, e.g. 1000 away gives 0.8 + 0.5 = 1.3,
					// reaching the cap of 10 at 18400.
					AudioClock.SetPlaybackRate(Math.Min(10f, 0.8f + (float)distance / 2000f));
					return;
				}
				AudioClock.SetPlaybackRate(Math.Max(-10f, -0.2f - (float)distance / 2000f));
				return;
			}
			else
			{
				// With no seek pending, the target bar tracks the current position.
				this.targetBar.SetValue(this.progressBar.Value, true);
			}
		}
	}
}
