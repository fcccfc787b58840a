/*
 * Wraps a file path as a zip data source that opens the file read-only on demand. The constructor
 * only stores the path, so a missing or locked file is reported by GetSource, not at construction.
 */
using ICSharpCode.SharpZipLib.Core;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace ICSharpCode.SharpZipLib.Zip
{
    /// <summary>
    /// Provides a static <see cref="IStaticDataSource"/> based on a file name.
    /// </summary>
    [ComVisible(false)]
    public sealed class StaticDiskDataSource : IStaticDataSource
    {
        #region Instance Fields
        private string fileName_;
        #endregion

        #region Constructors
        /// <summary>
        /// Initialise a new instance of the <see cref="StaticDiskDataSource"></see> class.
        /// </summary>
        /// <param name="fileName">The name of the file to obtain data from.</param>
        public StaticDiskDataSource(string fileName)
        {
            fileName_ = fileName;
        }
        #endregion

        #region IStaticDataSource Members
        /// <summary>
        /// Get a stream providing data
        /// </summary>
        /// <returns>Returns a new read-only <see cref="Stream"/> on the file.</returns>
        public Stream GetSource()
        {
            // Each call opens a new stream, which the caller must dispose. FileMode.Open throws if
            // the file is absent, and FileShare.Read lets other readers open the file while
            // blocking writers.
            return File.Open(fileName_, FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        #endregion
    }
}
