using UnityEngine;
using UnityEngine.UI;

public class PromoPackButton : MonoBehaviour
{
    [SerializeField]
    private Text m_timeLeft = null;

    public void Refresh()
    {
        PromoPackManager manager = PromoPackManager.Instance;
        bool show = manager.IsCurrentPackReady && manager.IsCurrentPackStarted && manager.Config.showButtonOnMap;
        gameObject.SetActive(show);
        if (show)
        {
            m_timeLeft.text = manager.TimeLeft;
        }
    }

    public void OnClick()
    {
        SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupPromoPack>().Open();
    }
}
