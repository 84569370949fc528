/*
 * Undo popup whose price label is filled once in Start from the hard-coin price configured for the
 * Undo item.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupUndo : PopupBase
{
	#region Inspector Variables

	[SerializeField] Text m_price; 
    [SerializeField] Text m_time; 
	#endregion

	#region Member Variables

	System.Action m_onUndosNotRefilled;
	System.Action m_onUndosRefilled;
    int m_prevSeconds = -1;
	#endregion

	#region Callbacks

	void Start()
	{
		var item = GameConfig.Instance.GetItemProductInfoByItemType(GameConfig.ItemTypes.Undo);
		// Concatenating with string.Empty turns the integer price into the label text.
		m_price.text = string.Empty+item.priceHardCoins;
	}

    #endregion

    #region Buttons

    public override void OnBackButtonPress()
    {
  
    }

    protected override void UpdateView()
    {
         
    }

    public void OnPurchaseClicked()
    {
    }

    public void RefillUndosForFree()
    {
    }
	#endregion
}
