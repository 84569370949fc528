using System.Collections.Generic;

public abstract class SocialFriendsProviderBase
{
    public virtual List<SocialFriend> Friends { get; protected set; }
}
