// Stand-in for the cloud SDK's Leaderboard service base (of src/Ralriro/ServiceLeaderboard) and its results.
using System;
using System.Collections.Generic;

namespace Ralriro
{
    public class Leaderboard : NativeObject
    {
        public enum ErrorCode { ErrorUnknown, ErrorNetwork, ErrorInvalidArgument }

        public class Score
        {
            internal string m_leaderboardName;
            internal string m_accountId;
            internal long m_points;

            public Score(string leaderboardName) { m_leaderboardName = leaderboardName; }

            public void SetPoints(long points) { m_points = points; }
            public long GetPoints() { return m_points; }
            public string GetAccountId() { return m_accountId; }
        }

        public class Result
        {
            internal Score m_score;

            public Result(IntPtr cPtr, bool cMemoryOwn) { }
            internal Result(Score score) { m_score = score; }

            public Score GetScore() { return m_score; }
        }

        public Leaderboard(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        public void SubmitScore(Score score, Action onSubmitted, Action<ErrorCode> onError)
        {
            throw new NotImplementedException();
        }

        public void SubmitScores(LeaderboardScores scores, Action onSubmitted, Action<ErrorCode> onError)
        {
            throw new NotImplementedException();
        }

        public void FetchScore(string leaderboardName, Action<Result> onFetched, Action<ErrorCode> onError)
        {
            throw new NotImplementedException();
        }

        public void FetchScores(StringList accountIdsOrAll, string leaderboardName, Action<LeaderboardResults> onFetched, Action<ErrorCode> onError)
        {
            throw new NotImplementedException();
        }

        public void FetchTopScores(string leaderboardName, int count, Action<LeaderboardResults> onFetched, Action<ErrorCode> onError)
        {
            throw new NotImplementedException();
        }

        public void Matchmake(string leaderboardName, int first, int last, Action<LeaderboardResults> onFetched, Action<ErrorCode> onError)
        {
            throw new NotImplementedException();
        }
    }

    public class LeaderboardResults : List<Leaderboard.Result>
    {
        public LeaderboardResults() { }
        public LeaderboardResults(IntPtr cPtr, bool cMemoryOwn) { }
    }

    public class LeaderboardScores : List<Leaderboard.Score>
    {
    }
}
