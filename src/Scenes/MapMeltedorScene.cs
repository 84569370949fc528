using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The scene "MapMeltedor": the path runs along +z, the camera looks down on it from above. One SelectableLevel per
// main level; per episode a theme, a music zone and a theme trigger; the world scenes stream in around the camera.
public static class MapMeltedorScene
{
    const float Spacing = 2f;
    const float Height = 10f;

    public static readonly string[] Worlds = { "MapWorld1", "MapWorld2" };

    static LevelsBranch Branch { get { return SingletonMonoBehaviour<GameManager>.Instance.MainLevelsBranch; } }

    // The level index where each episode starts, and one past the path end; the episode after the last gate has no levels.
    static List<int> EpisodeStarts()
    {
        int count = Branch.LevelsCount;
        List<int> starts = Enumerable.Range(0, count + 1).Where(i => i == 0 || Branch.GetEpisodeIndexByLevelIndex(i) != Branch.GetEpisodeIndexByLevelIndex(i - 1)).ToList();
        starts.Add(count + 3);
        return starts;
    }

    static float Z(float levelIndex)
    {
        return levelIndex * Spacing;
    }

    public static void Build()
    {
        int count = Branch.LevelsCount;
        List<int> episodes = EpisodeStarts();

        Camera camera = SceneBuilder.Create("MapCamera", null, typeof(Camera), typeof(SmoothFollow), typeof(BoxCollider), typeof(VisualThemeController), typeof(LevelCameras)).GetComponent<Camera>();
        camera.tag = "MainCamera";
        camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        SceneBuilder.Set(camera.GetComponent<SmoothFollow>(), "m_offset", new Vector3(0f, Height, 0f));
        SceneBuilder.Set(camera.GetComponent<LevelCameras>(), "m_mainCamera", camera);

        Transform map = SceneBuilder.Create("Map", null).transform;
        Transform nodesRoot = SceneBuilder.Create("SplineNodes", map).transform;
        Transform levelsRoot = SceneBuilder.Create("Levels", map).transform;
        s_starAppear = UnityEngine.StandIn.Engine.Prefab("StarAppear");
        s_fragment = UnityEngine.StandIn.Engine.Prefab("StarFragment");
        s_fragment.AddComponent<FlyingHeart>();
        var nodes = new List<Transform>();
        for (int i = 0; i < count + 4; i++)
        {
            nodes.Add(At(SceneBuilder.Create("Node" + i, nodesRoot).transform, 0f, Z(i)));
        }
        for (int i = 0; i < count; i++)
        {
            Level(levelsRoot, i);
        }
        RewardParts.TreasureHunt(map);
        MapSpline spline = map.gameObject.AddComponent<MapSpline>();
        SceneBuilder.Set(spline, "m_splineNodes", nodes);
        SceneBuilder.Set(spline, "m_splineResolution", 1);
        SceneBuilder.Set(spline, "m_itemHolder", levelsRoot.gameObject);
        MapManager manager = SceneBuilder.Set(map.gameObject.AddComponent<MapManager>(), "m_mapSpline", spline);
        manager.VisualThemes = Themes(map, episodes.Count - 1);

        var triggers = new List<VisualThemeTrigger>();
        for (int e = 0; e + 1 < episodes.Count; e++)
        {
            float from = Z(episodes[e] - 0.5f), to = Z(episodes[e + 1] - 0.5f);
            MapMusicTrigger music = Zone<MapMusicTrigger>("Music" + (e + 1), map, Height, from, to);
            SceneBuilder.Set(music, "m_fabricEventName", "Play/Music/Map/World" + (e + 1));
            SceneBuilder.Set(music, "m_stopOnExit", true);
            VisualThemeTrigger trigger = Zone<VisualThemeTrigger>("ThemeTrigger" + (e + 1), map, Height, from, from + 0.2f);
            SceneBuilder.Set(trigger, "m_theme", manager.VisualThemes.transform.GetChild(e).GetComponent<VisualTheme>());
            SceneBuilder.Set(trigger, "m_themeBefore", e > 0 ? manager.VisualThemes.transform.GetChild(e - 1).GetComponent<VisualTheme>() : null);
            triggers.Add(trigger);
            if (e < Worlds.Length)
            {
                float end = e + 1 == Worlds.Length ? Z(episodes[episodes.Count - 1]) : to;
                SceneBuilder.Set(Zone<MapWorldLoadingTrigger>(Worlds[e] + "Trigger", map, 0f, from, end), "m_worldPrefabName", Worlds[e]);
            }
        }
        SceneBuilder.Set(camera.GetComponent<VisualThemeController>(), "m_visualThemeTriggers", triggers);

        GameObject box = SceneBuilder.Create("LoaderCameraBox", null, typeof(BoxCollider), typeof(FollowPosition), typeof(MapLoaderCameraBox));
        box.tag = "LoaderCameraBox";
        box.GetComponent<BoxCollider>().size = new Vector3(10f, 2f, 2f * camera.orthographicSize);
        SceneBuilder.Set(box.GetComponent<FollowPosition>(), "m_target", camera.transform);
        SceneBuilder.Set(box.GetComponent<FollowPosition>(), "m_offset", new Vector3(0f, -Height, 0f));

        Avatars();

        MapScroller scroller = SceneBuilder.Add<MapScroller>("MapScroller", null);
        GameObject target = SceneBuilder.Create("CameraTarget", scroller.transform);
        SceneBuilder.Set(scroller, "m_target", target);
        SceneBuilder.Set(scroller, "m_mapCamera", camera);
        SceneBuilder.Set(camera.GetComponent<SmoothFollow>(), "m_target", target.transform);
    }

    // A world scene: its root is named like the scene; an animated piece of scenery in its episode, and the
    // "coming soon" sign past the last level.
    public static void BuildWorld(int world)
    {
        List<int> episodes = EpisodeStarts();
        Transform root = SceneBuilder.Create(Worlds[world], null).transform;
        GameObject scenery = SceneBuilder.Create("Scenery", root, typeof(MeshRenderer), typeof(Animator), typeof(MapAnimationController));
        At(scenery.transform, 3f, Z(episodes[world]));
        if (world + 1 == Worlds.Length)
        {
            GameObject upcoming = SceneBuilder.Create("UpcomingLevels", root, typeof(MeshRenderer), typeof(UpcomingLevels));
            At(upcoming.transform, 0f, Z(Branch.LevelsCount));
        }
    }

    static Transform At(Transform transform, float x, float z)
    {
        transform.position = new Vector3(x, transform.position.y, z);
        return transform;
    }

    static T Zone<T>(string name, Transform parent, float y, float from, float to) where T : Component
    {
        GameObject go = SceneBuilder.Create(name, parent, typeof(BoxCollider), typeof(T));
        go.transform.position = new Vector3(0f, y, (from + to) / 2f);
        BoxCollider collider = go.GetComponent<BoxCollider>();
        collider.isTrigger = true;
        collider.size = new Vector3(20f, 4f, to - from);
        return go.GetComponent<T>();
    }

    static VisualThemes Themes(Transform parent, int episodes)
    {
        VisualThemes themes = SceneBuilder.Add<VisualThemes>("VisualThemes", parent);
        var list = new List<VisualTheme>();
        for (int e = 0; e < episodes; e++)
        {
            VisualTheme theme = SceneBuilder.Add<VisualTheme>("Theme" + (e + 1), themes.transform);
            SceneBuilder.Set(theme, "m_backgroundBlendTo", new Texture2D(1, 1) { name = "Background" + (e + 1) });
            SceneBuilder.Set(theme, "m_levelBaseElementTexture", new Texture2D(1, 1) { name = "LevelBase" + (e + 1) });
            SceneBuilder.Set(theme, "m_lightColor", Color.Lerp(Color.white, Color.blue, e * 0.5f));
            list.Add(theme);
        }
        SceneBuilder.Set(themes, "m_themes", list);
        SceneBuilder.Set(themes, "m_background", SceneBuilder.Create("Background", themes.transform, typeof(MeshRenderer), typeof(VisualThemeBackground)).GetComponent<VisualThemeBackground>());
        SceneBuilder.Set(themes, "m_light", SceneBuilder.Create("Light", themes.transform, typeof(Light), typeof(MapShadows), typeof(VisualThemeLight)).GetComponent<VisualThemeLight>());
        return SceneBuilder.Set(themes, "m_stars", SceneBuilder.Create("Stars", themes.transform, typeof(ParticleSystem), typeof(VisualThemeParticleSystem)).GetComponent<VisualThemeParticleSystem>());
    }

    static void Avatars()
    {
        AvatarManager avatars = SceneBuilder.Add<AvatarManager>("Avatars", null);
        NewAvatarPlayer player = SceneBuilder.Add<NewAvatarPlayer>("AvatarPlayer", avatars.transform);
        SceneBuilder.Set(player, "m_avatarSprite", SceneBuilder.AutoWire(SceneBuilder.Create("Picture", player.transform, typeof(SpriteRenderer), typeof(AvatarSprite)).GetComponent<AvatarSprite>()));
        GameObject friend = UnityEngine.StandIn.Engine.Prefab("AvatarFriend");
        SceneBuilder.Set(friend.AddComponent<NewAvatarFriend>(), "m_avatarSprite",
            SceneBuilder.AutoWire(SceneBuilder.Create("Picture", friend.transform, typeof(SpriteRenderer), typeof(AvatarSprite)).GetComponent<AvatarSprite>()));
        SceneBuilder.Set(avatars, "m_avatarPlayer", player);
        SceneBuilder.Set(avatars, "m_friendAvatarPrefab", friend.GetComponent<NewAvatarFriend>());
    }

    static readonly Material s_starEmpty = Named("StarEmpty");
    static readonly Material s_starFull = Named("StarFull");
    static GameObject s_starAppear;
    static GameObject s_fragment;

    static Material Named(string name)
    {
        return new Material(Shader.Find("Standard")) { name = name };
    }

    static void Level(Transform parent, int index)
    {
        GameObject go = SceneBuilder.Create("Level" + (index + 1), parent, typeof(BoxCollider));
        go.layer = 15;
        At(go.transform, 0f, Z(index));
        SelectableLevel level = go.AddComponent<SelectableLevel>();
        SceneBuilder.Set(level, "m_levelIndex", index);
        GameObject extraStars = SceneBuilder.Create("ExtraStars", go.transform);
        SceneBuilder.Set(level, "m_extraStarsContainer", extraStars);
        SceneBuilder.Set(level, "m_stars", Stars(go.transform, "Star"));
        SceneBuilder.Set(level, "m_extraStars", Stars(extraStars.transform, "ExtraStar"));
        SceneBuilder.Set(level, "m_friendAvatarTransforms", Enumerable.Range(0, 3).Select(i => At(SceneBuilder.Create("Friend" + i, go.transform).transform, 0.5f * i + 0.5f, Z(index))).ToList());
        SceneBuilder.AutoWire(level);
        MapChallengeIcon icon = (MapChallengeIcon)SceneBuilder.Get(level, "m_challengeIcon");
        icon.gameObject.AddComponent<MeshRenderer>();
        foreach (string challenge in new[] { "Score", "Mirror", "Treasurebox", "Hero", "Brooch" })
        {
            SceneBuilder.Set(icon, "m_" + challenge.ToLower() + "ChallengeMaterial", Named("Challenge" + challenge));
        }
        ((MapLevelBaseElement)SceneBuilder.Get(level, "m_mapLevelBaseElement")).gameObject.AddComponent<MeshRenderer>();
        level.PlayerAvatarTransform.position = go.transform.position + new Vector3(-0.5f, 0f, 0f);
    }

    internal static List<MapStar> Stars(Transform parent, string name)
    {
        return Enumerable.Range(1, 3).Select(i =>
        {
            MapStar star = SceneBuilder.Create(name + i, parent, typeof(MeshRenderer), typeof(MapStar)).GetComponent<MapStar>();
            SceneBuilder.Set(star, "m_starAppearEffectPrefab", s_starAppear);
            SceneBuilder.Set(star, "m_fragment", s_fragment);
            SceneBuilder.Set(star, "m_starEmpty", s_starEmpty);
            return SceneBuilder.Set(star, "m_starFull", s_starFull);
        }).ToList();
    }
}
