namespace osu.ReplayRendering
{
    public enum EditorRecorderFormat
    {
        Mp4,
        Avif
    }
}
