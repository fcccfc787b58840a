using System.Collections.Generic;
using osu.Audio;
using osu.GameplayElements.Beatmaps;
using osu.Graphics.Sprites;

namespace osu.GameModes.Menus
{
    /// <summary>
    /// The menu's music control: its own sprites, whether it shows the playing song's title, and a random song to play.
    /// </summary>
    internal static class MusicControl
    {
        internal static SpriteManager SpriteManager = new SpriteManager(true);

        /// <summary>
        /// A full-screen minigame hides the control and asks it to keep its state while it is away.
        /// </summary>
        internal static bool updateHack;

        internal static bool ShowMetadata = true;

        internal static void DisableMetadata()
        {
            ShowMetadata = false;
        }

        /// <summary>
        /// Set when the next screen that loads should start a new song.
        /// </summary>
        internal static bool chooseNewSongOnLoadOfSomething;

        /// <summary>
        /// Plays a random song from its preview point: a new one (not the current title, with audio when
        /// there is one) when forced or none is current, else the current one.
        /// </summary>
        internal static void ChooseRandomSong(bool force)
        {
            chooseNewSongOnLoadOfSomething = false;
            List<Beatmap> available = BeatmapManager.BeatmapAvailable;
            if (available.Count == 0)
                return;

            if (BeatmapManager.Current == null || force)
            {
                Beatmap newSong = available[GameBase.random.Next(0, available.Count)];
                for (int attempts = 0; BeatmapManager.Current != null && (newSong.SortTitle == BeatmapManager.Current.SortTitle || !newSong.AudioPresent) && attempts < 6; attempts++)
                    newSong = available[GameBase.random.Next(0, available.Count)];
                BeatmapManager.Current = newSong;
            }

            AudioEngine.LoadAudioForPreview(BeatmapManager.Current, false, true);
        }
    }
}
