public static class MapMeltedorScene
{
    public static void Build()
    {
    }
}
