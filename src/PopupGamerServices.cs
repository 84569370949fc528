/*
 * Popup with buttons that open the achievements and leaderboard screens. While it is open, a
 * disconnect of the achievement service closes it, because Close is subscribed when opening and
 * unsubscribed after closing.
 */
using UnityEngine;

public class PopupGamerServices : PopupBase
{
	protected override void OnEnterOpening(FSM.State state)
	{
		base.OnEnterOpening(state);

		EventManager.Connect(Events.AchievementServiceDisconnected, Close);
	}

	protected override void OnExitClosing(FSM.State state)
	{
		base.OnExitClosing(state);

		EventManager.Disconnect(Events.AchievementServiceDisconnected, Close);
	}

	public void OnAchievements()
	{
		SingletonMonoBehaviour<AchievementManager, SingletonPolicyDontDestroy>.Instance.ShowAchievementUI();
	}

	public void OnLeaderboards()
	{
		SingletonMonoBehaviour<AchievementManager, SingletonPolicyDontDestroy>.Instance.ShowLeaderboardUI();
	}
}
