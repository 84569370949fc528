using System;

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
        SendHearts
    }

    private MessagesMode m_mode;
    private string m_source;

    public void UpdateModel(MessagesMode mode, string source)
    {
        m_mode = mode;
        m_source = source;
    }

    public static void SendFacebookRequest(string[] recipientIds, FacebookRequestType type)
    {
        throw new NotImplementedException();
    }
}
