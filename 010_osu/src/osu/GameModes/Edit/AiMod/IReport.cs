/*
 * Report severity levels, and the callback that asks whether a reported problem has been fixed.
 */
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Edit.AiMod
{
    internal enum Severity {
        Info,
        Warning,
        Error
    }
}

namespace osu.GameModes.Edit.AIMod.Reports
{
    internal delegate bool BeenCorrectedDelegate();
}
