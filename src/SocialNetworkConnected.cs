public class SocialNetworkConnected : SocialNetworkEvent
{
}
