using UnityEngine;
using UnityEngine.UI;

public class PopupAlbumGiveaway : PopupBase
{
    [SerializeField] private Text m_code = null;
    [SerializeField] private Button m_buttonClaim = null;

    protected override void UpdateView()
    {
        base.UpdateView();
        m_code.text = GiftCodeHandler.Instance.Code;
        m_buttonClaim.gameObject.SetActive(m_code.text.Length == 0);
    }

    public void OnClaim()
    {
        m_buttonClaim.interactable = false;
        GiftCodeHandler.Instance.Redeem((error, code) =>
        {
            m_buttonClaim.interactable = true;
            if (error != GameRequestError.Ok)
            {
                HandleGenericError(error.ToString());
                return;
            }
            UpdateView();
        });
    }
}
