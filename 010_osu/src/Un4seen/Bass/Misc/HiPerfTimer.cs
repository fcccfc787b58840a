/*
 * Measures elapsed time with the Windows performance counter. The constructor reads the counter
 * frequency, Start and Stop record raw counter readings, and Duration divides their difference by
 * the frequency to give seconds.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Security;
using System.ComponentModel;

namespace Un4seen.Bass.Misc
{
	/// <summary>
	/// Class HiPerfTimer... this class is part of the samples and not specific to the BASS_NET-API.
	/// It can be used for timing purpose (more accurate that DateTime.Now)
	/// </summary>
	[ComVisible(false),SuppressUnmanagedCodeSecurity]
	public sealed class HiPerfTimer
	{
		private long freq;
		private long startTime;
		private long stopTime;

		// constructor
		public HiPerfTimer()
		{
			// A false return means the frequency is unavailable, so construction fails rather than
			// leaving freq at zero.
			if (!QueryPerformanceFrequency(out this.freq))
				throw new Win32Exception();
		}

		// start the timer
		public void Start()
		{
			// let waiting threads do their work
			Thread.Sleep(0);
            QueryPerformanceCounter(out this.startTime);
		}

		// stop the timer
		public void Stop()
		{
			QueryPerformanceCounter(out this.stopTime);
		}

		// returns the duration of the timer (in seconds)
		public double Duration
		{
			get
			{
				// With a frequency of 10,000,000 and a gap of 2,500,000 ticks this gives 0.25
				// seconds. Calling Duration before Start and Stop returns 0, and calling it
				// without Stop after Start gives a negative value.
				return (double)(this.stopTime - this.startTime) / this.freq;
			}
		}

		#region DLLImports
		[DllImport("kernel32.dll")]
		private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

		[DllImport("kernel32.dll")]
		private static extern bool QueryPerformanceFrequency(out long lpFrequency);
		#endregion
	}
}
