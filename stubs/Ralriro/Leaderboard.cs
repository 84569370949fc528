// Stand-in for the cloud SDK's Leaderboard service base (of src/Ralriro/ServiceLeaderboard) and its results.
using System;
using System.Collections.Generic;

namespace Ralriro
{
    public class Leaderboard : NativeObject
    {
        public enum ErrorCode { ErrorUnknown, ErrorNetwork, ErrorNotFound }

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

        // Submitted points by leaderboard name and account, shared by every service object as the cloud's are.
        private static readonly Dictionary<string, Dictionary<string, long>> s_boards = new Dictionary<string, Dictionary<string, long>>();

        // A fresh engine (a test) starts with an empty cloud.
        static Leaderboard() { UnityEngine.StandIn.Engine.OnReset += s_boards.Clear; }

        public Leaderboard(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        public void SubmitScore(Score score, Action onSubmitted, Action<ErrorCode> onError)
        {
            SubmitScores(new LeaderboardScores { score }, onSubmitted, onError);
        }

        public void SubmitScores(LeaderboardScores scores, Action onSubmitted, Action<ErrorCode> onError)
        {
            foreach (Score score in scores)
            {
                if (!s_boards.ContainsKey(score.m_leaderboardName))
                {
                    s_boards[score.m_leaderboardName] = new Dictionary<string, long>();
                }
                s_boards[score.m_leaderboardName][Identity.AccountId] = score.m_points;
            }
            onSubmitted();
        }

        public void FetchScore(string leaderboardName, Action<Result> onFetched, Action<ErrorCode> onError)
        {
            Result result = Ranked(leaderboardName).Find(r => r.m_score.m_accountId == Identity.AccountId);
            if (result == null)
            {
                onError(ErrorCode.ErrorNotFound);
                return;
            }
            onFetched(result);
        }

        // An empty list asks for every account.
        public void FetchScores(StringList accountIdsOrAll, string leaderboardName, Action<LeaderboardResults> onFetched, Action<ErrorCode> onError)
        {
            LeaderboardResults results = Ranked(leaderboardName);
            if (accountIdsOrAll.Count > 0)
            {
                results.RemoveAll(r => !accountIdsOrAll.Contains(r.m_score.m_accountId));
            }
            onFetched(results);
        }

        public void FetchTopScores(string leaderboardName, int count, Action<LeaderboardResults> onFetched, Action<ErrorCode> onError)
        {
            Matchmake(leaderboardName, 0, count - 1, onFetched, onError);
        }

        // The results ranked first..last (0 is the best).
        public void Matchmake(string leaderboardName, int first, int last, Action<LeaderboardResults> onFetched, Action<ErrorCode> onError)
        {
            LeaderboardResults results = Ranked(leaderboardName);
            int from = Math.Min(Math.Max(first, 0), results.Count);
            LeaderboardResults range = new LeaderboardResults();
            range.AddRange(results.GetRange(from, Math.Max(0, Math.Min(last + 1, results.Count) - from)));
            onFetched(range);
        }

        private static LeaderboardResults Ranked(string leaderboardName)
        {
            LeaderboardResults results = new LeaderboardResults();
            Dictionary<string, long> board;
            if (s_boards.TryGetValue(leaderboardName, out board))
            {
                foreach (KeyValuePair<string, long> entry in board)
                {
                    Score score = new Score(leaderboardName) { m_accountId = entry.Key, m_points = entry.Value };
                    results.Add(new Result(score));
                }
            }
            results.Sort((a, b) => b.m_score.m_points.CompareTo(a.m_score.m_points));
            return results;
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
