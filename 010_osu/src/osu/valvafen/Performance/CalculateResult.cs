using System.Runtime.InteropServices;

namespace osu.valvafen.Performance
{
    /// <summary>
    /// What the native pp library answers for a play.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CalculateResult
    {
        public double pp;
    }
}
