public class MapLeaderboardFetched : LeaderboardFetched
{
}
