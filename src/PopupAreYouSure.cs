using UnityEngine;
using UnityEngine.UI;

// Escape on the map: leave the game or stay.
public class PopupAreYouSure : PopupBase
{
    [SerializeField]
    private Text m_text = null;

    protected override void UpdateView()
    {
        m_text.text = Localizer.Instance.Resolve("TID_ARE_YOU_SURE_QUIT").translation;
    }

    public void OnYes()
    {
        Application.Quit();
    }

    public void OnNo()
    {
        Close();
    }
}
