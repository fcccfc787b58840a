namespace osu.GameModes.Play.Rulesets.GaldaRexPainter
{
    /// <summary>
    /// Represents an icon with a name and pixel data
    /// </summary>
    internal class IconInfo
    {
        public string Name { get; }
        public uint[] Data { get; }

        public IconInfo(string name, uint[] data)
        {
            Name = name;
            Data = data;
        }
    }
}
