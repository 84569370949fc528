/*
 * Places the player's avatar on the map and animates moves between levels with a two-state FSM. In
 * idle, the avatar is snapped to a level and bobs up and down. A MapAvatarMoveToLevel event
 * switches to the moving state, which tweens the avatar to the target level and returns to idle on
 * AnimationComplete. Social-network events refresh or reset the avatar picture. Server config or
 * progress updates snap the avatar and scroll the map to GameProgress.LastLevelIndex.
 */
using System;
using UnityEngine;

public class NewAvatarPlayer : MonoBehaviour
{
	[SerializeField]
	private AvatarSprite m_avatarSprite;

	[SerializeField]
	private FSM m_fsm = new FSM();

	[SerializeField]
	private float m_moveToLevelDuration = 0.75f;

	/// <summary>
	/// Set once a move or a gate snap has run; after that, entering idle no longer holds the avatar
	/// at the last played level.
	/// </summary>
	private bool m_isEventsHandled;

	private int m_targetLevelIndex;

	private int TargetLevelIndex
	{
		get
		{
			return m_targetLevelIndex;
		}
		set
		{
			// Keeps the index valid for SelectableLevels: with 5 levels, 9 becomes 4 and -1
			// becomes 0.
			m_targetLevelIndex = Mathf.Clamp(value, 0, SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.SelectableLevels.Count - 1);
		}
	}

	public void MoveToLevel(int levelIndex)
	{
		TargetLevelIndex = levelIndex;
		m_fsm.ProcessEvent(Events.MapAvatarMoveToLevel);
	}

	private void Start()
	{
		Subscribe();
		m_avatarSprite.SetPlayersAvatar();
		m_fsm.Start(BuildFSM(), base.gameObject);
	}

	private void OnDestroy()
	{
		Unsubscribe();
	}

	private void OnServerMapUpdated()
	{
		ForceMoveToLevel(SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.LastLevelIndex);
		SingletonMonoBehaviour<MapScroller, SingletonPolicyBase>.Instance.ScrollToLevel(SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.LastLevelIndex);
	}

	private FSM.State BuildFSM()
	{
		FSM.State state = new FSM.State
		{
			name = "stateIdle",
			fsm = m_fsm,
			onEnter = OnEnterIdle,
			onExit = OnExitIdle
		};
		FSM.State state2 = new FSM.State
		{
			name = "stateMovingToLevel",
			fsm = m_fsm,
			onEnter = OnMovingToLevel
		};
		state.AddTransition(new FSM.Transition
		{
			to = state2,
			processEvent = (Events eventId) => eventId == Events.MapAvatarMoveToLevel
		});
		// The moving state leaves only on AnimationComplete, which the tween's completion callback
		// sends.
		state2.AddTransition(new FSM.Transition
		{
			to = state,
			processEvent = (Events eventId) => eventId == Events.AnimationComplete
		});
		return state;
	}

	private void OnMovingToLevel(FSM.State state)
	{
		SelectableLevel selectableLevel = SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.SelectableLevels[TargetLevelIndex];
		LeanTween.move(base.gameObject, selectableLevel.PlayerAvatarTransform.position, m_moveToLevelDuration).setEase(LeanTweenType.easeInOutSine).setOnComplete((Action)delegate
		{
			m_fsm.ProcessEvent(Events.AnimationComplete);
		});
		Fabric.EventManager.Instance.PostEvent("Play/Map/Avatar/Move");
		m_isEventsHandled = true;
	}

	private void OnEnterIdle(FSM.State state)
	{
		// True when GameManager's map events include a MapEventLevelActivated.
		bool flag = SingletonMonoBehaviour<GameManager>.Instance.MapEvents.FindIndex((MapEvent ev) => ev is MapEventLevelActivated) != -1;
		// After a gate level, the avatar goes to LastLevelIndex and events count as handled.
		if (SingletonMonoBehaviour<GameManager>.Instance.Levels[SingletonMonoBehaviour<GameManager>.Instance.LastPlayedLevelIndex].IsGate)
		{
			ForceMoveToLevel(SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.LastLevelIndex);
			m_isEventsHandled = true;
		}
		else
		{
			// With a level-activated event not yet handled, the avatar stays at the last played
			// level; otherwise it goes to LastLevelIndex.
			ForceMoveToLevel((!flag || m_isEventsHandled) ? SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.LastLevelIndex : SingletonMonoBehaviour<GameManager>.Instance.LastPlayedLevelIndex);
		}
	}

	private void OnExitIdle(FSM.State state)
	{
		// Stops the idle bob so it does not run alongside the move tween.
		LeanTween.cancel(base.gameObject);
	}

	private void ForceMoveToLevel(int levelIndex)
	{
		TargetLevelIndex = levelIndex;
		UpdateAvatarTransform();
	}

	private void UpdateAvatarTransform()
	{
		// Cancels running tweens before snapping, so an older bob or move cannot pull the avatar
		// away.
		LeanTween.cancel(base.gameObject);
		Transform playerAvatarTransform = SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.SelectableLevels[TargetLevelIndex].PlayerAvatarTransform;
		base.gameObject.transform.position = playerAvatarTransform.position;
		// Tilted 300 degrees on X and turned 180 degrees from the slot's yaw, the same pose the
		// friend avatars use.
		base.gameObject.transform.rotation = Quaternion.Euler(300f, playerAvatarTransform.rotation.eulerAngles.y + 180f, 0f);
		// Ping-pongs 0.15 units above the slot with a 1.5 s tween, looping until cancelled.
		LeanTween.moveY(base.gameObject, base.transform.position.y + 0.15f, 1.5f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);
	}

	private void OnSocialNetworkIsConnected(SocialNetworkIsConnected e)
	{
		if (e.IsSuccess)
		{
			m_avatarSprite.SetPlayersAvatar();
		}
	}

	private void OnSocialNetworkConnected(SocialNetworkConnected e)
	{
		if (e.IsSuccess)
		{
			m_avatarSprite.SetPlayersAvatar();
		}
	}

	private void OnSocialNetworkDisconnected(SocialNetworkDisconnected e)
	{
		if (e.IsSuccess)
		{
			m_avatarSprite.Reset();
		}
	}

	private void Subscribe()
	{
		EventManager.Connect<SocialNetworkIsConnected>(OnSocialNetworkIsConnected);
		EventManager.Connect<SocialNetworkConnected>(OnSocialNetworkConnected);
		EventManager.Connect<SocialNetworkDisconnected>(OnSocialNetworkDisconnected);
		EventManager.Connect(Events.ServerGameConfigUpdate, OnServerMapUpdated);
		EventManager.Connect(Events.GameProgressUpdated, OnServerMapUpdated);
	}

	private void Unsubscribe()
	{
		// Mirrors Subscribe, so OnDestroy leaves no handlers on a destroyed object.
		EventManager.Disconnect<SocialNetworkIsConnected>(OnSocialNetworkIsConnected);
		EventManager.Disconnect<SocialNetworkConnected>(OnSocialNetworkConnected);
		EventManager.Disconnect<SocialNetworkDisconnected>(OnSocialNetworkDisconnected);
		EventManager.Disconnect(Events.ServerGameConfigUpdate, OnServerMapUpdated);
		EventManager.Disconnect(Events.GameProgressUpdated, OnServerMapUpdated);
	}
}
