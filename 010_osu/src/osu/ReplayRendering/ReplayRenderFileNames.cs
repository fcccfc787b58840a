/*
 * Where replay rendering writes: the renderer folder beside the game holds the finished videos, and its
 * Temp folder the raw frames and audio of a render in progress, named after the render.
 */
using System.IO;
using osu.GameplayElements.Scoring;

namespace osu.ReplayRendering
{
    internal static class ReplayRenderFileNames
    {
        internal static string RendererDirectory => Directory.CreateDirectory(Constants.General.rendererDirectory).FullName;

        private static string tempDirectory => Directory.CreateDirectory(Path.Combine(RendererDirectory, @"Temp")).FullName;

        internal static string CreateTempVideoPath(string renderId) => Path.Combine(tempDirectory, renderId + @".video");

        internal static string CreateTempAudioPath(string renderId) => Path.Combine(tempDirectory, renderId + @".wav");

        /// <summary>
        /// The finished video: the name the render was given, else the player and beatmap of the score, else the beatmap.
        /// </summary>
        internal static string CreateOutputPath(Score score, string rendererName, ScreenRecordController.EditorRecorderFormat format)
        {
            string name = ReplayRenderController.OutputNameOverride;
            if (string.IsNullOrEmpty(name))
                name = (score != null ? score.playerName + @" - " : string.Empty) + (GameplayElements.Beatmaps.BeatmapManager.Current?.DisplayTitle ?? rendererName);
            return Path.Combine(RendererDirectory, GameBase.WindowsFilenameStrip(name) + (format == ScreenRecordController.EditorRecorderFormat.Avif ? @".avif" : @".mp4"));
        }
    }
}
