/*
 * Describes a beatmap by names, checksum, location, ids and star ratings; required fields must all
 * be set on creation, and computed properties build its full path and display titles.
 */
using System.IO;

namespace RetroGecko.PluginSdk.Data;

public struct BeatmapInformation
{
    public required string Artist;
    public required string ArtistUnicode;
    
    public required string Title;
    public required string TitleUnicode;
    
    public required string BeatmapChecksum;
    public required string Version;

    public required string ContainingFolder;
    public required string Filename;

    public string FilenameFull => Path.Combine(ContainingFolder, Filename);
    
    public required int BeatmapId;
    public required int BeatmapSetId;

    public required double DifficultyStars;
    public required double DifficultyStarsEyup;

    public string DisplayTitle => Artist + " - " + Title;
    /// <summary>
    /// For artist A, title T and version Hard this gives "A - T [Hard]".
    /// </summary>
    public string DisplayTitleFull => $"{Artist} - {Title} [{Version}]";
}
