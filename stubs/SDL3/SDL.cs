// Stand-in for the SDL3 C# binding: plain, as no native SDL is present. Hints and properties are
// kept, the log callback is held, windows report no flags and minimizing does nothing.
using System;
using System.Collections.Generic;

namespace SDL3
{
    public static unsafe partial class SDL
    {
        public enum SDL_LogPriority
        {
            SDL_LOG_PRIORITY_INVALID,
            SDL_LOG_PRIORITY_TRACE,
            SDL_LOG_PRIORITY_VERBOSE,
            SDL_LOG_PRIORITY_DEBUG,
            SDL_LOG_PRIORITY_INFO,
            SDL_LOG_PRIORITY_WARN,
            SDL_LOG_PRIORITY_ERROR,
            SDL_LOG_PRIORITY_CRITICAL,
        }

        [Flags]
        public enum SDL_WindowFlags : ulong
        {
            Fullscreen = 0x1,
            Occluded = 0x4,
            Hidden = 0x8,
            Minimized = 0x40,
        }

        public struct SDLBool
        {
            private readonly byte _value;

            public SDLBool(bool value) => _value = value ? (byte)1 : (byte)0;

            public static implicit operator bool(SDLBool b) => b._value != 0;
            public static implicit operator SDLBool(bool b) => new SDLBool(b);
        }

        public delegate void SDL_LogOutputFunction(nint userdata, int category, SDL_LogPriority priority, byte* message);

        private static readonly Dictionary<string, string> _hints = new Dictionary<string, string>();
        private static readonly Dictionary<string, object> _globalProperties = new Dictionary<string, object>();
        private static SDL_LogOutputFunction _logOutput;

        public static SDLBool SDL_SetHint(string name, string value)
        {
            _hints[name] = value;
            return true;
        }

        public static void SDL_SetLogOutputFunction(SDL_LogOutputFunction callback, nint userdata) => _logOutput = callback;

        public static SDL_WindowFlags SDL_GetWindowFlags(nint window) => 0;

        public static SDLBool SDL_MinimizeWindow(nint window) => true;

        public static string SDL_GetError() => "";

        public static uint SDL_GetGlobalProperties() => 1;

        public static SDLBool SDL_SetBooleanProperty(uint props, string name, bool value) => SetProperty(name, value);
        public static SDLBool SDL_SetPointerProperty(uint props, string name, nint value) => SetProperty(name, value);
        public static SDLBool SDL_SetStringProperty(uint props, string name, string value) => SetProperty(name, value);
        public static SDLBool SDL_SetNumberProperty(uint props, string name, long value) => SetProperty(name, value);

        private static SDLBool SetProperty(string name, object value)
        {
            _globalProperties[name] = value;
            return true;
        }
    }
}
