/*
 * What starts a storyboard trigger loop: a hit sound with a clap, finish or whistle, or the play turning
 * to passing or failing.
 */
namespace osu.GameplayElements.Events
{
    public enum EventLoopTrigger
    {
        HitSoundClap,
        HitSoundFinish,
        HitSoundWhistle,
        Passing,
        Failing
    }
}
