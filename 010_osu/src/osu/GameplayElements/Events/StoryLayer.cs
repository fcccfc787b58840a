/*
 * Where a storyboard event draws: behind everything, only while failing or passing, or in front.
 */
namespace osu.GameplayElements.Events
{
    public enum StoryLayer
    {
        Background,
        Fail,
        Pass,
        Foreground
    }
}
