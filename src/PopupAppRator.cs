using UnityEngine;

public class PopupAppRator : PopupBase
{
    [SerializeField] private string m_storeUrl = "market://details?id=com.cytavik.loverocks";

    public void OnRate()
    {
        GameProgress.Instance.SetAppRaterShown();
        GameAnalytics.AppraterResult("rate");
        Application.OpenURL(m_storeUrl);
        Close();
    }

    public void OnFeedback()
    {
        GameAnalytics.AppraterResult("feedback");
        Close(() => PopupManager.Instance.GetPopup<PopupFeedback>().Open());
    }

    public void OnLater()
    {
        GameProgress.Instance.PostponeAppRater();
        GameAnalytics.AppraterResult("later");
        Close();
    }

    public override void OnBackButtonPress()
    {
        OnLater();
    }
}
