using System;
using System.IO;
using System.Linq;
using System.Text;
using osu_common.Osz;
using Xunit;

namespace RetroGecko.Tests.OsuCommon;

public class OszContainerTests : IDisposable
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), "osz_" + Guid.NewGuid().ToString("N"));
    private readonly byte[] _audio = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
    private readonly byte[] _background = Encoding.ASCII.GetBytes("not really a jpeg");
    private const string Map = "osu file format v7\r\n[General]\r\nAudioFilename: audio.mp3\r\n[Metadata]\r\nTitle: Sakura \u00e9t\u00e9 \u6a3a\r\nArtist: Someone\r\nCreator: Mapper\r\n";

    public OszContainerTests()
    {
        string source = Path.Combine(_root, "source");
        Directory.CreateDirectory(Path.Combine(source, "sb"));
        File.WriteAllText(Path.Combine(source, "map.osu"), Map);
        File.WriteAllBytes(Path.Combine(source, "audio.mp3"), _audio);
        File.WriteAllBytes(Path.Combine(source, "sb", "bg.jpg"), _background);
    }

    public void Dispose() => Directory.Delete(_root, true);

    private string ExportSource(out byte[] key)
    {
        string osz = Path.Combine(_root, "map.osz");
        new OszContainer(Path.Combine(_root, "source")).Export(osz, out key);
        return osz;
    }

    [Fact]
    public void PackageMadeFromFolderIsReadBackAndExtracted()
    {
        string osz = ExportSource(out byte[] key);

        OszContainer container = new OszContainer(osz, key);
        Assert.Equal(new[] { "audio.mp3", "map.osu", Path.Combine("sb", "bg.jpg") }, container.Files.OrderBy(f => f, StringComparer.Ordinal));
        Assert.Equal("Sakura \u00e9t\u00e9 \u6a3a", container.Title);
        Assert.Equal("Mapper", container.Creator);
        Assert.Equal(1, container.NumberOfOsuFiles);
        Assert.Equal("audio.mp3", container.AudioFilename);

        AssertEveryFileExtracts(container);
    }

    [Fact]
    public void AudioIsStoredXoredAndReadBackPlain()
    {
        string osz = ExportSource(out byte[] key);
        byte[] raw = File.ReadAllBytes(osz);

        byte[] stored = _audio.Select(b => (byte)(b ^ 0xEC)).ToArray();
        Assert.True(IndexOf(raw, stored) > 0);
        Assert.Equal(-1, IndexOf(raw, _audio.Take(64).ToArray()));

        using (Stream audio = new OszContainer(osz, key).AudioStream)
        {
            Assert.Equal(_audio.Length, audio.Length);
            audio.Seek(1000, SeekOrigin.Begin);
            byte[] part = new byte[500];
            Assert.Equal(500, audio.Read(part, 0, 500));
            Assert.Equal(_audio.Skip(1000).Take(500), part);
        }
    }

    [Fact]
    public void BeatmapIsEncryptedAndNeedsTheKey()
    {
        string osz = ExportSource(out byte[] key);

        Assert.Equal(-1, IndexOf(File.ReadAllBytes(osz), Encoding.ASCII.GetBytes("osu file format")));
        Assert.Throws<Exception>(() => new OszContainer(osz));
    }

    [Fact]
    public void ExtractRefusesNamesOutsideTheDestination()
    {
        OszContainer source = new OszContainer(Path.Combine(_root, "source"));
        source.Add(Path.Combine("..", "escaped.txt"), FileType.Other, new byte[] { 1, 2, 3 });
        string osz = Path.Combine(_root, "evil.osz");
        source.Export(osz, out byte[] key);

        Assert.Throws<Exception>(() => new OszContainer(osz, key).ExtractAll(Path.Combine(_root, "out")));
        Assert.False(File.Exists(Path.Combine(_root, "escaped.txt")));
    }

    [Fact]
    public void MetadataSavedAfterTheBeatmapWasReadKeepsEveryFile()
    {
        string osz = ExportSource(out byte[] key);
        OszContainer container = new OszContainer(osz, key);
        Assert.NotNull(container.GetBytes("map.osu"));
        container.Title = "Renamed";
        container.SaveMetadata();

        OszContainer reopened = new OszContainer(osz, key);
        Assert.Equal("Renamed", reopened.Title);
        AssertEveryFileExtracts(reopened);
    }

    [Fact]
    public void TitleWithAColonIsReadWhole()
    {
        File.WriteAllText(Path.Combine(_root, "source", "map.osu"), Map.Replace("Sakura \u00e9t\u00e9 \u6a3a", "Re:Zero"));
        string osz = ExportSource(out byte[] key);

        Assert.Equal("Re:Zero", new OszContainer(osz, key).Title);
    }

    private void AssertEveryFileExtracts(OszContainer container)
    {
        string dest = Path.Combine(_root, "out");
        container.ExtractAll(dest);
        Assert.Equal(Map, File.ReadAllText(Path.Combine(dest, "map.osu")));
        Assert.Equal(_audio, File.ReadAllBytes(Path.Combine(dest, "audio.mp3")));
        Assert.Equal(_background, File.ReadAllBytes(Path.Combine(dest, "sb", "bg.jpg")));
    }

    private static int IndexOf(byte[] haystack, byte[] needle)
    {
        for (int i = 0; i + needle.Length <= haystack.Length; i++)
        {
            int j = 0;
            while (j < needle.Length && haystack[i + j] == needle[j])
                j++;
            if (j == needle.Length)
                return i;
        }
        return -1;
    }
}
