namespace osu.GameplayElements.Beatmaps
{
    public partial class Beatmap
    {
        internal SubmissionStatus SubmissionStatus
        {
            get => submissionStatus;
            set => submissionStatus = value;
        }

        /// <summary>
        /// Whether the beatmap is new to the player: among the game's new files until it is played or marked played.
        /// </summary>
        internal bool NewFile
        {
            get => GameBase.NewFiles.Contains(BeatmapChecksum);
            set
            {
                GameBase.NewFiles.Remove(BeatmapChecksum);
                if (value)
                    GameBase.NewFiles.Add(BeatmapChecksum);
            }
        }
    }
}
