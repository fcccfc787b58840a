namespace GeckoNet.Common.Packets.Transfer;

// this type is "inverted"/flipped and is from the perspective of the host
// ie this server is about to do a transfer involving another client to here, where pushing (to) downloads (here)
public enum TransferDirection : byte
{
    Pull, // user is pulling file from host (i.e. user is downloading)
    Push, // user is pushing file to host (i.e. user is uploading)

    Download = Push, // host downloads
    Upload = Push, // user uploads
}
