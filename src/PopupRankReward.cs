/*
 * Shows the rewards for a reached star-track rank and animates claiming them. UpdateModel must run
 * before the view updates, because UpdateRewardVisuals reads the stored rank to fill the reward
 * slots or a single coin slot. ClaimReward grants the items (or, when connected, the coins) at
 * once, then either closes or starts flying effects: boosters after a background animation, extra
 * lives directly, or coins one per unit. Each spawned fragment tweens to its booster or HUD target
 * and triggers that target on arrival. The fragment marked last schedules Close one second after
 * landing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PopupRankReward : PopupBase
{
	#region Inspector Variables

	[SerializeField] GameObject m_rewardInfoContent;
	[SerializeField] RectTransform m_buttonClaim;
	[SerializeField] Text m_rankReachedText;
	/// <summary>
	/// Reward slots filled by index from the rank's reward list; the coin-only branch in
	/// UpdateRewardVisuals addresses indexes 0 to 2, so at least three slots are expected.
	/// </summary>
	[SerializeField] List<StarTrackRewardItemUI> m_rankRewardItems;
	[SerializeField] RectTransform m_rewardsBackground;
	[SerializeField] RankRewardBoosterImage m_boosterFlyTargetPrismatic;
	[SerializeField] RankRewardBoosterImage m_boosterFlyTargetGoldenHammer;
	[SerializeField] RankRewardBoosterImage m_boosterFlyTargetMidasTouch;
	/// <summary>
	/// Added along Vector3.forward to each spawned fragment's start position, so every flight path
	/// begins from the shifted position.
	/// </summary>
	[SerializeField] float m_fragmentOffsetZ = -0.1f;
	#endregion

	#region Member Variables
	GameConfig.Rank m_rankInfo;
	int m_rankIndex;
	/// <summary>
	/// Decides in ClaimReward whether coins are granted and whether extra lives fly or the popup
	/// just closes.
	/// </summary>
	bool m_isConnected;
	#endregion

	/// <summary>
	/// Re-enables the claim button, which ClaimReward disables, so a reopened popup can be claimed
	/// again.
	/// </summary>
	private void UpdateRewardVisuals() {
		var button = m_buttonClaim.GetComponent<Button>();
		button.interactable = true;

		// The headline shows a 1-based rank, so rankIndex 0 displays as 1.
		m_rankReachedText.text = string.Format (Localizer.Instance.Resolve ("TID_RANK_REWARD_HEADLINE").translation, (m_rankIndex + 1));
		if (m_rankInfo.rewards != null && m_rankInfo.rewards.Count > 0) {

			// Slot i is shown only when reward i exists; with 2 rewards and 3 slots, slot 2 is
			// hidden. When there are no rewards and no coins, the slots are left as they were.
			for (int i = 0; i < m_rankRewardItems.Count; i++) {
				if (m_rankInfo.rewards.Count > i) {
					m_rankRewardItems[i].gameObject.SetActive(true);
					m_rankRewardItems[i].SetRankRewardInfo(m_rankInfo.rewards[i], PopupUtils.GetSpriteForRewardItemType(m_rankInfo.rewards[i].itemType));
				} else {
					m_rankRewardItems[i].gameObject.SetActive(false);
				}
			}

		} else if (m_rankInfo.coins > 0) {
			m_rankRewardItems[0].SetCoinReward (m_rankInfo.coins);
			m_rankRewardItems[1].gameObject.SetActive (false);
			m_rankRewardItems[2].gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Returns the first slot whose reward has this item type, or null when none matches; flying
	/// fragments for that type start from this slot.
	/// </summary>
	public Transform GetTransformForItemType(GameConfig.ItemTypes itemType) {
		for (int i = 0 ;i < m_rankRewardItems.Count;i++) {
			if (m_rankRewardItems[i].RewardInfo.itemType == itemType) {
				return m_rankRewardItems[i].transform;
			}
		}
		return null;
	}

    /// <summary>
    /// Only stores the data; it takes effect on the next UpdateView.
    /// </summary>
    public void UpdateModel(GameConfig.Rank rank, int rankIndex, bool isConnected)
    {
		m_rankInfo = rank;
		m_rankIndex = rankIndex;
		m_isConnected = isConnected;
	}

    protected override void UpdateView()
    {
        base.UpdateView();
		UpdateRewardVisuals ();
    }

    /// <summary>
    /// Plays the claim sound and sends StarTrackRankRewardPopupClosed each time the popup reaches
    /// the closed state.
    /// </summary>
    override protected void OnEnterClosed(FSM.State state)
    {
        base.OnEnterClosed(state);

		Fabric.EventManager.Instance.PostEvent("Play/UI/Reward/Claim");
		EventManager.SendSimpleEvent(Events.StarTrackRankRewardPopupClosed);
	}

	/// <summary>
	/// Reward i starts at i + 1 seconds, and only the last reward in the list has its final
	/// fragment marked last; passing true makes that fragment also play the background close
	/// animation.
	/// </summary>
	private void ClaimRewardInternalBoosters() {
		// Rewards

		float delayTime = 0;
		if (m_rankInfo.rewards != null && m_rankInfo.rewards.Count > 0) {

			for (int i = 0;i < m_rankInfo.rewards.Count;i++) {
				delayTime += 1.0f;
				CreateFlyingEffectPowerup(m_rankInfo.rewards[i].itemType, m_rankInfo.rewards[i].count, delayTime, (m_rankInfo.rewards.Count-1 == i), true);
			}
		}
	}

	/// <summary>
	/// Same timing as the booster path, but without the background close animation.
	/// </summary>
	private void ClaimRewardInternalLifes() {
		// Rewards

		float delayTime = 0;
		if (m_rankInfo.rewards != null && m_rankInfo.rewards.Count > 0) {

			for (int i = 0;i < m_rankInfo.rewards.Count;i++) {
				delayTime += 1.0f;
				CreateFlyingEffectPowerup(m_rankInfo.rewards[i].itemType, m_rankInfo.rewards[i].count, delayTime, (m_rankInfo.rewards.Count-1 == i), false);
			}
		}
	}

	/// <summary>
	/// Spawns one flight per coin, each 0.05 s after the previous one: 3 coins start at 0.05, 0.10
	/// and 0.15 s, and only the third is marked last.
	/// </summary>
	private void ClaimRewardInternalCoins() {
		// Coins

		float delayTime = 0;
		if (m_rankInfo.coins > 0) {

			for (int i= 0; i < m_rankInfo.coins;i++) {
				delayTime += 0.05f;
				CreateFlyingEffectCoins(1, delayTime, (m_rankInfo.coins-1 == i));
			}
		}
	}

	/// <summary>
	/// Spawns one fragment per unit of count from the matching reward slot. Fragment i waits
	/// delayTime + 0.25 * i, so 2 Prismatic at delay 1.0 leave at 1.0 and 1.25 s. Only the final
	/// fragment of a call made with lastFlightIndex set is marked last.
	/// </summary>
	private void CreateFlyingEffectPowerup(GameConfig.ItemTypes itemType, int count, float delayTime, bool lastFlightIndex = false, bool showCloseAnimation = false) {
		for (int i = 0; i < count; i++)
		{
			Vector3 fromPosition = GetTransformForItemType(itemType).position;
			string prefabName = "FlyingPowerup";
			var targetPosition = Vector3.zero;

			var prefab = PopupUtils.GetEffectPrefabForRewardItemType(itemType);
			var fragment = Object.Instantiate(prefab, fromPosition, Quaternion.identity) as GameObject;
			fragment.GetComponent<FlyingReward>().SetItemType(itemType);

			// Picks the booster image for the three booster types and the HUD life counter for
			// ExtraLife; any other type keeps Vector3.zero as its target.
			switch (itemType) {
			case GameConfig.ItemTypes.Prismatic:
				targetPosition = m_boosterFlyTargetPrismatic.transform.position;
				break;
			case GameConfig.ItemTypes.GoldenHammer:
				targetPosition = m_boosterFlyTargetGoldenHammer.transform.position;
				break;
			case GameConfig.ItemTypes.MidasTouch:
				targetPosition = m_boosterFlyTargetMidasTouch.transform.position;
				break;
			case GameConfig.ItemTypes.ExtraLife:
				targetPosition = PopupManager.Instance.HudTop.GetLifesCounterPosition();
				break;
			}

			// The last-flight flag is stored on the fragment itself, so the completion callback
			// can read it back.
			if ((i == count - 1) && lastFlightIndex) {
				fragment.GetComponent<FlyingReward>().SetLastFlying();
			}

			fragment.SetActive(true);
			fragment.name = prefabName;
			fragment.transform.position = fromPosition + (Vector3.forward* m_fragmentOffsetZ);

			Vector3 diff = targetPosition - (fragment.transform.position);
			// offset0 moves right by a random 25 to 100 percent of the horizontal distance;
			// offset1 moves right by the full distance and up by half the vertical distance.
			// Together they form the two middle points of the four-point path.
			Vector3 offset0 = Vector3.right * Mathf.Abs(diff.x) * Random.Range(0.25f, 1.0f);
			Vector3 offset1 = Vector3.right * Mathf.Abs(diff.x) + Vector3.up * (Mathf.Abs(diff.y) * 0.5f);
			
			Vector3[] movePath = {fragment.transform.position, fragment.transform.position + offset1, fragment.transform.position + offset0 , targetPosition};
			float moveTime = 0.5f;
			float extraDelay = 0.25f * i;
			
			// Start star targeting effect
			if (i == 1) {
				fragment.GetComponent<FlyingReward>().PlayEffectOnTarget(targetPosition, moveTime * 0.5f);
			}

			LeanTween.delayedCall(delayTime + extraDelay, () => {
				Fabric.EventManager.Instance.PostEvent ("Play/Game/Item/Group/StartFlyingToScore");
			});
			// On arrival, the item type stored on the fragment selects which target plays its
			// effect and increments its counter; extra lives only play the HUD life effect.
			LeanTween.move(fragment, movePath, moveTime).setEase(LeanTweenType.linear).setDelay(delayTime + extraDelay).setOnComplete(() => {

				switch (fragment.GetComponent<FlyingReward>().GetItemType()) {
				case GameConfig.ItemTypes.Prismatic:
					m_boosterFlyTargetPrismatic.PlayEffect();
					m_boosterFlyTargetPrismatic.IncreaseCounter();
					break;
				case GameConfig.ItemTypes.GoldenHammer:
					m_boosterFlyTargetGoldenHammer.PlayEffect();
					m_boosterFlyTargetGoldenHammer.IncreaseCounter();
					break;
				case GameConfig.ItemTypes.MidasTouch:
					m_boosterFlyTargetMidasTouch.PlayEffect();
					m_boosterFlyTargetMidasTouch.IncreaseCounter();
					break;
				case GameConfig.ItemTypes.ExtraLife:
					PopupManager.Instance.HudTop.PlayEffectsLife();
					break;
				}
				
				// Only the fragment marked last closes the popup, one second after it lands, so
				// earlier fragments can finish first.
				if (fragment.GetComponent<FlyingReward>().GetLastFlying()) {

					if (showCloseAnimation) {
						m_rewardsBackground.GetComponent<Animator>().Play("RankRewardPowerupBackgroundClose");
					}

					GameManager.Instance.DelayedCall(1.0f, Close);
				}
				
				Destroy(fragment);
			});
		}
	}

	/// <summary>
	/// Coins always start from slot 0, the slot SetCoinReward fills, and fly to the HUD coin
	/// counter.
	/// </summary>
	private void CreateFlyingEffectCoins(int count, float delayTime, bool lastFlightIndex = false) {
		for (int i = 0; i < count; i++)
		{
			Vector3 fromPosition = m_rankRewardItems[0].transform.position;
			string prefabName = "FlyingCoin";
			
			// Uses the fifth entry of the flying-reward prefab list for coins.
			var prefab = PuzzleData.Instance.m_flyingRewards[4];
			var fragment = (GameObject)Instantiate(prefab, fromPosition , Quaternion.identity);
			fragment.GetComponent<FlyingReward>().SetShowSecondaryEffect(false);
			
			if ((i == count - 1) && lastFlightIndex) {
				fragment.GetComponent<FlyingReward>().SetLastFlying();
			}
			
			fragment.SetActive(true);
			fragment.name = prefabName;
			fragment.transform.position = fromPosition + (Vector3.forward* m_fragmentOffsetZ);
			
			Vector3 toTarget = PopupManager.Instance.HudTop.GetCoinsCounterPosition();
			Vector3 diff = toTarget - (fragment.transform.position);
			// Unlike powerups, the random factor here ranges from -0.5 to 1.0, so the middle point
			// can land to the left of the start.
			Vector3 offset0 = Vector3.right * Mathf.Abs(diff.x) * Random.Range(-0.5f, 1.0f);
			Vector3 offset1 = Vector3.right * Mathf.Abs(diff.x) + Vector3.up * (Mathf.Abs(diff.y) * 0.5f);
			
			Vector3[] movePath = {fragment.transform.position, fragment.transform.position + offset1, fragment.transform.position + offset0 , toTarget};
			float moveTime = 0.5f;
			float extraDelay = 0.1f * i;
			
			// Start star targeting effect
			if (i == 1) {
				fragment.GetComponent<FlyingReward>().PlayEffectOnTarget(toTarget, moveTime * 0.5f);
			}

			LeanTween.delayedCall(delayTime + extraDelay, () => {
				Fabric.EventManager.Instance.PostEvent ("Play/Game/Item/Group/StartFlyingToScore");
			});
			LeanTween.move(fragment, movePath, moveTime).setEase(LeanTweenType.linear).setDelay(delayTime + extraDelay).setOnComplete(() => {

				PopupManager.Instance.HudTop.PlayEffectsCoin();
				
				if (fragment.GetComponent<FlyingReward>().GetLastFlying()) {
					GameManager.Instance.DelayedCall(1.0f, Close);
				}
				
				Destroy(fragment);
			});
		}
	}

	/// <summary>
	/// Disabling the button before granting keeps OnBackButtonPress from claiming twice.
	/// </summary>
	public void ClaimReward()
	{
		GameAnalytics.StarTrackRankAchieved (m_rankInfo, m_rankIndex);
		Fabric.EventManager.Instance.PostEvent("Play/UI/Reward/Claim");

        var button = m_buttonClaim.GetComponent<Button>();
        button.interactable = false;

        ButtonClickSound();

		if (m_rankInfo.rewards != null && m_rankInfo.rewards.Count > 0) {

			int lifesCount = 0;

			// Every reward is given through ProsessGiveItem; only non-life rewards are also logged
			// as an inventory gain, and extra lives are counted to choose the animation.
			for (int i = 0;i < m_rankInfo.rewards.Count;i++) {
				if (m_rankInfo.rewards[i].itemType == GameConfig.ItemTypes.ExtraLife) {
					lifesCount++;
					GameManager.Instance.ProsessGiveItem(m_rankInfo.rewards[i].itemType, m_rankInfo.rewards[i].count, false);
				}
				else {
					GameManager.Instance.ProsessGiveItem(m_rankInfo.rewards[i].itemType, m_rankInfo.rewards[i].count, false);
					GameAnalytics.InventoryGain (m_rankInfo.rewards[i].itemType.ToString (), string.Empty, 0, m_rankInfo.rewards[i].count, 0, "rank");
				}
			}

			// With no lives, the boosters fly after the background animation. With lives, they fly
			// only when connected; otherwise the popup closes at once, because the items were
			// already given above.
			if (lifesCount == 0) {
				StartCoroutine( ClaimRewardWithAnimation());
			} else {
				if (m_isConnected) {
					ClaimRewardInternalLifes();
				}
				else {
					Close();
				}
			}
		}
		else if (m_isConnected && m_rankInfo.coins > 0) {
			Inventory.Instance.HardCoinsCount += m_rankInfo.coins;
			ClaimRewardInternalCoins();
		}
		else {
			Close();
		}
	}

	/// <summary>
	/// Plays the background animation and waits one second before the booster flights are spawned.
	/// </summary>
	IEnumerator ClaimRewardWithAnimation() {
		m_rewardsBackground.GetComponent<Animator>().Play("RankRewardPowerupBackground");
		yield return new WaitForSeconds(1.0f);
		ClaimRewardInternalBoosters();
	}

    public override void OnBackButtonPress()
    {
        // Back claims only while the button is still interactable, so a claim already in progress
        // is not repeated.
        if (m_buttonClaim.GetComponent<Button>().interactable) ClaimReward();
    }
}
