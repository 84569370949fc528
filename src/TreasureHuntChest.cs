/*
 * A map chest that opens once per level index and remembers that in PlayerPrefs. On load an opened
 * chest replays its cover opening and shows its stars; a tap first opens it, or later bounces it,
 * and after a short delay the level is started from branch 1, through the out-of-hearts popup when
 * no lives are left. LightUpStars animates newly earned stars, and the ShowGem methods reset the
 * chest and open it on a fixed gem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreasureHuntChest : MapClickableObject 
{
	public static readonly string KeyPrefixTreasureChestStatus = "TreasureChestStatus"; 

	[SerializeField] private int m_levelIndex;
	[SerializeField] private Animator m_treasureChestStars;
	[SerializeField] private List<MapStar> m_stars = new List<MapStar>();
	[SerializeField] private Animator m_treasureChest;
	[SerializeField] private List<GameObject> m_gems;
	[SerializeField] private Animation m_chestCover;
	[SerializeField] private GameObject m_fxNotTapped;
	[SerializeField] private GameObject m_fxChestFoundFirstTime;

	public int LevelIndex { get { return m_levelIndex; } }
	private bool m_isOpened;
	/// <summary>
	/// The key combines the prefix, branch 1's DataKey and the level index; only its presence is
	/// checked, not the stored value.
	/// </summary>
	private string ChestKey { get { return KeyPrefixTreasureChestStatus + GameManager.Instance.Branches[1].DataKey + m_levelIndex; } } 

	#region Unity cycle

	void Awake()
	{
		m_isOpened = PlayerPrefs.HasKey(ChestKey);

		if (m_isOpened)
		{
			// The level index doubles as the gem index, so m_gems needs an entry for it; opening
			// also runs the bounce of ChestTapped.
			OpenChestCover(m_levelIndex);
		}
	}

	protected override void Start()
	{
		base.Start();

		if (m_isOpened)
		{
			UpdateStars();
		}
	}

	#endregion

	#region Level Input
	protected override void ProcessLevelInput()
	{
		// Map input stays blocked until the delayed call re-enables it.
		MapManager.Instance.IsInputAllowed = false;

		float delaySec = 0f;

		if (m_isOpened)
		{
			ChestTapped();
			delaySec = 0.5f;
			Fabric.EventManager.Instance.PostEvent("Play/Map/Level/Select");
		}
		else
		{
			m_isOpened = true;
			OpenChestCover(m_levelIndex);
			PlayerPrefs.SetInt(ChestKey, 1);
			delaySec = 1f;
		}

		// The delay is 0.5 s for a bounce and 1 s for a first opening.
		LeanTween.delayedCall(delaySec, () => 
		{
			MapManager.Instance.IsInputAllowed = true;
			GameManager.Instance.SetCurrentLevelsBranchIndex(1);
			MapScroller.Instance.SaveCameraPosition();
			
			if (Inventory.Instance.LivesCount > 0)
			{
				PopupManager.ShowPopupsForStartingLevel(m_levelIndex);
			}
			else
			{
				// The popup's mode and callbacks are set before Open: continue starts the level,
				// closing shows pending notifications.
				PopupManager.Instance.GetPopup<PopupOutOfHearts>().UpdateMode(PopupOutOfHearts.Mode.OutOfHearts);
				PopupManager.Instance.GetPopup<PopupOutOfHearts>().UpdateModel(continueAction: () => 
				{
					PopupManager.ShowPopupsForStartingLevel(m_levelIndex);
				}, mainActionCloseOnly: () =>
				{
					PopupManager.ShowPopupNotifications();
				});

				PopupManager.Instance.GetPopup<PopupOutOfHearts>().Open();
			}
		});
	}
	#endregion

	#region Map notifications
	public IEnumerator LightUpStars(MapEventLevelCompleted mapEvent)
	{
		const float DELAY = 0.5f;
		yield return new WaitForSeconds(DELAY);

		// A star lights only when newly crossed: previous 1 and current 3 light the second and
		// third. The waits total 1.7 s whatever the counts.
		if (mapEvent.m_previousStars < 1 && mapEvent.CurrentStars >= 1)
		{
			LightUpStar(m_stars[0]);
		}
		yield return new WaitForSeconds(0.35f);

		if (mapEvent.m_previousStars < 2 && mapEvent.CurrentStars >= 2)
		{
			LightUpStar(m_stars[1]);
		}
		yield return new WaitForSeconds(0.35f);

		if (mapEvent.m_previousStars < 3 && mapEvent.CurrentStars >= 3)
		{
			LightUpStar(m_stars[2]);
		}

		yield return new WaitForSeconds(DELAY);
	}

	private void LightUpStar(MapStar star)
	{
		Fabric.EventManager.Instance.PostEvent("Play/Map/StarGiven");
		star.SetStarFull();
		star.ShowParticleEffect();
	}
	#endregion

	private void UpdateStars()
	{
		// While a completed-level event for this chest is pending on branch 1, the previous star
		// count is shown, leaving the new stars for LightUpStars.
		var mapEvent = GameManager.Instance.CurrentLevelsBranchIndex == 1
								? GameManager.Instance.MapEvents.Find(e => e is MapEventLevelCompleted && (e as MapEventLevelCompleted).m_levelIndex == m_levelIndex)
								: null;

		int levelStars = mapEvent == null 
								? GameProgress.Instance.GetLevelStars(GameManager.Instance.Branches[1].GetLevelDataNameByLevelIndex(m_levelIndex))
								: (mapEvent as MapEventLevelCompleted).m_previousStars;

		// Star i is full when levelStars exceeds i: 2 fills the first two and empties the third.
		if (levelStars > 0)
		{
			m_stars[0].SetStarFull();
		}
		else
		{
			m_stars[0].SetStarEmpty();
		}

		if (levelStars > 1)
		{
			m_stars[1].SetStarFull();
		}
		else
		{
			m_stars[1].SetStarEmpty();
		}

		if (levelStars > 2)
		{
			m_stars[2].SetStarFull();
		}
		else
		{
			m_stars[2].SetStarEmpty();
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	#region Show Gem Paths
	private void ShowGemViolet()
	{
		ResetChest();
		OpenChestCover(0);
	}
	
	private void ShowGemRed()
	{
		ResetChest();
		OpenChestCover(1);
	}
	
	private void ShowGemGreen()
	{
		ResetChest();
		OpenChestCover(2);
	}
	
	private void ShowGemYellow()
	{
		ResetChest();
		OpenChestCover(3);
	}
	
	private void ShowGemBlue()
	{
		ResetChest();
		OpenChestCover(4);
	}
	#endregion
	
	private void ResetChest()
	{
		ResetGems();
		ResetCover();
	}

	private void ResetGems()
	{
		for (int i = 0; i < m_gems.Count; i++)
		{
			m_gems[i].SetActive(false);
		}
	}

	private void ChestTapped()
	{
		const float MOVE_DOWN_TIME = 0.1f;
		const float SHIFT_HEIGHT = 0.15f;
		const float JUMP_TIME = 0.15f;
		const float JUMP_UP_HEIGHT = 0.6f;

		// Three chained tweens, each reading the position when it starts: from y, down to y-0.15,
		// up to y+0.45, then back to y.
		LeanTween.moveY(gameObject, transform.position.y - SHIFT_HEIGHT, MOVE_DOWN_TIME).setOnComplete(() => 
		{
			LeanTween.moveY(gameObject, transform.position.y + JUMP_UP_HEIGHT, JUMP_TIME)
				.setEase(LeanTweenType.easeOutSine)
				.setOnComplete(() =>
				{
					LeanTween.moveY(gameObject, transform.position.y - JUMP_UP_HEIGHT + SHIFT_HEIGHT, JUMP_TIME)
						.setEase(LeanTweenType.easeInSine);
				});
		});
	}

	private void ResetCover()
	{
		m_treasureChestStars.Play("TreasureChestStarsDeactive1");
		m_fxNotTapped.SetActive(true);
		// Stopping the clip leaves the cover where it was, so its rotation is zeroed to close it.
		m_chestCover.Stop("TreasureHuntChestCoverOpen1");
		m_chestCover.transform.localEulerAngles = Vector3.zero;
		m_fxChestFoundFirstTime.SetActive(false);
	}

	private void OpenChestCover(int gemIndex)
	{
		ChestTapped();

		m_chestCover.Play("TreasureHuntChestCoverOpen1");
		m_fxNotTapped.SetActive(false);
		m_gems[gemIndex].SetActive(true);
		m_treasureChestStars.Play("TreasureChestStarsAppear1");
		m_fxChestFoundFirstTime.SetActive(true);
	}
}
