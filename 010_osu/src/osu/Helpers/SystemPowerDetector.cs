/*
 * Start hands run to a background thread that polls kernel32's power status in a loop. Handlers
 * added or removed from other threads reach that loop through the shared OnACOffline field, and
 * lastStatus carries the previous reading between passes so that only a change raises the
 * callback.
 */
namespace osu.Helpers
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;

    internal sealed partial class SystemPowerDetector
    {
        private Action OnACOffline;
        /// <summary>
        /// Null until the first poll finishes, so the first reading counts as a change.
        /// </summary>
        private ACLineStatus? lastStatus;

        [DllImport("kernel32", EntryPoint = "GetSystemPowerStatus")]
        private static extern bool GetSystemPowerStatus(SystemPowerStatus status);

        internal void add_OnACOffline(Action value)
        {
            Action expected;
            Action current = OnACOffline;
            do
            {
                expected = current;
                Action updated = (Action) Delegate.Combine(expected, value);
                // If another thread replaced the handler list after it was read, the exchange
                // fails and the loop retries with the newer list, so no registration is lost.
                current = Interlocked.CompareExchange<Action>(ref OnACOffline, updated, expected);
            }
            while (current != expected);
        }

        internal void remove_OnACOffline(Action value)
        {
            Action expected;
            Action current = OnACOffline;
            do
            {
                expected = current;
                Action updated = (Action) Delegate.Remove(expected, value);
                current = Interlocked.CompareExchange<Action>(ref OnACOffline, updated, expected);
            }
            while (current != expected);
        }

        public void Start()
        {
            GameBase.RunBackgroundThread(this.run);
        }

        private void run()
        {
            while (true)
            {
                try
                {
                    SystemPowerStatus status = new SystemPowerStatus();
                    GetSystemPowerStatus(status);
                    // Machines that report no battery never raise the callback.
                    if ((status.BatteryFlag & BatteryFlag.NoBattery) == 0 && status.ACLineStatus == ACLineStatus.Offline)
                    {
                        ACLineStatus? nullable = this.lastStatus;
                        ACLineStatus aCLineStatus = status.ACLineStatus;
                        // True when there was no previous reading or it differed. For example,
                        // Online then Offline fires once, and a second Offline poll does not.
                        if (!((nullable.GetValueOrDefault() == aCLineStatus) & nullable.HasValue))
                        {
                            this.OnACOffline?.Invoke();
                        }
                    }
                    // Stored on every pass, so returning to Online re-arms the next Offline.
                    this.lastStatus = new ACLineStatus?(status.ACLineStatus);
                    Thread.Sleep(0x2710);
                }
                catch
                {
                    // Any exception ends polling for good.
                    break;
                }
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public sealed class SystemPowerStatus
        {
            public ACLineStatus ACLineStatus;
            public BatteryFlag BatteryFlag;
            public byte BatteryLifePercent;
            public byte SystemStatusFlag;
            public int BatteryLifeTime;
            public int BatteryFullLifeTime;
        }

        // kernel32's values of the two status bytes.
        public enum ACLineStatus : byte { Offline = 0, Online = 1, Unknown = 255 }

        [Flags]
        public enum BatteryFlag : byte { High = 1, Low = 2, Critical = 4, Charging = 8, NoBattery = 128, Unknown = 255 }
    }
}
