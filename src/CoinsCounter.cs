using UnityEngine;
using UnityEngine.UI;

// The HUD's coin counter: the wallet as the player status last set it; it holds still while frozen.
[RequireComponent(typeof(Text))]
public class CoinsCounter : MonoBehaviour
{
    private Text m_text;
    private bool m_isFrozen;

    void Awake()
    {
        m_text = GetComponent<Text>();
        EventManager.Connect(Events.CoinsCounterFreeze, Freeze);
        EventManager.Connect(Events.CoinsCounterUnfreeze, Unfreeze);
    }

    void OnDestroy()
    {
        EventManager.Disconnect(Events.CoinsCounterFreeze, Freeze);
        EventManager.Disconnect(Events.CoinsCounterUnfreeze, Unfreeze);
    }

    void Freeze()
    {
        m_isFrozen = true;
    }

    void Unfreeze()
    {
        m_isFrozen = false;
    }

    void Update()
    {
        if (!m_isFrozen)
        {
            m_text.text = SingletonMonoBehaviour<Inventory>.Instance.HardCoinsCount.ToString();
        }
    }
}
