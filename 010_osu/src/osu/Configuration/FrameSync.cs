namespace osu.Configuration
{
    public enum FrameSync
    {
        VSync,
        Limit120,
        Limit30,
        Unlimited
    }
}
