/*
 * Works out once per process whether TLS 1.2 can be used, from the Windows build number and, for
 * one build, a WMI query for an installed update.
 */
using System;
using System.Management;
using static osu.GameBase;

namespace osu_common.Helpers
{
    public class PlatformDetection
    {
        private static bool? _supportsTls12;

        /// <summary>
        ///     Checks whether the platform supports TLS1.2
        /// </summary>
        public static bool SupportsTLS12
        {
            get
            {
                // After the first computation the answer is cached, but the IsWine check returns
                // before caching, so under Wine that check runs on every call.
                if (_supportsTls12.HasValue)
                    return _supportsTls12.Value;

                if (IsWine)
                    return true;

                int build = Environment.OSVersion.Version.Build;
                // For example, build 7600 gives false, build 7601 depends on update KB3140245
                // being present, and build 9200 gives true.
                if (build < 7601)
                    _supportsTls12 = false;
                else if (build == 7601)
                    _supportsTls12 = IsWinUpdateInstalled("KB3140245");
                else
                    _supportsTls12 = true;

                return _supportsTls12.Value;
            }
        }

        /// <summary>
        ///     Checks whether the given Windows update is installed
        /// </summary>
        private static bool IsWinUpdateInstalled(string updateId)
        {
            // Backslashes and single quotes are escaped so the id stays inside the quoted WQL
            // string literal.
            string escapedId = updateId?.Replace("\\", "\\\\").Replace("'", "\\'");
            ManagementObjectSearcher mos = new ManagementObjectSearcher(
                "SELECT * FROM Win32_QuickFixEngineering WHERE HotFixID = '" + escapedId + "'");

            // Any returned row counts as the hotfix being installed.
            foreach (ManagementObject mo in mos.Get())
                if (mo != null)
                    return true;

            return false;
        }
    }
}
