using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

// The parts of the boot and map scenes for daily wheel, star track, rank rewards and treasure hunt.
public static class RewardParts
{
    static readonly string[] s_flyingRewards = { "FlyingPrismatic", "FlyingGoldenHammer", "FlyingMidasTouch", "FlyingLife", "FlyingCoin" };

    // Boot scene: the popups' reward slots and gems, the star track's rows and the flying rewards.
    public static void Build(PopupManager manager, HudTop hudTop)
    {
        var prefabs = (List<GameObject>)SceneBuilder.Get(manager, "m_popupPrefabs");
        PopupRankReward rankReward = prefabs.Select(p => p.GetComponent<PopupRankReward>()).First(p => p != null);
        SceneBuilder.Set(rankReward, "m_rankRewardItems", Enumerable.Range(1, 3).Select(i =>
            SceneBuilder.AutoWire(SceneBuilder.Add<StarTrackRewardItemUI>("Reward" + i, rankReward.transform))).ToList());
        foreach (string target in new[] { "m_boosterFlyTargetPrismatic", "m_boosterFlyTargetGoldenHammer", "m_boosterFlyTargetMidasTouch" })
        {
            SceneBuilder.AutoWire((RankRewardBoosterImage)SceneBuilder.Get(rankReward, target));
        }
        PopupTreasureHunt treasureHunt = prefabs.Select(p => p.GetComponent<PopupTreasureHunt>()).First(p => p != null);
        SceneBuilder.Set(treasureHunt, "m_gems", Gems(treasureHunt.transform));

        StarTrackManager starTrack = ((Component)SceneBuilder.Get(hudTop, "m_starTrack")).GetComponent<StarTrackManager>();
        SceneBuilder.Set(starTrack, "m_itemPrefab", StarTrackItemPrefab());
        SceneBuilder.AutoWire(starTrack);
        ((RectTransform)SceneBuilder.Get(starTrack, "m_content")).gameObject.SetActive(false);

        Object.FindObjectOfType<PuzzleData>().m_flyingRewards = s_flyingRewards.Select(name =>
        {
            GameObject prefab = Engine.Prefab(name);
            SceneBuilder.AutoWire(prefab.AddComponent<FlyingReward>());
            return prefab;
        }).ToArray();
    }

    static StarTrackItem StarTrackItemPrefab()
    {
        GameObject prefab = Engine.Prefab("StarTrackItem");
        prefab.AddComponent<RectTransform>();
        StarTrackItem item = prefab.AddComponent<StarTrackItem>();
        SceneBuilder.Set(item, "m_canvasGroup", prefab.AddComponent<CanvasGroup>());
        SceneBuilder.Set(item, "m_numStarsText", SceneBuilder.Add<Text>("Stars", prefab.transform));
        Text comingSoon = SceneBuilder.Add<Text>("ComingSoon", prefab.transform);
        comingSoon.text = "Coming soon";
        SceneBuilder.Set(item, "m_comingSoonText", comingSoon);
        SceneBuilder.AutoWire(item);
        SceneBuilder.AutoWire((AvatarSprite)SceneBuilder.Get(item, "m_avatarSprite"));
        return item;
    }

    static List<GameObject> Gems(Transform parent)
    {
        return new[] { "Violet", "Red", "Green", "Yellow", "Blue" }.Select(c => SceneBuilder.Create("Gem" + c, parent)).ToList();
    }

    // Map scene: the treasure-hunt manager with one chest per level of branch 1, beside the path.
    public static void TreasureHunt(Transform parent)
    {
        TreasureHuntManager manager = SceneBuilder.Add<TreasureHuntManager>("TreasureHunt", parent);
        var chests = new List<TreasureHuntChest>();
        int count = SingletonMonoBehaviour<GameManager>.Instance.TreasureHuntLevelsBranch.LevelsCount;
        for (int i = 0; i < count; i++)
        {
            GameObject go = SceneBuilder.Create("TreasureChest" + (i + 1), manager.transform, typeof(BoxCollider));
            go.layer = 15;
            go.transform.position = new Vector3(-1.5f, 0f, i * 2f - 1f);
            TreasureHuntChest chest = go.AddComponent<TreasureHuntChest>();
            SceneBuilder.Set(chest, "m_levelIndex", i);
            SceneBuilder.Set(chest, "m_gems", Gems(go.transform));
            SceneBuilder.Set(chest, "m_stars", MapMeltedorScene.Stars(go.transform, "Star"));
            chests.Add(SceneBuilder.AutoWire(chest));
        }
        SceneBuilder.Set(manager, "m_chests", chests);
    }
}
