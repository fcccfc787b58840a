// Stand-in for the Hexa.NET.ImPlot binding: like the ImGui stand-in it draws nothing, so no plot is
// ever open or hovered and the mouse is at the plot's origin.
using System.Numerics;

namespace Hexa.NET.ImPlot
{
    public enum ImPlotFlags { None = 0, NoTitle = 1 }

    public enum ImPlotLocation { Center = 0, North = 1, South = 2, West = 4, East = 8, NorthWest = North | West }

    public enum ImPlotLegendFlags { None = 0, Horizontal = 1 << 5 }

    public enum ImPlotAxisFlags { None = 0, AutoFit = 1 << 11 }

    public struct ImPlotPoint
    {
        public double X;
        public double Y;
    }

    public static class ImPlot
    {
        public static bool BeginPlot(string titleId, Vector2 size, ImPlotFlags flags) => false;

        public static void EndPlot()
        {
        }

        public static bool IsPlotHovered() => false;

        public static void SetupLegend(ImPlotLocation location, ImPlotLegendFlags flags)
        {
        }

        public static void SetupAxes(string xLabel, string yLabel, ImPlotAxisFlags xFlags, ImPlotAxisFlags yFlags)
        {
        }

        public static void PlotLine(string labelId, ref float values, int count)
        {
        }

        public static ImPlotPoint GetPlotMousePos() => default;
    }
}
