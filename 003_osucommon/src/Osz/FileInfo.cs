/*
 * Records where one entry sits in a container file. offset points at the entry's own header and
 * headersize is that header's length, so dataoffset is where the payload bytes begin; audio marks
 * the entry tagged OSM.
 */
namespace osu_common.Osz
{
    public class FileInfo
    {
        public string filename;
        public int offset;
        public int headersize;
        public int datasize;
        public byte general;
        public bool audio;

        public FileInfo(int offset, byte general, int headersize, int datasize, string filename, bool audio)
        {
            this.filename = filename;
            this.offset = offset;
            this.headersize = headersize;
            this.datasize = datasize;
            this.general = general;
            this.audio = audio;
        }

        /// <summary>
        /// Example: offset 100 with headersize 20 puts the data at byte 120.
        /// </summary>
        public int dataoffset
        {
            get
            {
                return offset + headersize;
            }
        }
    }
}
