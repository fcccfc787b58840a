/*
 * Small binary database files in the game's folder: Write hands a writer of the file to the caller,
 * Read a reader; each answers false when the file could not be written or read.
 */
using System;
using System.IO;
using osu_common.Helpers;

namespace osu.Helpers
{
    internal static class DatabaseHelper
    {
        internal static bool Write(string filename, Action<SerializationWriter> write)
        {
            try
            {
                using (SerializationWriter sw = new SerializationWriter(File.Create(filename)))
                    write(sw);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        internal static bool Read(string filename, Action<SerializationReader> read)
        {
            try
            {
                using (SerializationReader sr = new SerializationReader(File.OpenRead(filename)))
                    read(sr);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
