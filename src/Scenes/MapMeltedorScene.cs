using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The scene "MapMeltedor" (shell): the camera, the path and one SelectableLevel per main level along it.
// The map's own behaviour (scrolling, themes, avatars, streamed worlds) is filled by the world-map issue.
public static class MapMeltedorScene
{
    const float Spacing = 2f;

    public static void Build()
    {
        Camera camera = SceneBuilder.Create("MapCamera", null, typeof(Camera), typeof(SmoothFollow)).GetComponent<Camera>();
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);

        Transform map = SceneBuilder.Create("Map", null).transform;
        Transform nodesRoot = SceneBuilder.Create("SplineNodes", map).transform;
        Transform levelsRoot = SceneBuilder.Create("Levels", map).transform;
        int count = SingletonMonoBehaviour<GameManager>.Instance.MainLevelsBranch.LevelsCount;
        var nodes = new List<Transform>();
        for (int i = 0; i < count + 4; i++)
        {
            nodes.Add(At(SceneBuilder.Create("Node" + i, nodesRoot).transform, i));
        }
        for (int i = 0; i < count; i++)
        {
            Level(levelsRoot, i);
        }

        MapSpline spline = map.gameObject.AddComponent<MapSpline>();
        SceneBuilder.Set(spline, "m_splineNodes", nodes);
        SceneBuilder.Set(spline, "m_splineResolution", 1);
        SceneBuilder.Set(spline, "m_itemHolder", levelsRoot.gameObject);
        SceneBuilder.Set(map.gameObject.AddComponent<MapManager>(), "m_mapSpline", spline);

        MapScroller scroller = SceneBuilder.Add<MapScroller>("MapScroller", null);
        SceneBuilder.Set(scroller, "m_target", SceneBuilder.Create("CameraTarget", scroller.transform));
        SceneBuilder.Set(scroller, "m_mapCamera", camera);
    }

    static Transform At(Transform transform, int index)
    {
        transform.position = new Vector3(0f, index * Spacing, 0f);
        return transform;
    }

    static void Level(Transform parent, int index)
    {
        GameObject go = SceneBuilder.Create("Level" + (index + 1), parent, typeof(BoxCollider));
        go.layer = 15;
        At(go.transform, index);
        SelectableLevel level = go.AddComponent<SelectableLevel>();
        SceneBuilder.Set(level, "m_levelIndex", index);
        GameObject extraStars = SceneBuilder.Create("ExtraStars", go.transform);
        SceneBuilder.Set(level, "m_extraStarsContainer", extraStars);
        SceneBuilder.Set(level, "m_stars", Stars(go.transform, "Star"));
        SceneBuilder.Set(level, "m_extraStars", Stars(extraStars.transform, "ExtraStar"));
        SceneBuilder.AutoWire(level);
        ((MapChallengeIcon)SceneBuilder.Get(level, "m_challengeIcon")).gameObject.AddComponent<MeshRenderer>();
        ((MapLevelBaseElement)SceneBuilder.Get(level, "m_mapLevelBaseElement")).gameObject.AddComponent<MeshRenderer>();
    }

    static readonly Material s_starEmpty = new Material(Shader.Find("Standard")) { name = "StarEmpty" };
    static readonly Material s_starFull = new Material(Shader.Find("Standard")) { name = "StarFull" };

    static List<MapStar> Stars(Transform parent, string name)
    {
        return Enumerable.Range(1, 3).Select(i =>
        {
            MapStar star = SceneBuilder.Create(name + i, parent, typeof(MeshRenderer), typeof(MapStar)).GetComponent<MapStar>();
            SceneBuilder.Set(star, "m_starEmpty", s_starEmpty);
            return SceneBuilder.Set(star, "m_starFull", s_starFull);
        }).ToList();
    }
}
