public class SocialFriendsRefreshed : SocialNetworkEvent
{
}
