/*
 * Holds one read-only entry describing a modified client, with text, an image name and two links,
 * all set once by the constructor.
 */
namespace osu.GameModes.Menus
{
    internal class ModdedClientList
    {
        public string Name { get; }
        public string Description { get; }
        public string DownloadUrl { get; }
        public string ImageName { get; }
        public string ForumUrl { get; }

        public ModdedClientList(string name, string desc, string url, string image, string forum)
        {
            Name = name;
            Description = desc;
            DownloadUrl = url;
            ImageName = image;
            ForumUrl = forum;
        }
    }
}
