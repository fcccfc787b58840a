/*
 * Frames go to ffmpeg, an outside program, which encodes them; where it is not installed the raw
 * frames stay on disk at the video path (width x height pixels of 4 bytes each, one frame after
 * another) together with the audio, and no finished video is made.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace osu.ReplayRendering
{
    internal static class ReplayRenderFfmpeg
    {
        /// <summary>
        /// ffmpeg beside the game or on the PATH, or null.
        /// </summary>
        internal static string FfmpegPath
        {
            get
            {
                foreach (string dir in (Constants.General.exeDirectory + Path.PathSeparator + Environment.GetEnvironmentVariable(@"PATH")).Split(Path.PathSeparator))
                    foreach (string name in new[] { @"ffmpeg.exe", @"ffmpeg" })
                        if (dir.Length > 0 && File.Exists(Path.Combine(dir, name)))
                            return Path.Combine(dir, name);
                return null;
            }
        }

        internal static void StartRawVideoWriter(string baseDir, string videoPath, int width, int height, int framerate, string pixelFormat, string filter,
            out Process ffmpeg, out Stream video)
        {
            string path = FfmpegPath;
            if (path == null)
            {
                ffmpeg = null;
                video = new FileStream(videoPath, FileMode.Create, FileAccess.Write, FileShare.Read, 1 << 20);
                return;
            }

            ffmpeg = Process.Start(new ProcessStartInfo(path, string.Format(CultureInfo.InvariantCulture,
                @"-y -f rawvideo -pix_fmt {0} -s {1}x{2} -r {3} -i - -vf {4} -c:v libx264 -pix_fmt yuv420p -f mp4 ""{5}""", pixelFormat, width, height, framerate, filter, videoPath))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                CreateNoWindow = true,
                WorkingDirectory = baseDir
            });
            video = ffmpeg.StandardInput.BaseStream;
        }

        /// <summary>
        /// Puts the encoded video and the audio together into the output, then removes the temporary files. Without ffmpeg they stay.
        /// </summary>
        internal static void FinishOutput(ScreenRecordController.EditorRecorderFormat format, string baseDir, string videoPath, string audioPath, string outputPath)
        {
            string path = FfmpegPath;
            if (path == null || !File.Exists(videoPath))
                return;

            bool audio = File.Exists(audioPath);
            string codec = format == ScreenRecordController.EditorRecorderFormat.Avif ? @"-c:v libaom-av1" : @"-c:v copy";
            using (Process mux = Process.Start(new ProcessStartInfo(path, string.Format(@"-y -i ""{0}"" {1} {2} {3} ""{4}""",
                       videoPath, audio ? @"-i """ + audioPath + @"""" : string.Empty, codec, audio ? @"-c:a aac" : string.Empty, outputPath))
                   { UseShellExecute = false, CreateNoWindow = true, WorkingDirectory = baseDir }))
                mux.WaitForExit();

            File.Delete(videoPath);
            if (audio)
                File.Delete(audioPath);
        }
    }
}
