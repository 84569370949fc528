public class SocialNetworkEvent
{
    public bool IsSuccess { get; set; }
    public string Error { get; set; }
}
