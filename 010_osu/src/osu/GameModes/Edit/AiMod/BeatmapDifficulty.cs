/*
 * Members run from Easy (0) to ExpertPlus (5), so comparing their int values follows this listed
 * order.
 */
namespace osu.GameModes.Edit.AiMod
{
    /// <summary>
    /// A list of the difficulty levels for a Beatmap.
    /// </summary>
    public enum BeatmapDifficulty
    {
        Easy,
        Normal,
        Hard,
        Insane,
        Expert,
        ExpertPlus,
    }
}
