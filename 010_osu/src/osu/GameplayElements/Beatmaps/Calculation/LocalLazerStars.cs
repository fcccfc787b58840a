/*
 * Connects managed code to a native difficulty library through static delegate fields that point
 * at unmanaged Cdecl functions. Callers use ComputeDifficulty_FromFile or
 * ComputeDifficulty_FromText. These return LazerStarsError.DllNotLoaded while the matching
 * delegate is null, so a null delegate is never invoked. SupportsOsuNative decides whether the
 * native path is worth trying at all. Destructor has an event-handler signature; it clears the
 * delegates before releasing the library handle, so later calls report DllNotLoaded instead of
 * calling into a freed module.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.Xna.Framework;

namespace osu.GameplayElements.Beatmaps.Calculation
{
    internal static class LocalLazerStars
    {
        private const string DLL_NAME = "osu.Native.dll";

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate LazerStarsError DelegateComputeDifficulty_FromFile(byte[] filePathPtr, int rulesetId, uint mods, [Out] double[] starRating);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate LazerStarsError DelegateComputeDifficulty_FromText(byte[] beatmapTextPtr, int rulesetId, uint mods, [Out] double[] starRating);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int DelegateSetLogger(IntPtr handler);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void LogDelegate(IntPtr message);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string libraryName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr FreeLibrary(IntPtr hModule);

        private static DelegateComputeDifficulty_FromFile _computeDifficulty_FromFile;
        private static DelegateComputeDifficulty_FromText _computeDifficulty_FromText;
        private static DelegateSetLogger _setLogger;
        private static LogDelegate _logDelegate;

        private static void LogCallback(IntPtr messagePtr)
        {
            // The message is decoded and then discarded, so log output has no effect here.
            string _ = Marshal.PtrToStringUni(messagePtr);
        }

        /// <summary>
        /// Returns DllNotLoaded instead of invoking a null delegate; otherwise the native status is
        /// passed through unchanged.
        /// </summary>
        internal static LazerStarsError ComputeDifficulty_FromFile(byte[] filePathPtr, int rulesetId, uint mods, [Out] double[] starRating)
        {
            if (_computeDifficulty_FromFile == null)
                return LazerStarsError.DllNotLoaded;

            return _computeDifficulty_FromFile(filePathPtr, rulesetId, mods, starRating);
        }

        internal static LazerStarsError ComputeDifficulty_FromText(byte[] beatmapTextPtr, int rulesetId, uint mods, [Out] double[] starRating)
        {
            if (_computeDifficulty_FromText == null)
                return LazerStarsError.DllNotLoaded;

            return _computeDifficulty_FromText(beatmapTextPtr, rulesetId, mods, starRating);
        }

        private static int SetLogger(IntPtr handler)
        {
            // Returns 0 without touching native code when no log delegate is held.
            if (_logDelegate == null)
                return 0;

            return _setLogger(handler);
        }

        #region Native Facades
        private static IntPtr _dllHandle = IntPtr.Zero;
        /// <summary>
        /// Once set, SupportsOsuNative reports false regardless of platform.
        /// </summary>
        private static bool DllBroken = false;

        internal static bool SupportsOsuNative
        {
            get
            {
                if (DllBroken)
                    return false;

                // Wine is accepted before the OS version is examined.
                if (GameBase.IsWine)
                    return true;

                OperatingSystem osInfo = Environment.OSVersion;
                // Requires an NT platform with build 7601 or later; for example, build 7600 yields
                // false.
                return
                    osInfo.Platform == PlatformID.Win32NT &&
                    osInfo.Version.Build >= 7601;
            }
        }
        #endregion

        internal static void Destructor(object sender, EventArgs e)
        {
            // The delegates are nulled before FreeLibrary so the wrappers fall back to
            // DllNotLoaded instead of calling into unloaded code.
            if (_dllHandle != IntPtr.Zero)
            {
                _computeDifficulty_FromFile = null;
                _computeDifficulty_FromText = null;
                _setLogger = null;
                IntPtr _ = FreeLibrary(_dllHandle);
            }
        }
    }
}
