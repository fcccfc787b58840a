namespace osu.Integrations;

/// <summary>
/// How much a vibration counts against the one running: a higher one takes its place, a lower one waits.
/// </summary>
public enum BPPriority
{
    None,
    Normal,
    Reward,
    Punishment
}
