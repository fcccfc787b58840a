/*
 * Wraps either a packed container file or a plain directory of beatmap files behind one set of
 * filename-based calls. For a container, the constructor parses the header and each entry header
 * into FileInfo records; for a directory it only lists names. Files added at runtime live in an
 * in-memory dictionary that GetStream checks first, ahead of container entries and then disk
 * files, and decrypted .osu entries are cached there too. Export writes a fresh container from
 * whatever GetStream can supply, encrypting .osu files with the DES key, while SaveMetadata
 * rewrites only the header of an existing container and shifts entry offsets to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace osu_common.Osz
{
    public class OszContainer
    {
        /// <summary>
        /// 8-byte DES key for .osu entries; required at construction for container files, optional
        /// for directories, where Export generates one if it is still null.
        /// </summary>
        private byte[] _key;
        private const byte VERSION = 0;
        private List<string> _filenames;
        private bool _isosz;
        private string _path;
        /// <summary>
        /// Byte count of the container header as stored in the file; entry data begins after it.
        /// Only set for container files.
        /// </summary>
        private int _headerlength;
        /// <summary>
        /// Files added through Add plus decrypted .osu entries cached by GetStream; checked first
        /// on every lookup.
        /// </summary>
        private Dictionary<string, byte[]> _virtualfiles;
        /// <summary>
        /// Entry records keyed by filename for container files; null in directory mode.
        /// </summary>
        private Dictionary<string, FileInfo> _oszfiles;
        /// <summary>
        /// Count of .osu files, written into the header by SaveMetadata and Export and kept in step
        /// by Add and Remove.
        /// </summary>
        private short _numberosufiles;
        /// <summary>
        /// Fixed initialization vector shared by EncodeOsu and DecodeOsu, so data encrypted on
        /// Export decrypts in GetStream with the same key.
        /// </summary>
        private static readonly byte[]
           DES_IV = new byte[]
            {
                0x1d,0x5b,0x86,0x72,0x3a,0x68,0xb0,0xdc
            };

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        public string Artist
        {
            get { return _artist; }
            set { _artist = value; }
        }
        public string Creator
        {
            get { return _creator; }
            set { _creator = value; }
        }
        public string Source
        {
            get { return _source; }
            set { _source = value; }
        }
        public string Tags
        {
            get { return _tags; }
            set { _tags = value; }
        }

        /// <summary>
        /// Save all changes to disk without modifying osu-files.
        /// For safety reasons: Does not work with non-osz containers.
        /// </summary>
        public void SaveMetadata()
        {
            // Writes the new header into a sibling file named with a leading underscore, copies
            // the entry bytes after it unchanged, then replaces the original; directory mode has
            // no header to rewrite.
            if (!_isosz)
                throw new Exception("cannot save metadata for non-osz files");

            string tempPath = Path.Combine(Path.GetDirectoryName(_path), "_" + Path.GetFileName(_path));

            using (FileStream dest = new FileStream(tempPath, FileMode.Create))
            using (FileStream src = new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // 12 fixed bytes (3 for the tag, 1 version, 4 header length, 2 .osu count, 2 file
                // count), then 4 per entry offset and the five metadata strings. With 3 entries
                // the part before the strings is 24 bytes.
                int headerlength = 12 + 4 * _filenames.Count
                                  + Helper.GetVarStringLength(_title)
                                  + Helper.GetVarStringLength(_artist)
                                  + Helper.GetVarStringLength(_creator)
                                  + Helper.GetVarStringLength(_source)
                                  + Helper.GetVarStringLength(_tags);

                BinaryWriter bw = new BinaryWriter(dest);

                bw.Write(Encoding.ASCII.GetBytes("OSZ"));
                bw.Write(VERSION);
                bw.Write(headerlength);
                bw.Write(_numberosufiles);
                bw.Write((short)_filenames.Count);

                foreach (FileInfo fi in _oszfiles.Values)
                {
                    // Entry data keeps its relative position but moves by the change in header
                    // size: if the header grows from 60 to 72 bytes, each offset rises by 12. The
                    // in-memory FileInfo is updated too, so later GetStream calls read from the
                    // new file's positions.
                    fi.offset += headerlength - _headerlength;

                    bw.Write(fi.offset);
                }

                Helper.WriteVarString(bw, _title);
                Helper.WriteVarString(bw, _artist);
                Helper.WriteVarString(bw, _creator);
                Helper.WriteVarString(bw, _source);
                Helper.WriteVarString(bw, _tags);

                // Skip the old header; everything after it is entry data, copied verbatim.
                src.Seek(_headerlength, SeekOrigin.Begin);

                int length = (int)(src.Length - _headerlength);
                {
                    byte[] data = new byte[length];

                    src.Read(data, 0, length);
                    dest.Write(data, 0, length);

                    bw.Close();
                    src.Close();

                    // Record the new header size so a later SaveMetadata computes its shift from
                    // the current layout.
                    _headerlength = headerlength;
                }
            }

            // The original is deleted only after the temporary copy has been fully written and
            // closed.
            File.Delete(_path);
            File.Move(tempPath, _path);
        }

        /// <summary>
        /// Passes a null key, so this only succeeds for directories; a container path fails the key
        /// check.
        /// </summary>
        public OszContainer(string path) :
            this(path, null)
        {
        }

        /// <summary>
        /// Metadata starts empty; Export fills any field still empty from the .osu files it reads.
        /// </summary>
        private string _artist = "";
        private string _audiofilename = "";
        private string _creator = "";
        private string _source = "";
        private string _tags = "";
        private string _title = "";

        public OszContainer(string path, byte[] key)
        {
            // Any path that is not an existing directory is treated as a container file.
            _isosz = Directory.Exists(path) ? false : true;

            // A trailing separator lets GetStream and directory mode build file paths by joining
            // _path and a filename directly.
            if (!_isosz && path[path.Length - 1] != Path.DirectorySeparatorChar)
                path += Path.DirectorySeparatorChar;

            _path = path;
            _key = key;

            if (!_isosz && !Directory.Exists(path))
                throw new Exception("path needs to be a directory if not osz");

            // The key is demanded up front for containers, since their .osu entries can only be
            // read through DES decryption.
            if (_isosz && (key == null || key.Length != 8))
                throw new Exception("key needs to be 8 bytes if not a directory");

            _virtualfiles = new Dictionary<string, byte[]>();

            if (_isosz)
            {
                string firstrow;
                using (FileStream file = new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    BinaryReader strm = new BinaryReader(file);

                    //header
                    firstrow = Encoding.ASCII.GetString(strm.ReadBytes(3));

                    // Only the magic tag is checked; the version byte that follows is read and
                    // ignored.
                    if (firstrow != "OSZ")
                        throw new Exception("invalid file");

                    strm.ReadByte(); ////osz data version
                    _headerlength = strm.ReadInt32(); ////length of the info before the files

                    _numberosufiles = strm.ReadInt16();

                    // The offsets that follow are absolute positions in the file, one per entry,
                    // each pointing at that entry's own header.
                    int fileCount = strm.ReadInt16();
                    int[] positions = new int[fileCount];

                    for (int i = 0; i < fileCount; i++)
                        positions[i] = strm.ReadInt32();

                    //title and stuff
                    _title = Helper.ReadVarString(strm);
                    _artist = Helper.ReadVarString(strm);
                    _creator = Helper.ReadVarString(strm);
                    _source = Helper.ReadVarString(strm);
                    _tags = Helper.ReadVarString(strm);

                    //files header
                    _filenames = new List<string>();
                    _oszfiles = new Dictionary<string, FileInfo>();

                    for (int i = 0; i < fileCount; i++)
                    {
                        // Each entry header holds a 3-byte tag, a flags byte, header size, data
                        // size and filename; the data itself is not read here.
                        file.Seek(positions[i], SeekOrigin.Begin);

                        firstrow = Encoding.ASCII.GetString(strm.ReadBytes(3));

                        byte generalFileFlags = strm.ReadByte(); //general flags

                        int headersize = strm.ReadInt32();

                        int dataSize = strm.ReadInt32();

                        string filename = Helper.ReadVarString(strm);

                        _filenames.Add(filename);

                        // An OSM tag marks the audio entry and becomes AudioFilename; other tags
                        // are stored alike with audio false. If several entries are tagged OSM,
                        // the last one wins.
                        if (firstrow == "OSM")
                        {
                            _oszfiles.Add(filename,
                                    new FileInfo(positions[i], generalFileFlags, headersize, dataSize, filename, true));

                            _audiofilename = filename;
                        }
                        else
                            _oszfiles.Add(filename,
                                    new FileInfo(positions[i], generalFileFlags, headersize, dataSize, filename, false));


                    }

                    strm.Close();
                }
            }
            else // not isosz
            {
                // Names from the helper are later joined onto _path, so they are treated as
                // relative to it.
                _filenames = Helper.GetFilesInDir(_path, true);

                for (int i = 0; i < _filenames.Count; i++)
                {
                    // The extension comparison is exact, so a name ending in .OSU is not counted.
                    if (Path.GetExtension(_filenames[i]) == ".osu")
                        _numberosufiles += 1;
                }
                // No entry table in directory mode; Remove checks for null and GetStream checks
                // _isosz before using it.
                _oszfiles = null;
            }
        }

        /// <summary>
        /// provides a stream of the audio file;
        /// indicates use of AudioFilename property
        /// </summary>
        public Stream AudioStream { get { return GetStream(_audiofilename); } }
       
        /// <summary>
        /// provides filename of audio file in container
        /// </summary>
        public string AudioFilename { get { return _audiofilename; } }

        /// <summary>
        /// returns an array of all the file names in the container
        /// </summary>
        public string[] Files { get { return _filenames.ToArray(); } }

        public short NumberOfOsuFiles { get { return _numberosufiles; } }
        
        /// <summary>
        /// produces an error if setting array that is not exactly 8-bytes
        /// </summary>
        public byte[] OsuKey
        {
            // Write-only: replaces the key used to decrypt .osu entries in GetStream and to
            // encrypt them in Export.
            set
            {
                if (value == null || value.Length != 8)
                    throw new Exception("key length must be 8 bytes");

                _key = value;
            }
        }

        public void Add(string filename, FileType type, Stream stream)
        {
            // Rewinds first, so the stream must support seeking; its whole length is copied into
            // memory.
            stream.Seek(0, SeekOrigin.Begin);

            byte[] buf = new byte[stream.Length];
            stream.Read(buf, 0, (int)stream.Length);

            Add(filename, type, buf);
        }

        public void Add(string filename, FileType type, byte[] data)
        {
            // Re-adding a name replaces the earlier file, including one stored in the container.
            if (_filenames.Contains(filename))
            {
                Remove(filename);
            }

            switch (type)
            {
                case FileType.Osu:
                    _numberosufiles += 1;
                    break;
                case FileType.Audio:
                    // Adding audio drops the previous audio file from the container entirely
                    // before taking its place.
                    Remove(_audiofilename);
                    _audiofilename = filename;
                    break;
            }

            // The data stays in memory only; it reaches disk through Export.
            _virtualfiles.Add(filename, data);

            _filenames.Add(filename);

        }

        public void Remove(string filename)
        {
            // Unknown names are ignored. The .osu count is adjusted by extension, then the name is
            // dropped from every store that holds it.
            if (_filenames.Contains(filename))
            {
                if (Path.GetExtension(filename) == ".osu")
                    _numberosufiles -= 1;

                if (_virtualfiles.ContainsKey(filename))
                    _virtualfiles.Remove(filename);

                if (_oszfiles != null && _oszfiles.ContainsKey(filename))
                    _oszfiles.Remove(filename);

                _filenames.Remove(filename);
            }
        }

        /// <summary>
        /// extracts all files in osz to a directory on disk
        /// </summary>
        public void ExtractAll(string dest)
        {
            // Trailing separator so each entry name can be appended directly.
            if (dest[dest.Length - 1] != Path.DirectorySeparatorChar)
                dest += Path.DirectorySeparatorChar;

            if (!Directory.Exists(dest))
                Directory.CreateDirectory(dest);

            string destFull = Path.GetFullPath(dest);

            for (int i = 0; i < _filenames.Count; i++)
            {
                // Full-path resolution collapses parts such as '..'; an entry named '../x.osu'
                // resolves outside destFull and stops extraction with an exception, leaving files
                // already written in place.
                string target = Path.GetFullPath(dest + _filenames[i]);

                if (!target.StartsWith(destFull, StringComparison.OrdinalIgnoreCase))
                    throw new Exception("file name points outside the destination directory: " + _filenames[i]);

                using (Stream data = GetStream(_filenames[i]))
                {

                    // Entry names may include subfolders, which are created on demand.
                    if (!Directory.Exists(Path.GetDirectoryName(target)))
                        Directory.CreateDirectory(Path.GetDirectoryName(target));

                    using (FileStream output = new FileStream(target, FileMode.Create))
                    {
                        byte[] buf = new byte[data.Length];

                        data.Read(buf, 0, buf.Length);
                        output.Write(buf, 0, buf.Length);

                        output.Close();
                    }
                    data.Close();
                }
            }
        }

        public byte[] GetBytes(string filename)
        {
            using (Stream str = GetStream(filename))
            {
                // Null when GetStream finds no such file; otherwise the whole content is read into
                // one array.
                if (str == null)
                    return null;
                else
                {
                    byte[] data = new byte[str.Length];

                    str.Read(data, 0, (int)str.Length);

                    return data;
                }
            }
        }

        /// <summary>
        /// produces a stream of this file
        /// </summary>
        public Stream GetStream(string filename)
        {
            // Lookup order is in-memory files, then container entries, then files in the
            // directory; null if none match or the name is null.
            if (filename == null)
                return null;

            // Read-only stream over the stored array itself.
            if (_virtualfiles.ContainsKey(filename))
                return new MemoryStream(_virtualfiles[filename], false);

            if (_isosz && _oszfiles.ContainsKey(filename))
            {
                OsuStream osustr = new OsuStream(_path, _oszfiles[filename]);

                // Only .osu entries are encrypted, so only they need the key; any other container
                // entry is returned as the OsuStream without decoding.
                if (Path.GetExtension(filename) == ".osu")
                {
                    if (_key == null || _key.Length != 8)
                        throw new Exception("a key has not yet been set, cannot decode");

                    using (BinaryReader br = new BinaryReader(osustr))
                    {
                        byte[] buf = br.ReadBytes((int)osustr.Length);
                        byte[] output;

                        DecodeOsu(buf, _key, out output);

                        // Export pads plaintext with zero bytes before encryption, so trailing
                        // zeros are trimmed after decryption. A 37-byte file stored as 48 bytes
                        // ends with 11 zeros, and trimming leaves 37.
                        int end = output.Length - 1;

                        for (; output[end] == 0; end--)
                        {
                        }

                        buf = new byte[end + 1];
                        Array.Copy(output, buf, end + 1);

                        // Cached so later reads, and Export, take the in-memory path without
                        // decrypting again.
                        _virtualfiles.Add(filename, buf);

                        br.Close();
                    }

                    return new MemoryStream(_virtualfiles[filename], false);
                }
                else
                    return osustr;
            }
            else if (!_isosz && File.Exists(_path + filename))
            {
                // Directory mode opens the file from disk, read-only with shared read access.
                return new FileStream(_path + filename, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            else
                return null;
        }

        public void Export(string path)
        {
            byte[] key;

            // The generated or reused key is discarded here, so this overload only helps when the
            // caller already holds the container's key.
            Export(path, out key);
        }

        /// <summary>
        /// create a new .osz from this container's data and meta information
        /// </summary>
        public void Export(string path, out byte[] key)
        {
            // Without a key, DES generates a random one; it is returned through key so the caller
            // can read the exported file later.
            if (_key == null)
            {
                DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
                DES.GenerateKey();

                key = DES.Key;
            }
            else
                key = _key;

            // Entries are collected fully formatted, in this order: .osu files, then the audio
            // file, then all others.
            List<byte[]> memoryfiles = new List<byte[]>();

            for (int i = 0; i < _filenames.Count; i++)
            {
                string filename = _filenames[i];

                if (Path.GetExtension(filename) == ".osu")
                {
                    using (Stream data = GetStream(filename))
                    {
                        if (data != null)
                        {
                            int length = (int)data.Length;
                            // Round up to a multiple of 8 for DES, always adding at least 8 zero
                            // bytes: 37 becomes 48 and 40 becomes 56.
                            length += 16 - length % 8;

                            byte[] buf = new byte[length];

                            // The buffer starts zeroed, so the bytes past the content form the
                            // padding.
                            data.Read(buf, 0, (int)data.Length);

                            // Rewind so the same stream can be scanned again as text for metadata.
                            data.Seek(0, SeekOrigin.Begin);

                            StreamReader sr = new StreamReader(data);

                            string line;
                            string[] splitline;

                            while ((line = sr.ReadLine()) != null)
                            {
                                // Splitting at the first colon only keeps values that contain
                                // colons whole; keys compare case-insensitively.
                                splitline = line.Split(new char[] { ':' }, 2);

                                switch (splitline[0].ToLower())
                                {
                                    case "title":
                                        // Fields already set win; otherwise the first .osu file
                                        // that has the key supplies it, with surrounding spaces
                                        // trimmed.
                                        if (_title == "")
                                            _title = splitline[1].Trim(' ');
                                        break;
                                    case "artist":
                                        if (_artist == "")
                                            _artist = splitline[1].Trim(' ');
                                        break;
                                    case "creator":
                                        if (_creator == "")
                                            _creator = splitline[1].Trim(' ');
                                        break;
                                    case "source":
                                        if (_source == "")
                                            _source = splitline[1].Trim(' ');
                                        break;
                                    case "tags":
                                        if (_tags == "")
                                            _tags = splitline[1].Trim(' ');
                                        break;
                                    case "audiofilename":
                                        if (_audiofilename == "")
                                            _audiofilename = splitline[1].Trim(' ');
                                        break;
                                }
                            }
                            sr.Close();

                            byte[] output;

                            // EncodeOsu needs the buffer length to be a multiple of 8, which the
                            // padding above guarantees.
                            EncodeOsu(buf, key, out output);

                            byte[] outputfile;

                            FormatFile(FileType.Osu, output, filename, out outputfile);

                            memoryfiles.Add(outputfile);
                        }


                    }
                }
            }
            // Runs after the .osu pass because that pass may have filled in _audiofilename from an
            // AudioFilename line.
            using (Stream audioStream = GetStream(_audiofilename))
            {
                // An export always contains an audio entry, so memoryfiles is never empty when
                // offsets are computed below.
                if (audioStream == null)
                    throw new Exception("Audio file could not be found.");

                byte[] buf = new byte[audioStream.Length];
                audioStream.Read(buf, 0, (int)audioStream.Length);
                // Each audio byte is XORed with a fixed mask before storing.
                for (int i = 0; i < buf.Length; i++)
                    buf[i] ^= 0xEC;
                audioStream.Close();

                byte[] formatedAudio;

                FormatFile(FileType.Audio, buf, _audiofilename, out formatedAudio);

                memoryfiles.Add(formatedAudio);
            }

            for (int i = 0; i < _filenames.Count; i++)
            {
                string filename = _filenames[i];

                // Everything that is neither .osu nor the audio file is stored unchanged; names
                // with no readable source are skipped.
                if (Path.GetExtension(filename) != ".osu" && filename != _audiofilename)
                {
                    using (Stream data = GetStream(filename))
                    {
                        if (data == null)
                            continue;

                        byte[] buf = new byte[data.Length];

                        data.Read(buf, 0, (int)data.Length);

                        byte[] formatedData;

                        FormatFile(FileType.Other, buf, filename, out formatedData);

                        memoryfiles.Add(formatedData);
                    }
                }
            }

            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                BinaryWriter bw = new BinaryWriter(fs);

                // Offsets relative to the end of the header: entry sizes 100 and 40 give 0 and
                // 100, and headerlength is added when they are written.
                int[] pos = new int[memoryfiles.Count];
                pos[0] = 0;

                for (int i = 0; i < memoryfiles.Count - 1; i++)
                {
                    pos[i + 1] = pos[i] + memoryfiles[i].Length;
                }

                // Same 12 fixed bytes and 4 bytes per offset as in SaveMetadata.
                int headerlength = 12 + 4 * pos.Length
                                  + Helper.GetVarStringLength(_title)
                                  + Helper.GetVarStringLength(_artist)
                                  + Helper.GetVarStringLength(_creator)
                                  + Helper.GetVarStringLength(_source)
                                  + Helper.GetVarStringLength(_tags);


                bw.Write(Encoding.ASCII.GetBytes("OSZ"));
                bw.Write(VERSION);
                bw.Write(headerlength);
                bw.Write(_numberosufiles);
                bw.Write((short)_filenames.Count);

                for (int i = 0; i < pos.Length; i++)
                    bw.Write(pos[i] + headerlength);

                Helper.WriteVarString(bw, _title);
                Helper.WriteVarString(bw, _artist);
                Helper.WriteVarString(bw, _creator);
                Helper.WriteVarString(bw, _source);
                Helper.WriteVarString(bw, _tags);

                // Entry blocks follow the header in the same order as their offsets.
                for (int i = 0; i < memoryfiles.Count; i++)
                    bw.Write(memoryfiles[i]);

                bw.Close();
            }
        }


        /// <summary>
        /// Encrypts in one TransformBlock call using DES with the provider's default CBC mode and
        /// DES_IV; the input length must be a multiple of the 8-byte block, and the output has the
        /// same length as the input.
        /// </summary>
        private static void EncodeOsu(byte[] source, byte[] key, out byte[] output)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            ICryptoTransform ct = des.CreateEncryptor(key, DES_IV);

            output = new byte[source.Length];

            ct.TransformBlock(source, 0, source.Length, output, 0);
        }


        /// <summary>
        /// Mirror of EncodeOsu with the same key and IV; the output array matches the input length,
        /// and any bytes it ends with as zero are trimmed by GetStream.
        /// </summary>
        private static void DecodeOsu(byte[] source, byte[] key, out byte[] output)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            ICryptoTransform ct = des.CreateDecryptor(key, DES_IV);

            output = new byte[source.Length];

            ct.TransformBlock(source, 0, source.Length, output, 0);
        }

        /// <summary>
        /// Builds one entry block: a 3-byte tag (OSU, OSM or OSF by type), flags byte 0, header
        /// length, data length, filename, then the data. The array is sized to exactly header plus
        /// data.
        /// </summary>
        private static void FormatFile(FileType type, byte[] data, string filename, out byte[] output)
        {
            int hl = GetHeaderLength(filename);

            output = new byte[hl + data.Length];

            BinaryWriter bw = new BinaryWriter(new MemoryStream(output, true));

            switch (type)
            {
                case FileType.Osu:
                    bw.Write(Encoding.ASCII.GetBytes("OSU"));
                    break;
                case FileType.Audio:
                    bw.Write(Encoding.ASCII.GetBytes("OSM"));
                    break;
                case FileType.Other:
                    bw.Write(Encoding.ASCII.GetBytes("OSF"));
                    break;
            }

            bw.Write((byte)0);
            bw.Write(hl);
            bw.Write(data.Length);

            Helper.WriteVarString(bw, filename);

            bw.Write(data);
            bw.Close();


        }

        /// <summary>
        /// 12 fixed bytes (tag 3, flags 1, header size 4, data size 4) plus the encoded filename;
        /// this is the headersize the constructor reads back.
        /// </summary>
        private static int GetHeaderLength(string filename)
        {
            return 12 + Helper.GetVarStringLength(filename);
        }
    }

    /// <summary>
    /// Selects the entry tag in FormatFile and the bookkeeping Add does for the .osu count and the
    /// audio slot.
    /// </summary>
    public enum FileType
    {
        Osu,
        Audio,
        Other
    }
}
