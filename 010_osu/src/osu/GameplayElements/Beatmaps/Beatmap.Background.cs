/*
 * The background image file a beatmap's [Events] section names ("0,0,file" or "Background,0,file").
 */
using System.Collections.Generic;

namespace osu.GameplayElements.Beatmaps
{
    public partial class Beatmap
    {
        internal string BackgroundImage
        {
            get
            {
                if (!ReadSections().TryGetValue(@"Events", out List<string> events))
                    return null;
                foreach (string line in events)
                {
                    string[] parts = line.Split(',');
                    if (parts.Length >= 3 && (parts[0].Trim() == "0" || parts[0].Trim() == "Background"))
                        return parts[2].Trim('"');
                }
                return null;
            }
        }
    }
}
