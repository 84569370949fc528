using System;
using UnityEngine;

// The album giveaway: once the player reaches its level, the server hands out a code for this install.
public class GiftCodeHandler : SingletonMonoBehaviour<GiftCodeHandler, SingletonPolicyDontDestroy>
{
    public const string KeyInstallId = "InstallId";
    public const string KeyCode = "GiftCode";
    public const string KeyDialogShown = "GiftCodeDialogShown";

    [SerializeField]
    private int m_codeType = 1;
    [SerializeField]
    private int m_dialogLevelIndex = 4;

    public int CodeType { get { return m_codeType; } }

    // The code already redeemed on this install, or empty.
    public string Code { get { return PlayerPrefs.GetString(KeyCode, string.Empty); } }

    private static string InstallId
    {
        get
        {
            if (!PlayerPrefs.HasKey(KeyInstallId))
            {
                PlayerPrefs.SetString(KeyInstallId, Guid.NewGuid().ToString("N"));
            }
            return PlayerPrefs.GetString(KeyInstallId);
        }
    }

    // Once, when the level of the giveaway unlocks.
    public bool HasToShowGiftCodeDialog(int levelIndex)
    {
        if (levelIndex < m_dialogLevelIndex || PlayerPrefs.HasKey(KeyDialogShown))
        {
            return false;
        }
        PlayerPrefs.SetInt(KeyDialogShown, 1);
        PlayerPrefs.Save();
        return true;
    }

    public bool ShouldShowSettingsClaimButton()
    {
        return SingletonMonoBehaviour<GameProgress>.Instance.LastLevelIndex >= m_dialogLevelIndex;
    }

    // Gives the install's code: the saved one, or the server's answer, which is kept.
    public void Redeem(Action<GameRequestError, string> onDone)
    {
        if (Code.Length > 0)
        {
            onDone(GameRequestError.Ok, Code);
            return;
        }
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        SingletonMonoBehaviour<GameClient>.Instance.GiftCode(m_codeType, InstallId, now, (GameRequestError error, srv.GiftCodeResponse response) =>
        {
            if (error == GameRequestError.Ok)
            {
                PlayerPrefs.SetString(KeyCode, response.code);
                PlayerPrefs.Save();
                GameAnalytics.GiftCodeRedeemed();
            }
            onDone(error, Code.Length > 0 ? Code : null);
        });
    }
}
