using UnityEngine;
using UnityEngine.UI;

public class MuteButton : MonoBehaviour
{
    [SerializeField] private bool m_isSfx = false;
    [SerializeField] private GameObject m_iconOff = null;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(Toggle);
    }

    private bool IsOn
    {
        get { return m_isSfx ? AudioManager.Instance.IsSfxOn() : AudioManager.Instance.IsMusicOn(); }
    }

    public void Toggle()
    {
        if (m_isSfx)
        {
            AudioManager.Instance.ToggleSfx();
        }
        else
        {
            AudioManager.Instance.ToggleMusic();
        }
        GameAnalytics.SettingsChanged(m_isSfx ? "sfx" : "music", IsOn ? "on" : "off");
        Refresh();
    }

    public void Refresh()
    {
        m_iconOff.SetActive(!IsOn);
    }
}
