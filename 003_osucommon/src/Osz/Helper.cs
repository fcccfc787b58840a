using System.Collections.Generic;
using System.IO;
using System.Text;

namespace osu_common.Osz
{
    internal static class Helper
    {
        /// <summary>
        /// reads a string written by WriteVarString (7-bit encoded length, then UTF-8)
        /// </summary>
        public static string ReadVarString(BinaryReader br)
        {
            return br.ReadString();
        }

        public static void WriteVarString(BinaryWriter bw, string value)
        {
            bw.Write(value);
        }

        /// <summary>
        /// number of bytes WriteVarString emits for this string
        /// </summary>
        public static int GetVarStringLength(string value)
        {
            int length = Encoding.UTF8.GetByteCount(value);
            int prefix = 1;

            for (int rest = length >> 7; rest != 0; rest >>= 7)
                prefix++;

            return prefix + length;
        }

        /// <summary>
        /// returns the paths of all files in a directory, relative to it
        /// </summary>
        public static List<string> GetFilesInDir(string dir, bool recursive)
        {
            List<string> files = new List<string>();

            foreach (string file in Directory.GetFiles(dir, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                files.Add(file.Substring(dir.Length));

            return files;
        }
    }
}
