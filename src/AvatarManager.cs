using System.Collections.Generic;
using UnityEngine;

// The avatars on the map: the player's, and the friends' at the levels the map leaderboard gives them (up to three a level).
public class AvatarManager : SingletonMonoBehaviour<AvatarManager, SingletonPolicyBase>
{
    [SerializeField]
    private NewAvatarPlayer m_avatarPlayer = null;
    [SerializeField]
    private NewAvatarFriend m_friendAvatarPrefab = null;

    private List<NewAvatarFriend> m_friends = new List<NewAvatarFriend>();

    public NewAvatarPlayer AvatarPlayer { get { return m_avatarPlayer; } }

    private void Start()
    {
        EventManager.Connect<MapLeaderboardFetched>(OnMapLeaderboardFetched);
        LeaderboardManager leaderboards = SingletonMonoBehaviour<LeaderboardManager>.Instance;
        if (leaderboards.IsLeaderboardReadyToShow(LeaderboardManager.MAP_LEADERBOARD_NAME))
        {
            ShowFriends(leaderboards.GetLeaderboard(LeaderboardManager.MAP_LEADERBOARD_NAME));
        }
        else
        {
            leaderboards.FetchScores(LeaderboardManager.MAP_LEADERBOARD_NAME);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.Disconnect<MapLeaderboardFetched>(OnMapLeaderboardFetched);
    }

    private void OnMapLeaderboardFetched(MapLeaderboardFetched e)
    {
        ShowFriends(e.Leaderboard);
    }

    private void ShowFriends(LeaderboardManager.Leaderboard leaderboard)
    {
        m_friends.ForEach(f => Destroy(f.gameObject));
        m_friends.Clear();
        var atLevel = new Dictionary<int, int>();
        int last = SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.SelectableLevels.Count - 1;
        foreach (LeaderboardManager.LeaderboardScore score in leaderboard.Scores)
        {
            int level = Mathf.Clamp(score.Score, 0, last);
            int count;
            atLevel.TryGetValue(level, out count);
            if (score.IsPlayer || count > (int)NewAvatarFriend.AvatarPosition.Back)
            {
                continue;
            }
            atLevel[level] = count + 1;
            NewAvatarFriend avatar = Instantiate(m_friendAvatarPrefab);
            avatar.transform.SetParent(transform);
            SocialFriend friend = SingletonMonoBehaviour<SocialFriends>.Instance.AllFriends == null ? null : LeaderboardManager.LeaderboardScore.GetSocialFriendByAccountId(score.AccountId);
            if (friend != null)
            {
                avatar.SetData(friend, level, (NewAvatarFriend.AvatarPosition)count);
            }
            else
            {
                avatar.SetData(level, (NewAvatarFriend.AvatarPosition)count);
            }
            m_friends.Add(avatar);
        }
    }
}
