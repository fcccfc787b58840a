using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Un4seen.Bass.AddOn.Tags
{
    /// <summary>
    /// Implements a IWMMetadataEditor interface.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("96406BD9-2B2B-11d3-B36B-00C04F6108FF")]
    internal interface IWMMetadataEditor
    {
        /// <summary>
        /// Opens a new file.
        /// </summary>
        /// <param name="pwszFilename">Pointer to a NULL-terminated wide-character string that specifies the file name.</param>
        uint Open([In, MarshalAs(UnmanagedType.LPWStr)] string pwszFilename);

        /// <summary>
        /// Closes the open file.
        /// </summary>
        uint Close();

        /// <summary>
        /// Writes any unsaved changes to the header objects in an ASF file.
        /// </summary>
        uint Flush();
    }
}
