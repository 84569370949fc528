/*
 * Manages the chests of the level branch with index 1, showing each one when its level is
 * available or has just been completed. After the map scene loads, it plays the post-level
 * sequence for that branch with map input blocked. The sequence covers opening and highlighting
 * the star track, filling the chest's stars, adding the gained stars and showing any rank reward
 * popup. Pending map events are cleared once the sequence ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TreasureHuntManager : SingletonMonoBehaviour<TreasureHuntManager, SingletonPolicyBase>
{	
	[SerializeField]
	private List<TreasureHuntChest> m_chests;

	public List<TreasureHuntChest> Chests
	{
		get
		{
			return m_chests;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Chest position i is checked with IsLevelAlive on branch 1, while the completion lookup
		// matches the chest's own LevelIndex.
		for (int i = 0; i < m_chests.Count; i++)
		{
            var isChestEnabled = SingletonMonoBehaviour<GameManager>.Instance.IsLevelAlive(i, 1);
            // A chest whose level was just completed stays visible so its star animation can play.
            var levelCompletedEventExists = SingletonMonoBehaviour<GameManager>.Instance.CurrentLevelsBranchIndex == 1 
                                            && SingletonMonoBehaviour<GameManager>.Instance.MapEvents.FindIndex(
                                                        (e) => (e is MapEventLevelCompleted) && ((e as MapEventLevelCompleted).m_levelIndex == m_chests[i].LevelIndex)) != -1;
			m_chests[i].gameObject.SetActive(isChestEnabled || levelCompletedEventExists);
		}

		EventManager.Connect(Events.GameManagerSceneLoaded, OnGameManagerSceneLoaded);	
	}
    
    protected override void OnDestroy()
    {
		base.OnDestroy();

		EventManager.Disconnect(Events.GameManagerSceneLoaded, OnGameManagerSceneLoaded);	
    }

    private void OnGameManagerSceneLoaded()
    {
        // Runs only for the map scene; the 0.5 s delay comes before the event sequence starts.
        if (Application.loadedLevelName.Equals(GameManager.MAP_SCENE_NAME))
        {
            LeanTween.delayedCall (0.5f, () => {
                StartCoroutine(HandleEvents());
            });
        }
    }

    private IEnumerator HandleEvents()
    {
        MapEventLevelCompleted levelCompletedEvent = null;

        if (SingletonMonoBehaviour<GameManager>.Instance.CurrentLevelsBranchIndex == 1
            && SingletonMonoBehaviour<GameManager>.Instance.MapEvents.Count > 0)
        {   
            SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.IsInputAllowed = false;

            // If several completion events are queued, the last one in the list is used.
            foreach (var mapEvent in SingletonMonoBehaviour<GameManager>.Instance.MapEvents)
        	{
        		if (mapEvent is MapEventLevelCompleted)
        			levelCompletedEvent = (MapEventLevelCompleted)mapEvent;
        	}

            if (levelCompletedEvent != null)
            {
               yield return new WaitForSeconds(0.5f);
        	
                // Star total before this result is the current total minus the level's current
                // stars, e.g. 40 total and 3 stars gives 37.
                var startratPlayerHasStars = SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.CountAllStars(false);
                var startratPlayerHasStarsBefore = startratPlayerHasStars - levelCompletedEvent.CurrentStars;
     
                // The star track opens when a social network is connected, or when the star gain
                // crosses a rank.
                if (SingletonMonoBehaviour<SocialFriends, SingletonPolicyDontDestroy>.Instance.CurrentSocialNetworkStatus == SocialEnums.NetworkStatus.Connected 
                    || SingletonMonoBehaviour<StarTrackManager, SingletonPolicyBase>.Instance.HasPassedRank(startratPlayerHasStarsBefore, startratPlayerHasStars))
                {
                    yield return StartCoroutine(SingletonMonoBehaviour<StarTrackManager, SingletonPolicyBase>.Instance.OpenIfClosed());
                }

                if (SingletonMonoBehaviour<StarTrackManager, SingletonPolicyBase>.Instance.IsStartrackOpen())
                {
                    yield return StartCoroutine(SingletonMonoBehaviour<StarTrackManager, SingletonPolicyBase>.Instance.HighlightPlayerElement());
                }

                // Chest lookup uses the completed level index as a list position, so chests must
                // be ordered by level.
                yield return StartCoroutine(m_chests[levelCompletedEvent.m_levelIndex].LightUpStars(levelCompletedEvent));

                if (SingletonMonoBehaviour<StarTrackManager, SingletonPolicyBase>.Instance.IsStartrackOpen())
                {
                    // Only the gain is added, e.g. previous 1 and current 3 adds 2.
                    yield return StartCoroutine(SingletonMonoBehaviour<StarTrackManager, SingletonPolicyBase>.Instance.AddStarsAndAnimate(levelCompletedEvent.CurrentStars - levelCompletedEvent.m_previousStars));
                    yield return StartCoroutine(SingletonMonoBehaviour<StarTrackManager, SingletonPolicyBase>.Instance.UnHighlightPlayerElement());
                }

                yield return StartCoroutine(SingletonMonoBehaviour<StarTrackManager, SingletonPolicyBase>.Instance.ShowRankRewardPopup(
                    SingletonMonoBehaviour<SocialFriends, SingletonPolicyDontDestroy>.Instance.IsInternetConnection));

                yield return new WaitForSeconds(0.5f);
            }
            // Input is restored and events cleared whenever branch 1 had events, even if none was
            // a level completion.
            SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.IsInputAllowed = true;
            SingletonMonoBehaviour<GameManager>.Instance.ClearMapEvents();
        }
    }
}
