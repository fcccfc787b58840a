// Stand-in for the SDL3 C# binding, displays: without native SDL the displays are the screens the
// window system reports, each with its current size as its one mode. Lists are unmanaged memory, freed by SDL_free.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SDL3
{
    public static unsafe partial class SDL
    {
        public struct SDL_DisplayMode
        {
            public uint displayID;
            public int w;
            public int h;
        }

        public static uint* SDL_GetDisplays(out int count)
        {
            Screen[] screens = Screen.AllScreens;
            count = screens.Length;
            uint* displays = (uint*)Marshal.AllocHGlobal(sizeof(uint) * (count + 1));
            for (int i = 0; i < count; i++)
                displays[i] = (uint)i + 1;
            displays[count] = 0;
            return displays;
        }

        public static SDL_DisplayMode** SDL_GetFullscreenDisplayModes(uint displayID, out int count)
        {
            Screen[] screens = Screen.AllScreens;
            if (displayID == 0 || displayID > screens.Length)
            {
                count = 0;
                return null;
            }

            // One block: the null-ended pointer list, then the mode it points at.
            count = 1;
            byte* block = (byte*)Marshal.AllocHGlobal(sizeof(SDL_DisplayMode*) * 2 + sizeof(SDL_DisplayMode));
            SDL_DisplayMode** modes = (SDL_DisplayMode**)block;
            SDL_DisplayMode* mode = (SDL_DisplayMode*)(block + sizeof(SDL_DisplayMode*) * 2);
            mode->displayID = displayID;
            mode->w = screens[displayID - 1].Bounds.Width;
            mode->h = screens[displayID - 1].Bounds.Height;
            modes[0] = mode;
            modes[1] = null;
            return modes;
        }

        public static void SDL_free(void* mem)
        {
            if (mem != null)
                Marshal.FreeHGlobal((IntPtr)mem);
        }
    }
}
