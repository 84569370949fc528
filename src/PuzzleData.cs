using System;
using UnityEngine;

// Registry of the sprites, colours and prefabs of the puzzle, indexed by colour or symbol index.
public class PuzzleData : SingletonMonoBehaviour<PuzzleData>
{
    public enum BoosterId
    {
        Unknown = -1,
        Prismatic = 0,
        GoldenHammer = 1,
        MidasTouch = 2,
        Undo = 3
    }

    [SerializeField]
    private int m_colorsCount;
    [SerializeField]
    private int m_symbolsCount;

    public Sprite[] sphereBackground;
    public Sprite[] sphereBackgroundShadows;
    public Sprite[] strokeBack;
    public Sprite[] outlineMasks;
    public Sprite[] backgroundLinked;
    public Sprite[] symbols;
    public Sprite[] freeSymbols;
    public Sprite[] activeSymbols;
    public Sprite[] symbolMasks;
    public Sprite[] strokeSymbol;
    public Sprite[] colorLinks;
    public Sprite[] colorDiagonalLinks;
    public Color[] electricityColors;
    public Color[] mirrorFlipCurtainColors;
    public Sprite[] mirrorColors;
    public Sprite[] mirrorFragmentsColors;
    public Sprite[] boosterIcons;

    public GameObject hitTheRoofItemDecoPrefab;
    public GameObject psSmallExplosion;
    public GameObject psMirrorBreak;
    public GameObject chainScore;

    [SerializeField]
    private GameObject[] m_itemPrefabs;
    [SerializeField]
    private GameObject m_gridCellPrefab;
    [SerializeField]
    private Texture2D[] m_backgroundTextures;

    public GameObject m_simpleItemPrefab;
    public GameObject m_goldenNailItemPrefab;
    public GameObject m_tutorialDiamondsPrefab;

    public Sprite m_challengeScoreIcon;
    public Sprite m_challengeMirrorIcon;
    public Sprite m_challengeTreasureboxIcon;
    public Sprite m_challengeBroochIcon;
    public Sprite[] m_rankRewardImages;
    public GameObject[] m_flyingRewards;

    public int ColorsCount { get { return m_colorsCount; } }
    public int SymbolsCount { get { return m_symbolsCount; } }

    public GameObject GetItemPrefab(string dataKey)
    {
        return Array.Find(m_itemPrefabs, x => x.GetComponent<BaseItem>().GetDataKey() == dataKey);
    }

    public GameObject GetGridCellPrefab()
    {
        return m_gridCellPrefab;
    }

    public Texture2D GetCurrentBackgroundTexture(bool flag)
    {
        return GetBackgroundTexture(GameManager.Instance.GetCurrentEpisodeIndex(), flag);
    }

    public Texture2D GetBackgroundTexture(int index, bool flag = false)
    {
        return m_backgroundTextures[Mathf.Clamp(index, 0, m_backgroundTextures.Length - 1)];
    }

    public string GetEpisodePostcardName(int episodeIndex)
    {
        return GetBackgroundTexture(episodeIndex).name;
    }
}
