using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// On the level popups of a treasure-hunt level: the time left to play it, counting down each second.
public class LevelExpiresCountdown : MonoBehaviour
{
    [SerializeField]
    private Text m_text = null;

    private int m_levelNumber;

    public void UpdateModel(int levelNumber)
    {
        m_levelNumber = levelNumber;
    }

    public void StartCountdown()
    {
        StopAllCoroutines();
        StartCoroutine(Countdown());
    }

    private IEnumerator Countdown()
    {
        while (true)
        {
            int seconds = Mathf.Max(0, SingletonMonoBehaviour<GameManager>.Instance.LevelSecondsLeft(m_levelNumber, 1));
            m_text.text = string.Format(Localizer.Instance.Resolve("TID_LEVEL_EXPIRES").translation, string.Format("{0}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60));
            yield return new WaitForSeconds(1f);
        }
    }
}
