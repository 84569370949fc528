using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

// The row prefabs PopupMessages lists: the child objects their code reads; their buttons start hidden (the row's FSM shows them).
public static class MailboxRows
{
    public static void Wire(PopupMessages popup)
    {
        SceneBuilder.Set(popup, "m_messageItemPrefab", Row<MessageItem>("m_buttonAccept", "Accept", "m_buttonSend", "Send", "m_buttonGiftBack", "Gift back"));
        SceneBuilder.Set(popup, "m_messageBragItemPrefab", Row<MessageBragItem>("m_buttonAcceptBrag", "Play", "m_buttonDeclineBrag", "Decline"));
        SceneBuilder.Set(popup, "m_heartRequestItemPrefab", Row<HeartRequestItem>());
    }

    static T Row<T>(params string[] buttons) where T : Component
    {
        GameObject prefab = Engine.Prefab(typeof(T).Name);
        prefab.AddComponent<RectTransform>();
        T row = SceneBuilder.AutoWire(prefab.AddComponent<T>());
        for (int i = 0; i < buttons.Length; i += 2)
        {
            Transform button = ((Component)SceneBuilder.Get(row, buttons[i])).transform;
            SceneBuilder.Add<Text>("Label", button).text = buttons[i + 1];
            button.gameObject.SetActive(false);
            ((GameObject)SceneBuilder.Get(row, "m_waiting")).SetActive(false);
        }
        return row;
    }
}
