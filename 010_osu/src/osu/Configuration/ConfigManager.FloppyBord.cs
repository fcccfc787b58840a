/*
 * The FloppyBord minigame's settings; its modes are enums of its FloppyBord class.
 */
using FloppyBordGame = global::FloppyBord.FloppyBord;

namespace osu.Configuration
{
    internal static partial class ConfigManager
    {
        internal static FloppyBordGame.BackgroundMode sCurrentFloppyBordBackgroundMode = FloppyBordGame.BackgroundMode.Parallax;
        internal static FloppyBordGame.BirdColourMode sCurrentFloppyBordColourMode = FloppyBordGame.BirdColourMode.Classic;
        internal static int sCurrentFloppyBordHat;
        internal static FloppyBordGame.PipeMode sCurrentFloppyBordPipeMode = FloppyBordGame.PipeMode.Auto;
        internal static FloppyBordGame.TimeOfDayMode sCurrentFloppyBordTimeOfDayMode = FloppyBordGame.TimeOfDayMode.Random;
        internal static double sFloppyBordBeakHue;
        internal static double sFloppyBordBodyHue = 0.5;
        internal static bool sFloppyBordDisableFlash;
    }
}
