public static class SdkSamplesScene
{
    public static void Build()
    {
    }
}
