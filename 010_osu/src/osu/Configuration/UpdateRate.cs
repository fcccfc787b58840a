namespace osu.Configuration
{
    public enum UpdateRate
    {
        Unlimited,
        Limit30
    }
}
