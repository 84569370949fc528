/*
 * Fills popup content from game data: a level's challenge type picks its icon sprite and localized
 * description, booster ids and reward item types pick localized names, sprites and effect prefabs,
 * and coin shortfalls or the configured most-popular pack are matched to a payment catalog
 * product. Every method reads singletons such as GameManager, PuzzleData, Localizer, GameConfig
 * and PaymentManager, so these must exist before any call. Nothing is cached, and each call
 * repeats its lookups.
 */
using UnityEngine.UI;
using UnityEngine;

public class PopupUtils {

    /// <summary>
    /// levelIndex indexes GameManager.Instance.Levels directly. A level type outside the four
    /// handled cases leaves icon.sprite as it was.
    /// </summary>
    public static void SetChallengeIcon(Image icon, int levelIndex) {
        LevelData levelData = GameManager.Instance.Levels[levelIndex];
        switch (levelData.m_type) {
            case LevelData.LevelType.Score: {
                    icon.sprite = PuzzleData.Instance.m_challengeScoreIcon;
                    break;
                }
            case LevelData.LevelType.Mirror: {
                    icon.sprite = PuzzleData.Instance.m_challengeMirrorIcon;
                    break;
                }
            case LevelData.LevelType.Treasurebox: {
                    icon.sprite = PuzzleData.Instance.m_challengeTreasureboxIcon;
                    break;
                }
            case LevelData.LevelType.Brooch: {
                    icon.sprite = PuzzleData.Instance.m_challengeBroochIcon;
                    break;
                }
        }
    }

    /// <summary>
    /// Only Score challenges insert a number into the text. The other three types use their
    /// translation as is, and any unhandled type leaves text.text unchanged.
    /// </summary>
    public static void SetChallengeText(Text text, int levelIndex) {
        LevelData levelData = GameManager.Instance.Levels[levelIndex];
        switch (levelData.m_type) {
            case LevelData.LevelType.Score: {
                    int scoreLimitBronze = GameManager.Instance.GetLevelParams(levelIndex).m_starLimitBronze;
                    string title = Localizer.Instance.Resolve("TID_DESCR_CHALLENGE_SCORE").translation;
                    // The translation's {0} placeholder receives the bronze star limit, so "Reach
                    // {0} points" with a limit of 5000 becomes "Reach 5000 points". A translation
                    // with a placeholder beyond {0} makes string.Format throw a FormatException.
                    text.text = string.Format(title, scoreLimitBronze);
                    break;
                }
            case LevelData.LevelType.Mirror: {
                    text.text = Localizer.Instance.Resolve("TID_DESCR_CHALLENGE_MIRRORS").translation;
                    break;
                }
            case LevelData.LevelType.Treasurebox: {
                    text.text = Localizer.Instance.Resolve("TID_DESCR_CHALLENGE_TREASUREBOXES").translation;
                    break;
                }
            case LevelData.LevelType.Brooch: {
                    text.text = Localizer.Instance.Resolve("TID_DESCR_CHALLENGE_BROOCH").translation;
                    break;
                }
        }
    }

    /// <summary>
    /// GameConfig maps the shortfall to a product id. The result is then the first catalog entry
    /// whose ProductId equals that id.
    /// </summary>
    public static PaymentService.Product GetMinimumProductByMissingCoins(int coinsMissing) {
        var productId = GameConfig.Instance.GetProductIdForNotEnoughCoins(coinsMissing);
        var products = PaymentManager.Instance.PaymentService.Catalog;
        var product = products.Find(p => p.ProductId == productId);
        return product;
    }

    /// <summary>
    /// Uses the same catalog lookup as GetMinimumProductByMissingCoins, but takes the id from the
    /// configured most-popular pack.
    /// </summary>
    public static PaymentService.Product GetMostPopularProduct() {
        var mostPopularPack = GameConfig.Instance.GetMostPopularProductInfo();
        var mostPopularProductID = mostPopularPack.productId;
        var products = PaymentManager.Instance.PaymentService.Catalog;
        var product = products.Find(p => p.ProductId == mostPopularProductID);
        return product;
    }

    /// <summary>
    /// Booster ids without a case return an empty string instead of a localized name, and
    /// GetBoosterDescriptionById does the same for descriptions.
    /// </summary>
    public static string GetBoosterNameById(PuzzleData.BoosterId boosterId) {
        switch (boosterId) {
            case PuzzleData.BoosterId.Prismatic: return Localizer.Instance.Resolve("TID_BOOSTER_PRISMATIC_NAME").translation;
            case PuzzleData.BoosterId.MidasTouch: return Localizer.Instance.Resolve("TID_BOOSTER_MIDAS_TOUCH_NAME").translation;
            case PuzzleData.BoosterId.GoldenHammer: return Localizer.Instance.Resolve("TID_BOOSTER_GOLDEN_HAMMER_NAME").translation;
            default: return string.Empty;
        }
    }

    public static string GetBoosterDescriptionById(PuzzleData.BoosterId boosterId) {
        switch (boosterId) {
            case PuzzleData.BoosterId.Prismatic: return Localizer.Instance.Resolve("TID_BOOSTER_PRISMATIC_DESCR").translation;
            case PuzzleData.BoosterId.MidasTouch: return Localizer.Instance.Resolve("TID_BOOSTER_MIDAS_TOUCH_DESCR").translation;
            case PuzzleData.BoosterId.GoldenHammer: return Localizer.Instance.Resolve("TID_BOOSTER_GOLDEN_HAMMER_DESCR").translation;
            default: return string.Empty;
        }
    }

    /// <summary>
    /// The boosterIcons order is Prismatic 0, GoldenHammer 1, MidasTouch 2, so the array needs at
    /// least three entries. Any other id falls back to index 0, the Prismatic icon.
    /// </summary>
    public static Sprite GetBoosterSpriteById(PuzzleData.BoosterId boosterId) {
        switch (boosterId) {
            case PuzzleData.BoosterId.Prismatic: return PuzzleData.Instance.boosterIcons[0];
            case PuzzleData.BoosterId.GoldenHammer: return PuzzleData.Instance.boosterIcons[1];
            case PuzzleData.BoosterId.MidasTouch: return PuzzleData.Instance.boosterIcons[2];
            default: return PuzzleData.Instance.boosterIcons[0];
        }
    }

    /// <summary>
    /// The m_rankRewardImages indices 0 to 3 follow Prismatic, GoldenHammer, MidasTouch and
    /// ExtraLife. Any other item type returns null, which callers must check for.
    /// </summary>
    public static Sprite GetSpriteForRewardItemType(GameConfig.ItemTypes itemType) {
        switch (itemType) {
            case GameConfig.ItemTypes.Prismatic: return PuzzleData.Instance.m_rankRewardImages[0];
            case GameConfig.ItemTypes.GoldenHammer: return PuzzleData.Instance.m_rankRewardImages[1];
            case GameConfig.ItemTypes.MidasTouch: return PuzzleData.Instance.m_rankRewardImages[2];
            case GameConfig.ItemTypes.ExtraLife: return PuzzleData.Instance.m_rankRewardImages[3];
            default: return null;
        }
    }

    /// <summary>
    /// m_flyingRewards uses the same index order as m_rankRewardImages, so both arrays need at
    /// least four entries in that order. Other item types return null.
    /// </summary>
    public static GameObject GetEffectPrefabForRewardItemType(GameConfig.ItemTypes itemType) {
        switch (itemType) {
            case GameConfig.ItemTypes.Prismatic: return PuzzleData.Instance.m_flyingRewards[0];
            case GameConfig.ItemTypes.GoldenHammer: return PuzzleData.Instance.m_flyingRewards[1];
            case GameConfig.ItemTypes.MidasTouch: return PuzzleData.Instance.m_flyingRewards[2];
            case GameConfig.ItemTypes.ExtraLife: return PuzzleData.Instance.m_flyingRewards[3];
            default: return null;
        }
    }
}
