public class RanksLeaderboardFetched : LeaderboardFetched
{
}
