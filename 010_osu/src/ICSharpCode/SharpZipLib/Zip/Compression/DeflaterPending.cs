/*
 * A sealed pending buffer for the deflater, sized through the base constructor by
 * DeflaterConstants.PENDING_BUF_SIZE.
 */
#region Using Directives

using System.Runtime.InteropServices;

#endregion

namespace ICSharpCode.SharpZipLib.Zip.Compression
{
    [ComVisible(false)]
    public sealed class DeflaterPending : PendingBuffer
    {

        public DeflaterPending()
            : base(DeflaterConstants.PENDING_BUF_SIZE)
        {
        }
    }
}
