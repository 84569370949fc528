using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PopupMessages : PopupBase
{
    public enum MessagesMode
    {
        Inbox,
        RequestHearts,
        SendHearts
    }

    public enum FacebookRequestType
    {
        SendHearts,
        RequestHearts
    }

    [SerializeField]
    private Text m_title;
    [SerializeField]
    private Text m_emptyText;
    [SerializeField]
    private Transform m_content;
    [SerializeField]
    private Button m_buttonSend;
    [SerializeField]
    private MessageItem m_messageItemPrefab;
    [SerializeField]
    private MessageBragItem m_messageBragItemPrefab;
    [SerializeField]
    private HeartRequestItem m_heartRequestItemPrefab;

    private MessagesMode m_mode;
    private string m_source;
    private List<HeartRequestItem> m_friendItems = new List<HeartRequestItem>();

    public void UpdateModel(MessagesMode mode, string source)
    {
        m_mode = mode;
        m_source = source;
    }

    protected override void UpdateView()
    {
        m_title.text = Localizer.Instance.Resolve("TID_MESSAGES_" + m_mode.ToString().ToUpper()).translation;
        m_buttonSend.gameObject.SetActive(m_mode != MessagesMode.Inbox);
        FillRows();
        if (m_mode == MessagesMode.Inbox && SocialFriends.Instance.CurrentSocialNetwork != SocialEnums.Network.Dummy)
        {
            GameClient.Instance.PlayerStatus((error, status) =>
            {
                if (error == GameRequestError.Ok && IsOpened() && m_mode == MessagesMode.Inbox)
                {
                    FillRows();
                }
            });
        }
    }

    public void OnSend()
    {
        string[] ids = m_friendItems.Where(i => i.IsSelected()).Select(i => i.GetSocialId()).ToArray();
        if (ids.Length == 0)
        {
            return;
        }
        bool send = m_mode == MessagesMode.SendHearts;
        foreach (string id in ids)
        {
            GameClient.Instance.MessageFriend(id, send ? MailboxManager.MESSAGE_TYPE_SEND_HEART : MailboxManager.MESSAGE_TYPE_REQUEST_HEART, 1, string.Empty, (error, data) =>
            {
                if (error != GameRequestError.Ok)
                {
                    HandleGenericError(error.ToString());
                }
            });
        }
        SendFacebookRequest(ids, send ? FacebookRequestType.SendHearts : FacebookRequestType.RequestHearts);
        GameAnalytics.SocialNetworkRequestSent(ids, send ? "send_heart" : "ask_heart", false, m_source);
        Close();
    }

    public void OnSelectAll()
    {
        bool select = m_friendItems.Exists(i => !i.IsSelected());
        m_friendItems.ForEach(i => { if (select) i.Select(); else i.Unselect(); });
    }

    public static void SendFacebookRequest(string[] recipientIds, FacebookRequestType type)
    {
        FB.AppRequest(Localizer.Instance.Resolve("TID_FB_REQUEST_" + type.ToString().ToUpper()).translation, recipientIds, result => { });
    }

    private void FillRows()
    {
        foreach (Transform row in m_content)
        {
            row.gameObject.SetActive(false);
            Destroy(row.gameObject);
        }
        m_friendItems.Clear();
        int count = 0;
        if (m_mode == MessagesMode.Inbox)
        {
            foreach (MailboxManager.MailboxMessage message in MailboxManager.Instance.Inbox)
            {
                if (message.messageType == MailboxManager.MESSAGE_TYPE_LEVEL_BRAGGING)
                {
                    Row(m_messageBragItemPrefab).SetData(message);
                }
                else
                {
                    Row(m_messageItemPrefab).SetData(message);
                }
                count++;
            }
        }
        else if (SocialFriends.Instance.AllFriends != null)
        {
            foreach (SocialFriend friend in SocialFriends.Instance.AllFriends)
            {
                HeartRequestItem item = Row(m_heartRequestItemPrefab);
                item.SetData(friend, null, null);
                m_friendItems.Add(item);
                count++;
            }
        }
        m_emptyText.text = count == 0 ? Localizer.Instance.Resolve("TID_MESSAGES_EMPTY").translation : string.Empty;
    }

    private T Row<T>(T prefab) where T : Component
    {
        T row = Instantiate(prefab);
        row.transform.SetParent(m_content, false);
        return row;
    }
}
