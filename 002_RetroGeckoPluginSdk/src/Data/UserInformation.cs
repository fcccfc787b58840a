/*
 * Plain data holder for a user's name, id, rank, scores, accuracy, level and play count.
 */
using RetroGecko.PluginSdk.Data;

namespace RetroGecko.PluginSdk.Data;

public struct UserInformation
{
    public string Username;
    public int Id;
    public int Rank;
    public ulong RankedScore;
    public ulong TotalScore;
    public double Accuracy;
    public float Level;
    public int PlayCount;
}
