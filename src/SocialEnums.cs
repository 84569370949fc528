public static class SocialEnums
{
    public enum Network
    {
        Facebook,
        Milenor,
        Dummy
    }

    public enum NetworkStatus
    {
        Disconnected,
        Connected
    }
}
