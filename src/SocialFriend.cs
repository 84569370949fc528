public class SocialFriend
{
    public string Id { get; set; }
    public string SocialId { get; set; }
    public string Name { get; set; }
    public string AvatarUrl { get; set; }
    public bool AlreadyPlaying { get; set; }
    public SocialEnums.Network Provider { get; set; }
}
