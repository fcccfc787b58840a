namespace osu.Online.Social
{
    internal enum QuitNewState
    {
        Quit
    }
}
