/*
 * What a file of a beatmap's folder is by its extension, as AiMod's mapset checks count them: a song
 * (mp3, ogg), a video, or any other file.
 */
using System.IO;

namespace osu.Helpers
{
    internal enum FileType
    {
        Other,
        AudioTrack,
        Video
    }

    internal static partial class GeneralHelper
    {
        /// <summary>
        /// The extension of a file name in lower case, without its dot.
        /// </summary>
        internal static string GetExtension(string filename)
        {
            return Path.GetExtension(filename).TrimStart('.').ToLowerInvariant();
        }

        internal static FileType GetFileType(string filename)
        {
            switch (GetExtension(filename))
            {
                case "mp3":
                case "ogg":
                    return FileType.AudioTrack;
                case "avi":
                case "flv":
                case "m4v":
                case "mkv":
                case "mp4":
                case "mpg":
                case "mpeg":
                case "wmv":
                    return FileType.Video;
                default:
                    return FileType.Other;
            }
        }
    }
}
