/*
 * Tests the gift shop, the chips shop and the send-chips popup, each built by a window builder the
 * test registers before StartGame. Gift and chips purchases start from the second user's profile
 * page, and sending chips starts from that user's leaderboard row. Each test compares the texts
 * shown in the popup with the server's balances and records before and after the action.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>Gift shop, chips shop, send chips.</summary>
public class ShopTests : GameTest
{
    /// <summary>
    /// Builds ten gift frames and four category buttons. The category buttons are registered in the
    /// controller's list in creation order, which the test indexes.
    /// </summary>
    static void GiftsShopWindow(GameObject root)
    {
        GiftShop shop = root.AddComponent<GiftShop>();
        shop.giftFrames = Enumerable.Range(0, 10).Select(i =>
        {
            GiftShopFrame f = Add<GiftShopFrame>("gift" + i, root.transform);
            f.photo = Go("photo", f.transform);
            f.photo.AddComponent<Image>();
            f.my_name = Add<Text>("name", f.transform);
            f.price = Add<Text>("price", f.transform);
            return f.gameObject;
        }).ToList();
        Transform categories = Add<GlobalGiftShopController>("categories", root.transform).transform;
        for (int i = 0; i < 4; i++)
        {
            CustomButton b = Add<CustomButton>("category" + i, categories);
            Add<Text>("label", b.transform);
            categories.GetComponent<GlobalGiftShopController>().buttons.Add(b);
        }
    }

    /// <summary>
    /// Joins the active frames as "name=price", separated by commas, for one-line comparison.
    /// </summary>
    static string Shown()
    {
        return string.Join(",", Singleton<GiftShop>.Instance.giftFrames.Where(g => g.activeSelf)
            .Select(g => g.GetComponent<GiftShopFrame>().my_name.text + "=" + g.GetComponent<GiftShopFrame>().price.text));
    }

    static void Send(string gift)
    {
        // First throws if no active or inactive frame carries that name.
        Singleton<GiftShop>.Instance.giftFrames.Select(g => g.GetComponent<GiftShopFrame>()).First(f => f.my_name.text == gift).Click();
    }

    [Fact]
    public void GiftShopShowsCategoriesPricesAndSendsTheGift()
    {
        Window(WindowType.ProfileRoot, ProfileTests.ProfileWindow);
        Window(WindowType.GiftsShop, GiftsShopWindow);
        StartGame();
        // the gift button of Ann's profile
        ProfileTests.OpenProfileOf(2);
        Click(Profile_Page.Instance.buttonBlock.GetComponentInChildren<OpenGiftShopButton>());
        Assert.True(Until(() => Shown().StartsWith("Beer"), 5));
        List<CustomButton> buttons = Singleton<GlobalGiftShopController>.Instance.buttons;
        // Only three categories exist, so the fourth button stays hidden.
        Assert.Equal(new[] { "Drinks", "Flowers", "Luxury" }, buttons.Where(b => b.gameObject.activeSelf).Select(b => b.GetComponentInChildren<Text>().text));
        Assert.False(buttons[3].gameObject.activeSelf);
        Assert.Equal("Beer=FREE,Coffee=100,Cocktail=500,Champagne=1.99", Shown());
        buttons[2].Click();
        Assert.Equal("Cigar=1000,Watch=50000,Sports Car=4.99,Yacht=1000000", Shown());
        // Paging right within the Luxury category still leaves Cigar first.
        Singleton<GiftShop>.Instance.RightButtonClick();
        Assert.StartsWith("Cigar", Shown());
        buttons[1].Click();
        decimal balance = Server.User(1).balance;
        Send("Tulips");
        Assert.True(Until(() => WindowText(WindowType.ViewMessage) == "Your gift has been sent!", 5));
        // The balance drops by 300 for the gift, and the receiver's last gift record has id 6.
        Assert.Equal(balance - 300, Server.User(1).balance);
        Assert.Equal(6, Server.User(2).gifts.Last().gift_id);
        Assert.False(IsOpen(WindowType.GiftsShop));
    }

    /// <summary>
    /// The frame is created with false, so it appears only once the shop fills it; the test waits
    /// for the special pack to become active.
    /// </summary>
    static BuyChipsFrame Pack(Transform parent)
    {
        BuyChipsFrame f = Go("pack", parent, false).AddComponent<BuyChipsFrame>();
        f.buttonBuy = Add<BuyChipsButton>("buy", f.transform);
        f.chipsName = Add<Text>("name", f.transform);
        f.cost = Add<Text>("cost", f.transform);
        return f;
    }

    [Fact]
    public void ChipsShopWaitsForTheStoreListsPacksAndBuyingEndsUnpaid()
    {
        Window(WindowType.ProfileRoot, ProfileTests.ProfileWindow);
        Window(WindowType.BuyChips, r => { });
        Window(WindowType.BuyVipMessage, r => r.AddComponent<CloseBuyVipMessage>());
        Window(WindowType.ChipsShop, r =>
        {
            ChipsShop shop = r.AddComponent<ChipsShop>();
            // Set and Get reach the shop's fields by name, since the test has no other handle on
            // them.
            Set(shop, "playerName", Add<Text>("player", r.transform));
            Set(shop, "photo", Go("photo", r.transform));
            Set(shop, "chipsFrames", Enumerable.Range(0, 4).Select(i => Pack(r.transform)).ToList());
            Set(shop, "spetialChips", Pack(r.transform));
        });
        StartGame();
        // the chips-gift button of Ann's profile
        ProfileTests.OpenProfileOf(2);
        OpenChipsShop open = Get<OpenChipsShop>(Profile_Page.Instance, "openGiftShopButton");
        // The store is not yet initialized, so opening the shop has to wait for chipsIsInit.
        Assert.False(Provider.Instance.InAppManager.IsInitialized());
        open.Click();
        Assert.True(Until(() => IsOpen(WindowType.ChipsShop) && ChipsShop.Instance.chipsIsInit, 5));
        Assert.Equal("Ann", Get<Text>(ChipsShop.Instance, "playerName").text);
        List<BuyChipsFrame> packs = Get<List<BuyChipsFrame>>(ChipsShop.Instance, "chipsFrames");
        BuyChipsFrame most = Get<BuyChipsFrame>(ChipsShop.Instance, "spetialChips");
        Assert.True(Until(() => most.gameObject.activeSelf, 5));
        Assert.Equal(new[] { "10,000 Chips", "60,000 Chips", "400,000 Chips", "1,000,000 Chips" }, packs.Select(p => p.chipsName.text));
        Assert.Equal("150,000 Chips", most.chipsName.text);
        Assert.Equal(new[] { "$0.99", "$4.99", "$19.99", "$49.99" }, packs.Select(p => p.cost.text));
        Assert.Equal("$9.99", most.cost.text);
        decimal balance = Server.User(1).balance;
        most.buttonBuy.Click();
        // The purchase ends with a declined payment and a message, and the server balance stays
        // unchanged.
        Assert.True(Until(() => WindowText(WindowType.ViewMessage) == "The purchase was not completed (PaymentDeclined).", 5));
        Assert.Equal(balance, Server.User(1).balance);
        // the VIP message's close opens BuyChips
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyVipMessage).GetComponent<CloseBuyVipMessage>().Click();
        Assert.True(IsOpen(WindowType.BuyChips) && !IsOpen(WindowType.BuyVipMessage));
    }

    [Fact]
    public void SendChipsAsksTheLimitAndMovesTheChips()
    {
        Window(WindowType.Leaderboard, r => LeaderboardTests.Board(r, 3, true));
        Window(WindowType.SendChips, r =>
        {
            SendChipsPopUp p = r.AddComponent<SendChipsPopUp>();
            p.sendButton = Add<tk2dUIItem>("send", r.transform);
            p.topText = Add<tk2dTextMesh>("top", r.transform);
            p.middleText = Add<tk2dTextMesh>("middle", r.transform);
            p.globalText = Add<tk2dTextMesh>("global", r.transform);
            // The popup fills the {limit1} and {limit2} placeholders, giving "1000 of 5000, 5000
            // left" below.
            p.globalText.text = " of {limit1}, {limit2} left";
        });
        StartGame();
        Provider.Instance.ApplicationManager.SendLeaderBoard(true);
        Assert.True(Until(() => LeaderboardTests.Names<RalriRen.LeaderboardPage>() == "Ann,Bob,Player", 5));
        // the send-chips button of Ann's row (buttons: Invite, SendChips, ...)
        CustomButton send = Object.FindObjectsOfType<RalriRen.LeaderboardFrame>().First(f => f.user_id == "2" && f.gameObject.activeInHierarchy).buttonHolder[1];
        send.Click();
        Assert.True(Until(() => IsOpen(WindowType.SendChips), 5));
        SendChipsPopUp popup = Object.FindObjectOfType<SendChipsPopUp>();
        Assert.Equal("1000 Chips", popup.topText.text);
        Assert.Equal("Send 1000 poker chips to Ann", popup.middleText.text);
        Assert.Equal("1000 of 5000, 5000 left", popup.globalText.text);
        decimal mine = Server.User(1).balance, hers = Server.User(2).balance;
        Click(popup.sendButton);
        // The client balance updates before the server balances are compared.
        Assert.True(Until(() => Player.userInfo.balance == mine - 1000, 5));
        Assert.Equal(hers + 1000, Server.User(2).balance);
        Assert.Equal(mine - 1000, Server.User(1).balance);
        // the receiver's daily limit is used up, then the sender lacks the chips
        Server.User(2).receivedToday = 3000;
        send.Click();
        Assert.True(Until(() => WindowText(WindowType.ViewMessage) == ErrorMsg.GetError(Error.SendChipsZero), 5));
        Singleton<PopupViewManager>.Instance.ClosePopup();
        EngineHost.RunFrame();
        Server.User(2).receivedToday = 0;
        // A 500 balance event leaves the sender short of the 1000 send, so the NotMoney error
        // appears and the send popup never opens.
        Server.PostEvent(1, "{\"type\":\"balance\",\"balance\":500}");
        Assert.True(Until(() => Player.userInfo.balance == 500, 5));
        send.Click();
        Assert.True(Until(() => WindowText(WindowType.ViewMessage) == ErrorMsg.GetError(Error.NotMoney), 5));
        Assert.False(IsOpen(WindowType.SendChips));
    }
}
