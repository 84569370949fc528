using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

// Fills the PuzzleData registry of the boot scene: blank sprites and the prefabs built in code.
public static class PuzzleDataContent
{
    const int Colors = 5;
    const int Symbols = 5;

    public static void Fill(PuzzleData puzzleData)
    {
        Engine.Build(() =>
        {
            SceneBuilder.Set(puzzleData, "m_colorsCount", Colors);
            SceneBuilder.Set(puzzleData, "m_symbolsCount", Symbols);
            foreach (string field in new[] { "sphereBackground", "sphereBackgroundShadows", "strokeBack", "outlineMasks", "backgroundLinked", "colorLinks", "colorDiagonalLinks" })
            {
                SceneBuilder.Set(puzzleData, field, Sprites(Colors + 1));
            }
            foreach (string field in new[] { "symbols", "freeSymbols", "activeSymbols", "symbolMasks", "strokeSymbol" })
            {
                SceneBuilder.Set(puzzleData, field, Sprites(Symbols + 1));
            }
            puzzleData.mirrorColors = Sprites(Colors + 2);
            puzzleData.mirrorFragmentsColors = Sprites(Colors + 2);
            puzzleData.electricityColors = Enumerable.Repeat(Color.white, Colors + 1).ToArray();
            puzzleData.mirrorFlipCurtainColors = Enumerable.Repeat(Color.white, Colors + 1).ToArray();
            puzzleData.boosterIcons = Sprites(3);
            puzzleData.m_rankRewardImages = Sprites(4);
            puzzleData.m_challengeScoreIcon = new Sprite();
            puzzleData.m_challengeMirrorIcon = new Sprite();
            puzzleData.m_challengeTreasureboxIcon = new Sprite();
            puzzleData.m_challengeBroochIcon = new Sprite();
            SceneBuilder.Set(puzzleData, "m_backgroundTextures", Enumerable.Range(1, 3).Select(i => new Texture2D(1, 1) { name = "Episode" + i }).ToArray());

            puzzleData.psSmallExplosion = Prefab("SmallExplosion", typeof(ParticleSystem));
            puzzleData.psMirrorBreak = Prefab("MirrorBreak", typeof(ParticleSystem));
            puzzleData.hitTheRoofItemDecoPrefab = Prefab("HitTheRoofDeco", typeof(Animation));
            GameObject chainScore = Prefab("ChainScore", typeof(ChainScore));
            SceneBuilder.Set(chainScore.GetComponent<ChainScore>(), "m_text", SceneBuilder.Add<SpriteFontText>("Text", chainScore.transform));
            puzzleData.chainScore = chainScore;
            SceneBuilder.Set(puzzleData, "m_gridCellPrefab", Prefab("GridCell", typeof(GridCell), typeof(SpriteRenderer)));
            puzzleData.m_simpleItemPrefab = SimpleItemPrefab();
            SceneBuilder.Set(puzzleData, "m_itemPrefabs", new[] { puzzleData.m_simpleItemPrefab, SimpleItemPrefab(typeof(PrismaticItem)) }.Concat(LevelItemsContent.ItemPrefabs()).ToArray());
        });
    }

    static Sprite[] Sprites(int count)
    {
        return Enumerable.Range(0, count).Select(i => new Sprite()).ToArray();
    }

    internal static GameObject Prefab(string name, params Type[] components)
    {
        GameObject prefab = Engine.Prefab(name);
        foreach (Type type in components)
        {
            prefab.AddComponent(type);
        }
        return prefab;
    }

    // The "FSMStates" child the item takes its states from: one child per state component, named after its state.
    internal static Transform States(GameObject prefab, params Type[] types)
    {
        Transform states = SceneBuilder.Create("FSMStates", prefab.transform).transform;
        foreach (Type type in types)
        {
            string name = type.Name.Substring("StateItem".Length);
            ((FSM.State)SceneBuilder.Get(SceneBuilder.Create(name, states, type).GetComponent(type), "m_state")).name = name;
        }
        return states;
    }

    // A link between two items: a child "Link" holds its sprite.
    static GameObject LinkPrefab(string name)
    {
        GameObject link = Prefab(name, typeof(Animator));
        SceneBuilder.Add<SpriteRenderer>("Link", link.transform);
        return link;
    }

    // The gem: "Back" (colour) and "Symbol" sprites, and the FSM states the item takes from "FSMStates".
    static GameObject SimpleItemPrefab(Type itemType = null)
    {
        itemType = itemType ?? typeof(SimpleItem);
        GameObject prefab = Prefab(itemType.Name, typeof(Animator), typeof(ItemStateParams));
        SimpleItem item = (SimpleItem)prefab.AddComponent(itemType);
        SceneBuilder.Set(item, "m_colorIndex", -2);
        SceneBuilder.Set(item, "m_symbolIndex", -2);
        item.m_back = SceneBuilder.Create("Back", prefab.transform, typeof(SpriteRenderer));
        item.m_symbol = SceneBuilder.Create("Symbol", prefab.transform, typeof(SpriteRenderer));
        Transform states = States(prefab, typeof(StateItemDrop), typeof(StateItemIdle), typeof(StateItemFall), typeof(StateItemLink), typeof(StateItemBurn), typeof(StateItemMoveUp));
        StateItemLink link = states.FindChild("Link").GetComponent<StateItemLink>();
        SceneBuilder.Set(link, "m_colorLinkPrefab", LinkPrefab("ColorLink"));
        SceneBuilder.Set(link, "m_symbolLinkPrefab", LinkPrefab("SymbolLink"));
        return prefab;
    }
}
