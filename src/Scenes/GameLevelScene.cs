using System;
using UnityEngine;

// The scene "GameLevel": LevelManager with the grid, the queue and the hatchery, the HUD (star bar, timer, hero
// challenge, combo and long-chain banners) and the main and HUD cameras.
public static class GameLevelScene
{
    public static void Build()
    {
        GameObject levelObject = Obj("LevelManager", null, typeof(LevelManager), typeof(ModifiedItemGroupsProcessor), typeof(EdgeToEdgeBonus), typeof(StrokeAnimation));
        LevelManager level = levelObject.GetComponent<LevelManager>();
        Transform root = levelObject.transform;
        LevelGrid grid = SceneBuilder.Add<LevelGrid>("Grid", root);
        LevelGrid smallGrid = SceneBuilder.Add<LevelGrid>("SmallGrid", root);
        SceneBuilder.Set(smallGrid, "m_cellSize", 0.5f);
        TurnQueue queue = SceneBuilder.Add<TurnQueue>("TurnQueue", root);
        queue.transform.position = new Vector3(0.5f, 9.5f, 0f);
        Hatchery hatchery = SceneBuilder.Add<Hatchery>("Hatchery", root);
        hatchery.transform.rotation = Quaternion.Euler(180f, 0f, 0f);
        hatchery.m_grid = grid;
        hatchery.m_itemPrefab = PuzzleData.Instance.m_simpleItemPrefab;

        Camera main = Obj("Main Camera", null, typeof(Camera)).GetComponent<Camera>();
        main.tag = "MainCamera";
        main.orthographicSize = 8f;
        main.transform.position = new Vector3(3.5f, 6f, -10f);
        Camera hud = Obj("HudCamera", null, typeof(Camera)).GetComponent<Camera>();
        hud.orthographicSize = 8f;
        hud.transform.position = new Vector3(100f, 0f, -10f);
        LevelCameras cameras = Obj("LevelCameras", null, typeof(LevelCameras)).GetComponent<LevelCameras>();
        SceneBuilder.Set(cameras, "m_mainCamera", main);
        SceneBuilder.Set(cameras, "m_hudCamera", hud);

        Transform hudRoot = Obj("Hud", null).transform;
        hudRoot.position = new Vector3(100f, 0f, 0f);
        Starbar starbar = SceneBuilder.Add<Starbar>("Starbar", hudRoot);
        starbar.transform.localPosition = new Vector3(0f, 7f, 0f);
        starbar.m_fillBar = Obj("FillBar", starbar.transform, typeof(MeshRenderer), typeof(Animator), typeof(HorizontalBarController)).GetComponent<HorizontalBarController>();
        starbar.m_fillBar.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        starbar.m_background = Obj("Background", starbar.transform, typeof(SpriteRenderer));
        starbar.m_overlay = Obj("Overlay", starbar.transform, typeof(SpriteRenderer));
        starbar.m_starMarker1 = Obj("Star1", starbar.transform, typeof(Animator));
        starbar.m_starMarker2 = Obj("Star2", starbar.transform, typeof(Animator));
        starbar.m_starMarker3 = Obj("Star3", starbar.transform, typeof(Animator));
        SceneBuilder.Set(starbar, "m_tintColors", new System.Collections.Generic.List<Color> { Color.white });
        SceneBuilder.AutoWire(starbar);

        TimePanel timePanel = SceneBuilder.Add<TimePanel>("TimePanel", hudRoot);
        timePanel.transform.localPosition = new Vector3(-3f, 6f, 0f);
        SceneBuilder.AutoWire(timePanel);

        HeroChallenge hero = SceneBuilder.Add<HeroChallenge>("HeroChallenge", hudRoot);
        ChallengeCounter counter = SceneBuilder.Add<ChallengeCounter>("ChallengeCounter", hero.transform);
        Obj("Back", counter.transform, typeof(SpriteRenderer), typeof(AvatarSprite));
        SceneBuilder.AutoWire(counter);
        counter.gameObject.SetActive(false);
        SceneBuilder.Set(hero, "m_counter", counter);

        ComboPanel combo = Obj("ComboPanel", hudRoot, typeof(ComboPanel), typeof(Animator)).GetComponent<ComboPanel>();
        SpriteFontNumber comboNumber = SceneBuilder.Add<SpriteFontNumber>("ComboNumber", combo.transform);
        SceneBuilder.AutoWire(comboNumber);
        SceneBuilder.Set(combo, "m_comboNumber", comboNumber);
        SceneBuilder.Set(combo, "m_smallGemSprites", new[] { new Sprite() });
        SceneBuilder.Set(combo, "m_comboTextSprites", new[] { new Sprite() });
        SceneBuilder.Set(combo, "m_numbersJumpCurve", new AnimationCurve());
        SceneBuilder.AutoWire(combo);

        LongChainText longChain = SceneBuilder.Add<LongChainText>("LongChainText", hudRoot);
        LongChainText.LengthSprite lengthSprite = new LongChainText.LengthSprite { chainlLength = 5, sprite = new Sprite() };
        SceneBuilder.Set(longChain, "m_lengthToSprite", new[] { lengthSprite });
        SceneBuilder.AutoWire(longChain);

        StrokeAnimation stroke = levelObject.GetComponent<StrokeAnimation>();
        SceneBuilder.Set(stroke, "m_longChainText", longChain);
        SceneBuilder.Set(stroke, "m_strokeParticles", PuzzleDataContent.Prefab("StrokeParticles", typeof(ParticleSystem)));
        SceneBuilder.Set(stroke, "m_strokeNumber", TextPrefab("StrokeNumber", typeof(Animation)));
        SceneBuilder.Set(stroke, "m_chainLengthScales", new[] { new StrokeAnimation.LengthScale { chainlLength = 20, scale = 1f } });
        EdgeToEdgeBonus edge = levelObject.GetComponent<EdgeToEdgeBonus>();
        SceneBuilder.Set(edge, "m_particlesPrefab", PuzzleDataContent.Prefab("EdgeToEdgeParticles", typeof(ParticleSystem)));
        SceneBuilder.Set(edge, "m_textPrefab", TextPrefab("EdgeToEdgeText"));

        BoosterParts.Build(level, hudRoot);
        LevelItemsContent.Build(level, grid, smallGrid, hudRoot);

        int hudLayer = LayerMask.NameToLayer("HUD");
        foreach (Transform part in hudRoot.GetComponentsInChildren<Transform>(true))
        {
            part.gameObject.layer = hudLayer;
        }
        hud.cullingMask = 1 << hudLayer;
        main.cullingMask = ~(1 << hudLayer);

        SceneBuilder.Set(level, "m_grid", grid);
        SceneBuilder.Set(level, "m_smallGrid", smallGrid);
        SceneBuilder.Set(level, "m_turnQueue", queue);
        SceneBuilder.Set(level, "m_starbar", starbar);
        SceneBuilder.Set(level, "m_heroChallenge", hero);
        SceneBuilder.Set(level, "m_timeBonusesTarget", timePanel.transform);
        SceneBuilder.Set(level, "m_challengeIconGroup", hero.transform);
        SceneBuilder.Set(level, "m_edgeToEdgeScore", 300);
        SceneBuilder.Set(level, "m_diamondScore", 500);
        SceneBuilder.Set(level, "m_diamondFullHandScore", 1000);
        SceneBuilder.Set(level, "m_diamondSmallFullHandScore", 500);
        SceneBuilder.Set(level, "m_mirrorScore", 300);
        SceneBuilder.Set(level, "m_broochScore", 300);
    }

    static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        return SceneBuilder.Create(name, parent, components);
    }

    // A floating text: a child "Text" with a TextMesh.
    static GameObject TextPrefab(string name, params Type[] components)
    {
        GameObject prefab = PuzzleDataContent.Prefab(name, components);
        SceneBuilder.Add<TextMesh>("Text", prefab.transform);
        return prefab;
    }
}
