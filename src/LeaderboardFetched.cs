public class LeaderboardFetched
{
    public bool IsSuccess { get; set; }
    public string Error { get; set; }
    public LeaderboardManager.Leaderboard Leaderboard { get; set; }
}
