/*
 * Keeps an in-memory cache of leaderboards keyed by level data name. FetchScores fills it from
 * Hatch.ServiceLeaderboard on the Milenor network, or from fixed local scores on the Dummy
 * network. Each fetch result replaces the cached entry and is announced through EventManager, with
 * an event type chosen by the leaderboard name. Social connect, friend refresh and app resume
 * refetch the Map and Stars boards; pause and friend refresh mark entries stale, and disconnect
 * empties the cache. m_activeRequests allows one fetch per name at a time, and GetLeaderboard
 * merges in the player's local score and sorts highest first before returning.
 */
using System;
using System.Collections.Generic;
using System.Text;
using srv;
using UnityEngine;
using PowerUpDefinitions = System.Collections.Generic.Dictionary<string, int>;

public class LeaderboardManager : SingletonMonoBehaviour<LeaderboardManager, SingletonPolicyDontDestroy>
{
	public static readonly string DEFAULT_LEADERBOARD_TYPE = "level";

	public static readonly string MAP_LEADERBOARD_NAME = "Map";

	public static readonly string STARS_LEADERBOARD_NAME = "Stars";
	
	/// <summary>
	/// Cached boards keyed by the name passed to FetchScores. An entry's LevelDataName may differ:
	/// the Stars board built on the Dummy network is stored under "Stars" but named "Ranks".
	/// </summary>
	private Dictionary<string, Leaderboard> m_leaderboards = new Dictionary<string, Leaderboard>();
	/// <summary>
	/// Names with a fetch in flight; FetchScores ignores a name already listed here. A name leaves
	/// the list only through a successful fetch event, and any fetch error clears the whole list
	/// because the error callback does not know which name failed.
	/// </summary>
	private	List<string> m_activeRequests = new List<string>();

	private void OnSocialNetworkIsConnected(SocialNetworkIsConnected e)
	{
		// A fetch is skipped for a name whose earlier request is still in flight, so repeated
		// connect events do not stack requests.
		if (e.IsSuccess)
		{
			SingletonMonoBehaviour<LeaderboardManager, SingletonPolicyDontDestroy>.Instance.FetchScores(MAP_LEADERBOARD_NAME);
			SingletonMonoBehaviour<LeaderboardManager, SingletonPolicyDontDestroy>.Instance.FetchScores(STARS_LEADERBOARD_NAME);
		}
	}
	
	private void OnSocialFriendsRefreshed(SocialFriendsRefreshed e)
	{
		// Marking a board stale before refetching makes IsLeaderboardReadyToShow report false
		// until the fetch stores a replacement, whose IsFresh starts as true.
		if (e.IsSuccess)
		{
			// Re-fetch in case we now have a working connection to the social network
			SingletonMonoBehaviour<LeaderboardManager, SingletonPolicyDontDestroy>.Instance.MarkLeaderboardAsNotFresh(MAP_LEADERBOARD_NAME);
			SingletonMonoBehaviour<LeaderboardManager, SingletonPolicyDontDestroy>.Instance.FetchScores(MAP_LEADERBOARD_NAME);
			
			// Update Stars Leaderboard
			SingletonMonoBehaviour<LeaderboardManager, SingletonPolicyDontDestroy>.Instance.MarkLeaderboardAsNotFresh(STARS_LEADERBOARD_NAME);
			SingletonMonoBehaviour<LeaderboardManager, SingletonPolicyDontDestroy>.Instance.FetchScores(STARS_LEADERBOARD_NAME);
		}
	}
	
	private void OnSocialNetworkDisconnected(SocialNetworkDisconnected e)
	{
		if (e.IsSuccess)
		{
			// Drops every cached board, so HasLeaderboard is false for all names until a new fetch
			// or AddMyScoresToLeaderboard fills them again.
			ClearAllLeaderboards();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Handlers are connected in Awake and disconnected in OnDestroy, so a destroyed manager
		// stops receiving social events.
		Subscribe();
	}
	
	protected override void OnDestroy()
	{
		Unsubscribe();
		base.OnDestroy();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Pausing marks every board stale, while resuming refetches only Map and Stars, so other
		// level boards stay not ready to show until they are fetched again.
		if (pauseStatus)
		{
			MarkAllLeaderboardsAsNotFresh();
		}
		else
		{
			SingletonMonoBehaviour<LeaderboardManager, SingletonPolicyDontDestroy>.Instance.FetchScores(MAP_LEADERBOARD_NAME);
			SingletonMonoBehaviour<LeaderboardManager, SingletonPolicyDontDestroy>.Instance.FetchScores(STARS_LEADERBOARD_NAME);
		}
	}

	private void Subscribe()
	{
		EventManager.Connect<SocialNetworkIsConnected>(OnSocialNetworkIsConnected);
		EventManager.Connect<SocialFriendsRefreshed>(OnSocialFriendsRefreshed);
		EventManager.Connect<SocialNetworkDisconnected>(OnSocialNetworkDisconnected);
	}

	private void Unsubscribe()
	{
		EventManager.Disconnect<SocialNetworkIsConnected>(OnSocialNetworkIsConnected);
		EventManager.Disconnect<SocialFriendsRefreshed>(OnSocialFriendsRefreshed);
		EventManager.Disconnect<SocialNetworkDisconnected>(OnSocialNetworkDisconnected);
	}

	public class Leaderboard
	{
		public string LevelDataName;
		public List<LeaderboardScore> Scores = new List<LeaderboardScore>();
		/// <summary>
		/// New boards start fresh. Only MarkAllLeaderboardsAsNotFresh or MarkLeaderboardAsNotFresh
		/// set this to false, and IsLeaderboardReadyToShow requires it to be true.
		/// </summary>
		public bool IsFresh = true;
	}

	public class LeaderboardScore : IComparable<LeaderboardScore>
	{
		public int Score;
		public string AccountId;
		public bool IsPlayer;
		public string Name;

		/// <summary>
		/// The owner check and display name are resolved once here, so each score keeps whatever
		/// the current user id and friend list gave at construction.
		/// </summary>
		public LeaderboardScore(int score, string accountId)
		{
			Score = score;
			AccountId = accountId;
			IsPlayer = IsPlayerId(AccountId);
			Name = IsPlayer ? SingletonMonoBehaviour<Localizer>.Instance.Resolve("TID_ME").translation : GetNameByAccountId(AccountId);
		}

		/// <summary>
		/// Compares the other score against this one, reversing the natural order so List.Sort puts
		/// the highest score first. With this = 40 and other = 60, 60.CompareTo(40) is positive, so
		/// 40 sorts after 60.
		/// </summary>
		public int CompareTo(LeaderboardScore score)
		{
			return score.Score.CompareTo(Score);
		}

		private static bool IsPlayerId(string accountId)
		{
			return SingletonMonoBehaviour<SocialFriends, SingletonPolicyDontDestroy>.Instance.CurrentUserId().Equals(accountId);
		}

		public static SocialFriend GetSocialFriendByAccountId(string accountId)
		{
			// Returns null when no friend has this id.
			return SingletonMonoBehaviour<SocialFriends, SingletonPolicyDontDestroy>.Instance.AllFriends.Find(f => f.Id.Equals(accountId));
		}

		public static string GetNameByAccountId(string accountId)
		{
			var friends = SingletonMonoBehaviour<SocialFriends, SingletonPolicyDontDestroy>.Instance.AllFriends;
			// Yields the friend's name, or the localized "TID_UNKNOWN" text when the id is not in
			// the list; a null friend list gives an empty string.
			if (friends != null)
			{
				var friend = friends.Find(f => f.Id.Equals(accountId));
				return friend != null ? friend.Name : SingletonMonoBehaviour<Localizer>.Instance.Resolve("TID_UNKNOWN").translation;
			}
			return string.Empty;
		}
	}

	public void ClearAllLeaderboards()
	{
		m_leaderboards.Clear();
	}

	public void MarkAllLeaderboardsAsNotFresh()
	{
		// Stale boards keep their scores in the cache; only IsLeaderboardReadyToShow changes,
		// returning false for them.
		EnumExt.ForEach(m_leaderboards, t => { t.Value.IsFresh = false; });
	}

	public void MarkLeaderboardAsNotFresh(string levelDataName)
	{
		// Unknown names are ignored rather than creating an entry.
		if (m_leaderboards.ContainsKey(levelDataName))
		{
			m_leaderboards[levelDataName].IsFresh = false;
		}
	}

	public bool HasLeaderboard(string levelDataName)
	{
		return m_leaderboards.ContainsKey(levelDataName);
	}

	public bool IsLeaderboardReadyToShow(string levelDataName)
	{
		// False both for a missing board and for a cached but stale one.
		return HasLeaderboard(levelDataName) ? m_leaderboards[levelDataName].IsFresh : false;
	}

	/// <summary>
	/// Not a pure read. When the board exists, lacks an IsPlayer entry and the locally saved level
	/// score is above zero, the player's score is appended, and the list is then sorted in place,
	/// highest first. Example: cached 300 and 100 with local score 200 and no player entry become
	/// 300, 200 (player), 100. Returns null when nothing is cached under the name.
	/// </summary>
	public Leaderboard GetLeaderboard(string levelDataName)
	{
		int score = SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.GetLevelScore(levelDataName);
		if (HasLeaderboard(levelDataName) && !IsMyScoreInLeaderboard(levelDataName) && score > 0)
		{
			m_leaderboards[levelDataName].Scores.Add(new LeaderboardScore(score, SingletonMonoBehaviour<SocialFriends, SingletonPolicyDontDestroy>.Instance.CurrentUserId()));
		}

		if (HasLeaderboard(levelDataName))
		{
			m_leaderboards[levelDataName].Scores.Sort();
		}
		
		return HasLeaderboard(levelDataName) ? m_leaderboards[levelDataName] : null;
	}
	
	public bool IsLeaderboardEmpty(string levelDataName)
	{
		// True for a missing board as well as for one with no scores.
		var result = !(HasLeaderboard(levelDataName) && m_leaderboards[levelDataName].Scores.Count > 0);
		return result;
	}

	public void FetchScores(string levelDataName, string leaderboardType = "level")
	{
		// A request starts only when SocialFriends reports availability and no request for this
		// name is in flight. The name is recorded before the call, so a second call made during
		// the wait is ignored.
		if (!m_activeRequests.Contains(levelDataName) && SingletonMonoBehaviour<SocialFriends, SingletonPolicyDontDestroy>.Instance.IsAvailable)
		{
			m_activeRequests.Add(levelDataName);

			switch (SingletonMonoBehaviour<SocialFriends, SingletonPolicyDontDestroy>.Instance.CurrentSocialNetwork)
			{
				case SocialEnums.Network.Milenor:
				{
					Ralriro.StringList accountList = new Ralriro.StringList();
					// The lambda captures levelDataName so the success handler can store the
					// results under the requested key.
					Hatch.ServiceLeaderboard.FetchScores(accountList, levelDataName, (Ralriro.LeaderboardResults l) => OnFetchScoresSuccess(levelDataName, l), OnFetchScoresError);
					break;
				}

				case SocialEnums.Network.Dummy:
				{
					// On the Dummy network, six fixed scores are built locally and reported at
					// once as a successful fetch, with no request made.
					Leaderboard leaderboard = new Leaderboard();
					if (levelDataName.Equals(STARS_LEADERBOARD_NAME))
					{
						leaderboard.LevelDataName = "Ranks";
						
						leaderboard.Scores.Add(new LeaderboardScore(40, "1"));
						leaderboard.Scores.Add(new LeaderboardScore(60, "2"));
						leaderboard.Scores.Add(new LeaderboardScore(90, "3"));
						leaderboard.Scores.Add(new LeaderboardScore(120, "4"));
						leaderboard.Scores.Add(new LeaderboardScore(150, "5"));
						leaderboard.Scores.Add(new LeaderboardScore(180, "6"));
					}
					else if (levelDataName.Equals(MAP_LEADERBOARD_NAME))
					{
						leaderboard.LevelDataName = "Map";
						
						leaderboard.Scores.Add(new LeaderboardScore(2, "1"));
						leaderboard.Scores.Add(new LeaderboardScore(2, "2"));
						leaderboard.Scores.Add(new LeaderboardScore(5, "3"));
						leaderboard.Scores.Add(new LeaderboardScore(11, "4"));
						leaderboard.Scores.Add(new LeaderboardScore(15, "5"));
						leaderboard.Scores.Add(new LeaderboardScore(19, "6"));
					}
					else
					{
						leaderboard.LevelDataName = levelDataName;
						
						leaderboard.Scores.Add(new LeaderboardScore(100, "1"));
						leaderboard.Scores.Add(new LeaderboardScore(200, "2"));
						leaderboard.Scores.Add(new LeaderboardScore(300, "3"));
						leaderboard.Scores.Add(new LeaderboardScore(400, "4"));
						leaderboard.Scores.Add(new LeaderboardScore(500, "5"));
						leaderboard.Scores.Add(new LeaderboardScore(600, "6"));
					}
					
					// Remove before Add replaces an existing entry, since Add alone would throw on
					// a duplicate key.
					m_leaderboards.Remove(levelDataName);
					m_leaderboards.Add(levelDataName, leaderboard);
					SendLeaderboardFetchedEvent(true, leaderboard, levelDataName, null);
					break;
				}
			}
		}
	}

	public void SubmitScore(string levelDataName, int score)
	{
		switch (SingletonMonoBehaviour<SocialFriends, SingletonPolicyDontDestroy>.Instance.CurrentSocialNetwork)
		{
			case SocialEnums.Network.Milenor:
			{
				var milenorScore = new Ralriro.Leaderboard.Score(levelDataName);
				milenorScore.SetPoints(score);
				
				// Submitting changes no cached board; AddMyScoresToLeaderboard is what updates the
				// local copy.
				Hatch.ServiceLeaderboard.SubmitScore(milenorScore, OnSubmitScoreSuccess, OnSubmitScoreError);
				break;
			}
			case SocialEnums.Network.Dummy:
			{
				OnSubmitScoreSuccess();
				break;
			}
		}
	}

	/// <summary>
	/// Overwrites the score of the first IsPlayer entry in place and stops, or else appends a new
	/// player entry. If no board is cached, it creates one holding only the player's score, with
	/// LevelDataName left null. The list is not re-sorted here; GetLeaderboard sorts it on read.
	/// </summary>
	public void AddMyScoresToLeaderboard(string levelDataName, int score)
	{
		if (HasLeaderboard(levelDataName))
		{
			Leaderboard leaderboard = m_leaderboards[levelDataName];
			foreach (LeaderboardScore s in leaderboard.Scores)
			{
				if (s.IsPlayer)
				{
					s.Score = score;
					return;
				}
			}
			leaderboard.Scores.Add(new LeaderboardScore(score, SingletonMonoBehaviour<SocialFriends, SingletonPolicyDontDestroy>.Instance.CurrentUserId()));
		}
		else
		{
			Leaderboard leaderboard = new Leaderboard();
			leaderboard.Scores.Add(new LeaderboardScore(score, SingletonMonoBehaviour<SocialFriends, SingletonPolicyDontDestroy>.Instance.CurrentUserId()));
			m_leaderboards.Add(levelDataName, leaderboard);
		}
	}

	private void OnFetchScoresSuccess(string levelDataName, Ralriro.LeaderboardResults results)
	{
		Leaderboard leaderboard = new Leaderboard();
		leaderboard.LevelDataName = levelDataName;
		
		var builder = new StringBuilder();

		// Each result becomes a LeaderboardScore, whose constructor resolves owner and display
		// name, and one text line per score is collected for the debug panel.
		foreach (var result in results)
		{
			var score = result.GetScore();
			var points = score.GetPoints();
			var accountId = score.GetAccountId();

			leaderboard.Scores.Add(new LeaderboardScore((int) score.GetPoints(), score.GetAccountId()));
			builder.AppendLine(levelDataName + " score=" + points + " accountId=" + accountId + " name=" + LeaderboardScore.GetNameByAccountId(accountId));
		}

		DebugPanel.s_lastHatchLeaderboardData = builder.ToString();

		// Replaces any earlier board for this name. The new board is fresh, so
		// IsLeaderboardReadyToShow turns true.
		m_leaderboards.Remove(levelDataName);
		m_leaderboards.Add(levelDataName, leaderboard);
		SendLeaderboardFetchedEvent(true, leaderboard, levelDataName, null);
	}

	private void OnFetchScoresError(Ralriro.Leaderboard.ErrorCode error)
	{
		// The error carries no board name, so the failure event has none, and every in-flight
		// marker is cleared so all names can be fetched again.
		SendLeaderboardFetchedEvent(false, null, null, error.ToString());
		m_activeRequests.Clear();
	}

	private void OnSubmitScoreSuccess()
	{

	}

	private void OnSubmitScoreError(Ralriro.Leaderboard.ErrorCode error)
	{
		
	}

	private bool IsMyScoreInLeaderboard(string levelDataName)
	{
		if (HasLeaderboard(levelDataName))
		{
			// True when any entry belongs to the current user, judged by the IsPlayer flag set
			// when each score was built.
			return m_leaderboards[levelDataName].Scores.Exists(s => s.IsPlayer == true);
		}
		return false;
	}

	private void SendLeaderboardFetchedEvent(bool isSuccess, Leaderboard leaderboard, string levelDataName, string error)
	{
		if (isSuccess)
		{
			// Success events are split by name: Map and Stars get their own event types, and any
			// other name uses LeaderboardFetched. The in-flight marker for the name is removed
			// only on this path.
			if (levelDataName.Equals(MAP_LEADERBOARD_NAME))
			{
				EventManager.SendEvent(new MapLeaderboardFetched { IsSuccess = true, Leaderboard = leaderboard });
			}
			else if (levelDataName.Equals(STARS_LEADERBOARD_NAME))
			{
				EventManager.SendEvent(new RanksLeaderboardFetched { IsSuccess = true, Leaderboard = leaderboard });
			}
			else
			{
				EventManager.SendEvent(new LeaderboardFetched { IsSuccess = true, Leaderboard = leaderboard });
			}
			m_activeRequests.Remove(levelDataName);
		}
		else
		{
			// Failure always uses the generic LeaderboardFetched with only Error set, whatever
			// board was requested.
			EventManager.SendEvent(new LeaderboardFetched { Error = error.ToString() });
		}
	}
}
