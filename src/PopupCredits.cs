using UnityEngine;
using UnityEngine.UI;

public class PopupCredits : PopupBase
{
    [SerializeField] private Text m_text = null;

    protected override void UpdateView()
    {
        base.UpdateView();
        m_text.text = Localizer.Instance.Resolve("TID_CREDITS").translation;
    }
}
