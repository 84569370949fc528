using UnityEngine;
using UnityEngine.UI;

// The boosters of the GameLevel scene (helper L's, issue 8): a component per booster under LevelManager, the golden
// hammer's grid highlight and hint on the HUD, its cursor and cell highlights, and the undo flash.
public static class BoosterParts
{
    public static void Build(LevelManager level, Transform hudRoot)
    {
        Transform boosters = SceneBuilder.Create("Boosters", level.transform).transform;
        Booster<PrismaticBooster>(boosters, PuzzleData.BoosterId.Prismatic);
        Booster<MidasTouchBooster>(boosters, PuzzleData.BoosterId.MidasTouch);

        GameObject flash = SceneBuilder.Create("UndoEffect", null, typeof(MeshRenderer), typeof(UndoEffect));
        flash.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        flash.SetActive(false);
        SceneBuilder.Set(Booster<UndoBooster>(boosters, PuzzleData.BoosterId.Undo), "m_effect", flash.GetComponent<UndoEffect>());

        GridHighlight highlight = SceneBuilder.Create("GridHighlight", hudRoot, typeof(CanvasScaler), typeof(GridHighlight)).GetComponent<GridHighlight>();
        SceneBuilder.Set(highlight, "m_borderImage", SceneBuilder.Create("Border", highlight.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>());
        SceneBuilder.AutoWire(highlight);
        foreach (Transform part in highlight.transform)
        {
            part.gameObject.SetActive(false);
        }
        GoldenHammerBooster hammer = Booster<GoldenHammerBooster>(boosters, PuzzleData.BoosterId.GoldenHammer);
        SceneBuilder.Set(hammer, "m_gridHighlight", highlight);
        SceneBuilder.Set(hammer, "m_cellHighlightPrefab", PuzzleDataContent.Prefab("CellHighlight", typeof(SpriteRenderer)));
        ((GameObject)SceneBuilder.Get(SceneBuilder.AutoWire(hammer), "m_cursor")).SetActive(false);

        SceneBuilder.AutoWire(SceneBuilder.Create("GoldenHammerHint", hudRoot, typeof(BoxCollider2D), typeof(GoldenHammerHint)).GetComponent<GoldenHammerHint>());
    }

    static T Booster<T>(Transform root, PuzzleData.BoosterId id) where T : BoosterBase
    {
        return SceneBuilder.Set(SceneBuilder.Add<T>(typeof(T).Name, root), "m_boosterId", id);
    }
}
