using UnityEngine;
using UnityEngine.UI;

public class DebugNetworkPanel : MonoBehaviour
{
    [SerializeField] private InputField m_serverUrl = null;
    [SerializeField] private Text m_status = null;

    private string m_lastResult = string.Empty;

    private void OnEnable()
    {
        m_serverUrl.text = GameClient.GameServerUrl;
    }

    private void Update()
    {
        m_status.text = "Server: " + GameClient.GameServerUrl + "\nToken: " + GameClient.Instance.AccessToken + "\nStatus: " + m_lastResult;
    }

    public void OnApplyServerUrl()
    {
        PlayerPrefs.SetString(GameClient.SERVER_URL_KEY, m_serverUrl.text);
        OnPing();
    }

    public void OnPing()
    {
        m_lastResult = "...";
        GameClient.Instance.PlayerStatus((err, data) => m_lastResult = err.ToString());
    }
}
