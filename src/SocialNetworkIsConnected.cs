public class SocialNetworkIsConnected : SocialNetworkEvent
{
}
