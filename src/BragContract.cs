public class BragContract
{
    public long messageId;
    public string level;
    public string opponentId;
    public int opponentScore;

    public static BragContract FromMailboxMessage(MailboxManager.MailboxMessage message)
    {
        return new BragContract()
        {
            messageId = message.messageId,
            level = message.level,
            opponentId = message.senderId,
            opponentScore = message.score
        };
    }
}
