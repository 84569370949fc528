using UnityEngine.StandIn;

// The scenes of the build settings, built in code (no Unity scene files exist).
public static class Scenes
{
    public const string Boot = "Boot";
    public const string SdkSamples = "SdkSamples";

    public static void RegisterAll()
    {
        Engine.RegisterScene(Boot, BootScene.Build);
        Engine.RegisterScene(GameManager.MAP_SCENE_NAME, MapMeltedorScene.Build);
        Engine.RegisterScene(GameManager.LEVEL_SCENE_NAME, GameLevelScene.Build);
        Engine.RegisterScene(SdkSamples, SdkSamplesScene.Build);
        Engine.RegisterScene(MapMeltedorScene.Worlds[0], () => MapMeltedorScene.BuildWorld(0));
        Engine.RegisterScene(MapMeltedorScene.Worlds[1], () => MapMeltedorScene.BuildWorld(1));
    }
}
