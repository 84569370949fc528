using System;
using System.Linq;
using Ralriro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// Lives, coins and the shop on the map, against the stand-in game server on a free loopback port.
public class ShopTests : IDisposable
{
    readonly GameServer m_server;

    static PopupManager Popups { get { return PopupManager.Instance; } }

    public ShopTests()
    {
        m_server = TestGame.StartServer();
        TestGame.Boot(false);
        TestGame.Until(() => TestGame.OnMap && !Popups.IsAnyPopupOpen());
    }

    public void Dispose()
    {
        TestGame.StopServer(m_server);
    }

    static string Hud(string name)
    {
        return Popups.HudTop.GetComponentsInChildren<Text>(true).First(t => t.name == name).text;
    }

    static PopupShop OpenShop()
    {
        Popups.HudTop.OpenShop();
        PopupShop shop = Popups.GetPopup<PopupShop>();
        TestGame.Until(() => TestGame.Opened(shop));
        return shop;
    }

    [Fact]
    public void AFailedLevelCostsALifeThatTheHudCountsDownAndQRefills()
    {
        GameManager.Instance.StartLevel(0);
        TestGame.Until(() => LevelManager.Instance != null && LevelManager.Instance.CurrentStateName == "PlayerMove");
        LevelManager.Instance.DebugLevelFailed();
        TestGame.Until(() => Popups.GetPopup<PopupLevelFailed>().IsOpened());
        Assert.Equal(2, Inventory.Instance.LivesCount);
        Popups.GetPopup<PopupLevelFailed>().OnDone();
        TestGame.Until(() => TestGame.OnMap);

        Assert.Equal("2", Hud("Lives"));
        Assert.Matches("^09:[0-5][0-9]$", Hud("LifeTimer"));
        Input.PressKey(KeyCode.Q);
        Engine.Run(0.5f);
        Assert.Equal("3", Hud("Lives"));
        Assert.Equal("Full", Hud("LifeTimer"));
    }

    [Fact]
    public void WithNoLifeALevelOpensOutOfHeartsWhoseRefillCostsCoinsAndStartsIt()
    {
        Inventory.Instance.SpendLives(3);
        SelectableLevel level = UnityEngine.Object.FindObjectsOfType<SelectableLevel>().First(l => l.name == "Level1");
        Camera camera = UnityEngine.Object.FindObjectsOfType<Camera>().Where(c => (c.cullingMask & (1 << 15)) != 0).OrderByDescending(c => c.depth).First();
        TestGame.Press(camera, level.GetComponent<Collider>().bounds.center);
        PopupOutOfHearts popup = Popups.GetPopup<PopupOutOfHearts>();
        TestGame.Until(() => TestGame.Opened(popup));
        Assert.Equal("Out of hearts!", popup.GetComponentsInChildren<Text>().First(t => t.name == "m_title").text);

        popup.OnRefill();
        TestGame.Until(() => Popups.GetPopup<PopupLevelInfo>().IsOpened());
        Assert.False(popup.IsOpened());
        Assert.Equal(3, Inventory.Instance.LivesCount);
        Assert.Equal(1000 - 12, Inventory.Instance.HardCoinsCount);

        Inventory.Instance.SpendLives(1);
        Popups.HudTop.OpenLifeShop();
        TestGame.Until(() => TestGame.Opened(popup));
        Assert.Equal("Refill your hearts", popup.GetComponentsInChildren<Text>().First(t => t.name == "m_title").text);
        popup.OnClose();
        TestGame.Until(() => !popup.IsOpened());
        Assert.Equal(2, Inventory.Instance.LivesCount);
    }

    [Fact]
    public void NotEnoughCoinsOffersTheMostPopularPackThenTheShop()
    {
        TestGame.SetServerCoins(3);
        Inventory.Instance.SpendLives(1);
        Popups.HudTop.OpenLifeShop();
        PopupOutOfHearts popup = Popups.GetPopup<PopupOutOfHearts>();
        TestGame.Until(() => TestGame.Opened(popup));
        popup.OnRefill();
        PopupNotEnoughCoins notEnough = Popups.GetPopup<PopupNotEnoughCoins>();
        TestGame.Until(() => TestGame.Opened(notEnough));
        var texts = notEnough.GetComponentsInChildren<Text>().Select(t => t.text).ToList();
        Assert.Contains("You need 9 more coins.", texts);
        Assert.Contains("Bag of Gems", texts);

        notEnough.OnShop();
        TestGame.Until(() => Popups.GetPopup<PopupShop>().IsOpened() && !notEnough.IsOpened());
        Popups.GetPopup<PopupShop>().OnClose();
        TestGame.Until(() => !Popups.GetPopup<PopupShop>().IsOpened());
        Assert.True(TestGame.Opened(popup));
        Assert.Equal(3, Inventory.Instance.HardCoinsCount);
        Assert.Equal(2, Inventory.Instance.LivesCount);
    }

    [Fact]
    public void AServerErrorShowsTheGenericErrorAndGivesNothing()
    {
        GameClient.Instance.IsFailBuyItem = true;
        Inventory.Instance.SpendLives(1);
        Popups.HudTop.OpenLifeShop();
        PopupOutOfHearts popup = Popups.GetPopup<PopupOutOfHearts>();
        TestGame.Until(() => TestGame.Opened(popup));
        popup.OnRefill();
        TestGame.Until(() => Popups.GetPopup<PopupGenericError>().IsOpened());
        GameClient.Instance.IsFailBuyItem = false;
        Assert.Equal(2, Inventory.Instance.LivesCount);
        Assert.Equal(1000, Inventory.Instance.HardCoinsCount);
    }

    [Fact]
    public void ABuyAnsweredAfterThePopupClosedIsCancelledAndRefunded()
    {
        TestGame.SetServerCoins(100);
        PopupExtraBoosterOrTurns popup = Popups.GetPopup<PopupExtraBoosterOrTurns>();
        popup.UpdateModel(0, true);
        popup.Open();
        TestGame.Until(() => TestGame.Opened(popup));
        popup.OnBuy();
        popup.Close();
        TestGame.Until(() => Inventory.Instance.HardCoinsCount != 100);
        TestGame.Until(() => Inventory.Instance.HardCoinsCount == 100);
        Assert.Equal(0, Inventory.Instance.GetCountOfPrismatics());
    }

    [Fact]
    public void TheShopListsTheCatalogAndAPaidPurchaseGivesTheBundleChecksTheWalletAndClosesIt()
    {
        ServicePayment.SetPaidByTest(true);
        PopupShop shop = OpenShop();
        Assert.Equal(new[] { "Bag of Gems", "Crate of Gems", "Pile of Gems", "Pouch of Gems", "Box of Gems" },
            shop.GetComponentsInChildren<ProductButtonBase>().Select(b => b.GetComponentsInChildren<Text>().First(t => t.name == "m_name").text));

        int statusUpdates = 0;
        Action<srv.PlayerStatusResponse> count = s => statusUpdates++;
        GameClient.OnPlayerStatusUpdate += count;
        PaymentService.Product pack = PaymentManager.Instance.PaymentService.Catalog.First(p => p.ProductId == "starterpack");
        shop.InstantiateStandaloneProductButton(pack, shop.transform).GetComponent<ProductButtonBase>().OnBuy();
        TestGame.Until(() => !shop.IsOpened());
        GameClient.OnPlayerStatusUpdate -= count;
        Assert.Equal(1, statusUpdates);
        Assert.Equal(3, Inventory.Instance.GetCountOfPrismatics());
        Assert.Equal(3, Inventory.Instance.GetCountOfGoldenHammers());
        Assert.Equal(1000 + 600, Inventory.Instance.HardCoinsCount);
        Assert.False(Popups.GetPopup<PopupGenericError>().IsOpened());
    }

    [Fact]
    public void AnUnpaidPurchaseShowsTheErrorAndGivesNothing()
    {
        PopupShop shop = OpenShop();
        PaymentService.Product pack = PaymentManager.Instance.PaymentService.Catalog.First(p => p.ProductId == "starterpack");
        shop.InstantiateStandaloneProductButton(pack, shop.transform).GetComponent<ProductButtonBase>().OnBuy();
        TestGame.Until(() => Popups.GetPopup<PopupGenericError>().IsOpened());
        Engine.Run(1f);
        Assert.True(shop.IsOpened());
        Assert.Equal(0, Inventory.Instance.GetCountOfPrismatics());
        Assert.Equal(1000, Inventory.Instance.HardCoinsCount);
    }

    [Fact]
    public void TheHudCoinCounterFollowsThePlayerStatusUnlessFrozen()
    {
        TestGame.SetServerCoins(77);
        Engine.Frame();
        Assert.Equal("77", Hud("Coins"));
        EventManager.SendSimpleEvent(Events.CoinsCounterFreeze);
        TestGame.SetServerCoins(80);
        Engine.Frame();
        Assert.Equal("77", Hud("Coins"));
        EventManager.SendSimpleEvent(Events.CoinsCounterUnfreeze);
        Engine.Frame();
        Assert.Equal("80", Hud("Coins"));
    }
}
