// Stand-in of the ad network used by the game's server, written for this project; it is not a real
// ad network. It shows no ad: an ad "played" here is watched to the end at once.
namespace GameServer
{
    /// <summary>
    /// Whether an ad can be shown to a player: the network fills up to the daily limit of the data
    /// file (ads.dailyLimit) per player.
    /// </summary>
    internal static class AdNetwork
    {
        public static bool CanWatch(int watchedToday)
        {
            return watchedToday < SeedData.AdDailyLimit;
        }
    }
}
