namespace osu.GameModes.Edit.Records
{
    /// <summary>
    /// The kinds of change records; the first five index ChangeManager's table of ignored changes.
    /// </summary>
    internal enum ChangeType : byte
    {
        HitObject,
        Timing,
        Event,
        Bookmark,
        PreviewPoint,
        Error
    }
}
