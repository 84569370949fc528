using System;
using UnityEngine;

// The level items beside the simple item (bombs, scissors, mirrors, treasure boxes, brooches, diamonds, holes,
// pipes) as prefabs of PuzzleData, and the GameLevel scene's parts for them: challenges, refill, full hand moves.
public static class LevelItemsContent
{
    public static GameObject[] ItemPrefabs()
    {
        return new[] { Bomb(), Mirror(), Item<ScissorItem>(false, false, typeof(Animator)), Item<TreasureboxItem>(false, false, typeof(Animator)),
            Item<BroochItem>(true, false), Diamond(), Item<EmptyCellItem>(true, false), Item<PipeItem>(true, false) };
    }

    // isCloseCell: no other item enters its cell; canFall: it falls like a simple item.
    static GameObject Item<T>(bool isCloseCell, bool canFall, params Type[] components) where T : BaseItem
    {
        return Flags(PuzzleDataContent.Prefab(typeof(T).Name, components).AddComponent<T>(), isCloseCell, canFall);
    }

    static GameObject Flags(BaseItem item, bool isCloseCell, bool canFall)
    {
        SceneBuilder.Set(item, "m_isCloseCell", isCloseCell);
        SceneBuilder.Set(item, "m_canFall", canFall);
        SceneBuilder.Set(item, "m_canLink", false);
        SceneBuilder.AutoWire(item);
        return item.gameObject;
    }

    static GameObject Bomb()
    {
        GameObject prefab = PuzzleDataContent.Prefab(typeof(BombItem).Name, typeof(Animator));
        PuzzleDataContent.States(prefab, typeof(StateItemFall), typeof(StateItemMoveUp));
        BombItem bomb = prefab.AddComponent<BombItem>();
        GameObject connection = PuzzleDataContent.Prefab("BombConnection", typeof(Animator));
        SceneBuilder.Create("Color", connection.transform, typeof(SpriteRenderer));
        SceneBuilder.Set(bomb, "m_connectionEffectPrefab", connection);
        SceneBuilder.Set(bomb, "m_connectionAnim", new AnimationClip());
        return Flags(bomb, true, true);
    }

    static GameObject Mirror()
    {
        GameObject fragment = PuzzleDataContent.Prefab("MirrorFragment", typeof(SpriteRenderer), typeof(MirrorFragment));
        SceneBuilder.Set(fragment.GetComponent<MirrorFragment>(), "m_targetEffect", PuzzleDataContent.Prefab("MirrorFragmentFlash", typeof(ParticleSystem)));
        GameObject prefab = PuzzleDataContent.Prefab(typeof(MirrorItem).Name);
        MirrorItem mirror = prefab.AddComponent<MirrorItem>();
        SceneBuilder.Set(mirror, "m_back", SceneBuilder.Create("Back", prefab.transform, typeof(SpriteRenderer)));
        SceneBuilder.Set(mirror, "m_fragment", fragment);
        SceneBuilder.Set(mirror, "m_flipCurtain", SceneBuilder.Create("FlipCurtain", prefab.transform, typeof(SpriteRenderer), typeof(Animator)).GetComponent<SpriteRenderer>());
        return Flags(mirror, false, false);
    }

    static GameObject Diamond()
    {
        GameObject prefab = PuzzleDataContent.Prefab(typeof(DiamondItem).Name);
        GameObject text = SceneBuilder.Create("TextEffect", prefab.transform, typeof(IngameTextEffect), typeof(TextMesh));
        text.GetComponent<TextMesh>().text = "+";
        text.SetActive(false);
        return Flags(SceneBuilder.Set(prefab.AddComponent<DiamondItem>(), "m_textEffect", text.GetComponent<IngameTextEffect>()), true, false);
    }

    // On the LevelManager object: the challenges (shown on the hero challenge's counter), smart moves, the refill
    // with the ghost hatchery; in the HUD the full hand move banner. The small grid's cells lie between the grid's.
    public static void Build(LevelManager level, LevelGrid grid, LevelGrid smallGrid, Transform hudRoot)
    {
        GameObject go = level.gameObject;
        smallGrid.transform.position = grid.transform.position - new Vector3(0.25f, 0.25f, 0f);
        ChallengeCounter counter = hudRoot.GetComponentInChildren<ChallengeCounter>(true);
        foreach (Type type in new[] { typeof(MirrorChallenge), typeof(TreasureboxChallenge), typeof(BroochChallenge) })
        {
            SceneBuilder.Set(go.AddComponent(type), "m_counter", counter);
        }
        go.AddComponent<SmartMoveMark>();
        GhostHatchery ghost = SceneBuilder.Add<GhostHatchery>("GhostHatchery", go.transform);
        GameObject ghostItem = PuzzleDataContent.Prefab("GhostItem");
        SceneBuilder.AutoWire(ghostItem.AddComponent<GhostItem>());
        SceneBuilder.Set(ghost, "m_grid", grid);
        SceneBuilder.Set(ghost, "m_ghostItemPrefab", ghostItem);
        SceneBuilder.Set(ghost, "m_cellsGroup", SceneBuilder.Create("Cells", ghost.transform).transform);
        SceneBuilder.Set(ghost, "m_mask", SceneBuilder.Create("Mask", ghost.transform).transform);
        LevelRefill refill = go.AddComponent<LevelRefill>();
        SceneBuilder.Set(refill, "m_hatchery", go.GetComponentInChildren<Hatchery>());
        SceneBuilder.Set(refill, "m_ghostHatchery", ghost);

        FullHandMovePanel panel = SceneBuilder.Add<FullHandMovePanel>("FullHandMovePanel", hudRoot);
        SceneBuilder.Set(panel, "m_text", SceneBuilder.Create("Text", panel.transform, typeof(SpriteRenderer)));
        SceneBuilder.Set(panel, "m_flyingSparkPrefab", PuzzleDataContent.Prefab("FlyingSpark", typeof(SpriteRenderer)));
        SceneBuilder.Set(panel, "m_smallFlyingSparkPrefab", PuzzleDataContent.Prefab("SmallFlyingSpark", typeof(SpriteRenderer)));
        SceneBuilder.AutoWire(panel);
    }
}
