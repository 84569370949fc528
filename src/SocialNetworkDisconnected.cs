public class SocialNetworkDisconnected : SocialNetworkEvent
{
}
