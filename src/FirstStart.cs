/*
 * Runs at launch. When a visible curtain sprite is assigned, it keeps this object alive across
 * scene loads and fades the curtain once the game-manager scene reports it has loaded; otherwise
 * it shows the popup overlay curtain. The callback given to CoppaCheck.Present starts level 0 on
 * the first launch and opens the map after that.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FirstStart : MonoBehaviour
{
    public SpriteRenderer m_curtain = null;
    public float m_time = 0.5f;

    // Start is called before the first frame update.
    void Start()
    {
        if (m_curtain && m_curtain.gameObject.activeInHierarchy)
        {
            DontDestroyOnLoad(gameObject);
            EventManager.Connect(Events.GameManagerSceneLoaded, OnGameManagerSceneLoaded);
        }
        else
        {
            //ShowOverlayCurtain
            SingletonMonoBehaviour<PopupManager>.Instance.ShowOverlayCurtain(true);
        }

        new CoppaCheck().Present(() => {
        // The stored FirstTimeStart defaults to 1 when the key is absent, so only the first run
        // takes this branch. The flag is cleared before the level starts.
        if (PlayerPrefs.GetInt("FirstTimeStart", 1) == 1)
        {
            PlayerPrefs.SetInt("FirstTimeStart", 0);
            SingletonMonoBehaviour<GameManager>.Instance.StartLevel(0);
        }
        else
        {
            SingletonMonoBehaviour<GameManager>.Instance.GoToMap();
        }
        });
    }

    private void OnGameManagerSceneLoaded()
    {
        GameAnalytics.MeasureGameStarTime();
        // Disconnecting here means the fade and the timing event run only once, even if the event
        // fires again.
        EventManager.Disconnect(Events.GameManagerSceneLoaded, OnGameManagerSceneLoaded);
        LeanTween.alpha(m_curtain.gameObject, 0f, m_time).setOnComplete(() => 
        {
            if (m_curtain && m_curtain.gameObject.activeInHierarchy && !Application.isEditor)
            {
                Destroy(m_curtain.sprite);
                Resources.UnloadUnusedAssets();
            }
            Destroy(gameObject);
        });
    }
}
