using UnityEngine;
using UnityEngine.UI;

public class PopupExtraBoosterOrTurns : PopupBase
{
	// 
	// serialize fields
	//

	[SerializeField]
	private Text m_discountValue;
	[SerializeField]
	private Text m_makeLevelEasierWithBoosters;
	[SerializeField]
	private Image m_boosterImage;
	[SerializeField]
	private Text m_priceText;

	//
	// properties
	//

	private int m_discountLevelIndex;
	private PuzzleData.BoosterId m_boosterId;
	private int m_price;
	private string m_productId;

	public PopupExtraBoosterOrTurns()
	{
	}

	//
	// public
	//

	public bool UpdateModel(int discountLevelIndex, bool force = false)
	{
		m_discountLevelIndex = discountLevelIndex;

		Inventory inventory = SingletonMonoBehaviour<Inventory, SingletonPolicyDontDestroy>.Instance;

		// in case player already has maxium possible prismatic and golden hammer not reason to show this popup
		if (inventory.GetCountOfGoldenHammers() > 0 && inventory.GetCountOfPrismatics() > 0 && !force)
		{
			return false;
		}

		LevelData.LevelType levelType = SingletonMonoBehaviour<GameManager>.Instance.Levels[SingletonMonoBehaviour<GameManager>.Instance.CurrentLevelIndex].m_type;
		m_boosterId = levelType == LevelData.LevelType.Classic ? PuzzleData.BoosterId.Prismatic : PuzzleData.BoosterId.GoldenHammer;

		// if player already has prismatic and level type is classic not reason to show this popup
		if (m_boosterId.Equals(PuzzleData.BoosterId.Prismatic) && inventory.GetCountOfPrismatics() > 0 && !force)
		{
			return false;
		}

		// if player already has golden hammer and level type is fantasy - no reason to show this popup
		if (m_boosterId.Equals(PuzzleData.BoosterId.GoldenHammer) && inventory.GetCountOfGoldenHammers() > 0 && !force)
		{
			return false;
		}

		float price = SingletonMonoBehaviour<GameConfig, SingletonPolicyDontDestroy>.Instance.BoosterPrice(m_boosterId);
		float discountValue = 1.0f - SingletonMonoBehaviour<GameConfig, SingletonPolicyDontDestroy>.Instance.DiscountValueByDiscountLevelIndex(m_discountLevelIndex);
		m_price = (int)(price * discountValue);

		m_productId = SingletonMonoBehaviour<GameConfig, SingletonPolicyDontDestroy>.Instance.GetItemProductInfoByBoosterId(m_boosterId).itemProductId;

		// check whether level has tutorial - if yes no reset after getting booster needed
		bool allowed = SingletonMonoBehaviour<GameManager>.Instance.IsBoosterAllowed(m_boosterId) &&
			!SingletonMonoBehaviour<GameManager>.Instance.IsLevelHasTutorial(SingletonMonoBehaviour<GameManager>.Instance.CurrentLevelIndex);

		// game analytics
		if (allowed)
		{
			GameAnalytics.DiscountOffered(m_productId, discountLevelIndex);
		}

		return allowed;
	}

	protected override void UpdateView()
	{
		base.UpdateView();

		m_discountValue.text = "-" + ((int)(SingletonMonoBehaviour<GameConfig, SingletonPolicyDontDestroy>.Instance.DiscountValueByDiscountLevelIndex(m_discountLevelIndex) * 100)).ToString() + "%";
		m_priceText.text = m_price.ToString();

		string text = SingletonMonoBehaviour<Localizer>.Instance.Resolve("TID_DESCR_MAKE_LEVEL_EASIER_WITH_BOOSTERS").translation;
		m_makeLevelEasierWithBoosters.text = string.Format(text, PopupUtils.GetBoosterNameById(m_boosterId));

		m_boosterImage.sprite = PopupUtils.GetBoosterSpriteById(m_boosterId);
	}

	//
	// buttons
	//

	public void OnBuy()
	{
		Buy(m_price, m_productId, m_discountLevelIndex,
			() =>
			{
				// onNotEnoughCoins
				HandleNotEnoughCoins(m_price, () =>
				{
					SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupBuyBooster>().UpdateModel(m_boosterId);
					SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupBuyBooster>().Open();
				});
			},
			() =>
			{
				// onSuccess
				Close(() =>
				{
					LevelManager.Instance.UseBooster(m_boosterId, false);
				});
			},
			(string err) =>
			{
				// onError
				HandleGenericError(err);
			});
	}

}
