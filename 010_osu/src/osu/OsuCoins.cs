namespace osu
{
    /// <summary>
    /// A purse of osu!coins: how many the player holds, and spending them.
    /// </summary>
    internal class OsuCoins
    {
        internal int Count { get; private set; }

        internal void UseCoins(int amount) => Count -= amount;
    }
}
