namespace osu.GameplayElements.Beatmaps
{
    internal static partial class BeatmapImport
    {
        /// <summary>
        /// An import is waiting for the game's next frame.
        /// </summary>
        internal static bool IsProcessing { get; private set; }

        /// <summary>
        /// Imports the new files of the Songs folder in the game's next frame, once however often it is asked.
        /// </summary>
        internal static void Start()
        {
            if (IsProcessing)
                return;

            IsProcessing = true;
            GameBase.Scheduler.Add(() =>
            {
                ForceRun();
                IsProcessing = false;
            });
        }
    }
}
