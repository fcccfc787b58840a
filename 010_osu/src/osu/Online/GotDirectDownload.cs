namespace osu.Online;

// ReSharper disable once InconsistentNaming
internal delegate void GotDirectDownload(OsuDirectDownload odd);
