/*
 * Tests that drive the suits shop, the hearts shop and the settings purchases through Play's typed
 * session, then check the returned screen text and SavedParameters. Each test calls Play.Start,
 * which makes a fresh prefs file and uses seed 1. Statics such as GameManager.instance and
 * IAP.TestSucceedNext outlast a test, so the one test that sets TestSucceedNext clears it in
 * finally. OpenSuits writes gold, the current suit and an owned flag straight into SavedParameters
 * before the menu is clicked. Screens are parsed with regexes: the "buttons:" list is split on ",
 * " and the suit title is read from its quotes.
 */
using System.Linq;
using System.Text.RegularExpressions;
using QUADETRA.POAIAP;
using UnityEngine;
using Xunit;

/// <summary>Jobs 10, 11 and 12: the settings' purchases, the suits shop and the hearts shop.</summary>
public class ShopTests
{
    static string[] Buttons(string screen)
    {
        // The match stops at the end of the line. If a screen has no buttons line, the value is ""
        // and Split returns one empty string, not an empty array.
        return Regex.Match(screen, "buttons: (.*)").Groups[1].Value.Split(", ");
    }

    static string Title(string screen)
    {
        // Returns "" when no suit title is on screen, for example once the shop has closed.
        return Regex.Match(screen, "Skins_SkinTitle: \"([^\"]*)\"").Groups[1].Value;
    }

    /// <summary>Launches with this much gold and opens the suits shop on the given suit.</summary>
    static string OpenSuits(int gold, int suit = 0, string owned = null)
    {
        Play.Start();
        // These writes come after the launch, so they land in that launch's fresh prefs file.
        SavedParameters.SetParamater("Gold", gold);
        // Redraws the counter with the seeded gold, which later screens assert on. For example,
        // 2500 gold minus a 2000 price reads "500".
        GameManager.instance.GoldUIHolder.SetGoldText();
        SavedParameters.SetParamater("CurrentSuit", suit);
        if (owned != null)
        {
            // owned is a saved-parameter name such as "PimpSuit"; 1 marks the suit as owned, the
            // same value a purchase saves.
            SavedParameters.SetParamater(owned, 1);
        }
        // Closing the shop scrolls it to the saved suit, as after a round.
        GameManager.instance.SkinsUIHolder.DisableSkinsStore();
        // Waits 2 seconds before clicking the menu, as Play.StartRound does.
        return Play.Run("wait 2", "click Menu_SkinsButton", "wait 0.1");
    }

    [Fact]
    public void SuitsShopBrowsesEverySuitToComingSoonAndCloses()
    {
        string screen = OpenSuits(0);
        Assert.Equal("Major Tom", Title(screen));
        // The count is owned suits over 20. With no ownership flags seeded, only the default suit
        // counts.
        Assert.Contains("Skins_SkinAmountText: \"1/20\"", screen);
        Assert.Contains("Skins_PlayButton", Buttons(screen));

        // titles[i] is read after i+1 right clicks, so titles[19] is the entry 20 steps past Major
        // Tom. Each 0.4 s wait lets the scroll settle before the title is read.
        string[] titles = Enumerable.Range(0, 20).Select(i => Title(Play.Run("click Skins_RightArrow", "wait 0.4"))).ToArray();
        // All 20 titles are distinct, so "Coming Soon..." is reached only on the last click.
        Assert.Equal(20, titles.Distinct().Count());
        Assert.Equal("P.I.M.P", titles[0]);
        Assert.Equal("Coming Soon...", titles[19]);

        // A 21st right click stays on "Coming Soon...", so the arrow does not move past the end.
        screen = Play.Run("click Skins_RightArrow", "wait 0.4");
        Assert.Equal("Coming Soon...", Title(screen));
        Assert.DoesNotContain("Skins_Gold:", screen);
        Assert.DoesNotContain(Buttons(screen), b => b == "Skins_BuyButton" || b == "Skins_CantBuyButton" || b == "Skins_PlayButton");
        Assert.Equal("Tomyan", Title(Play.Run("click Skins_LeftArrow", "wait 0.4")));

        Assert.Contains("Menu_SkinsButton", Buttons(Play.Run("click Skins_XButton")));
        // Reopened, the shop shows the suit in use again.
        Assert.Equal("Major Tom", Title(Play.Run("click Menu_SkinsButton", "wait 0.1")));
    }

    [Fact]
    public void SwipingTheSuitsPanelSettlesOnTheNextSuitAndNotPastTheFirst()
    {
        OpenSuits(0);
        // Each swipe drags 300 px across the panel and then waits 1 s for it to settle.
        string[] left = { "touch 600 640", "move 300 640", "release", "wait 1" };
        string[] right = { "touch 300 640", "move 600 640", "release", "wait 1" };
        Assert.Equal("P.I.M.P", Title(Play.Run(left)));
        Assert.Equal("Big Boned Tom", Title(Play.Run(left)));
        Assert.Equal("P.I.M.P", Title(Play.Run(right)));
        Assert.Equal("Major Tom", Title(Play.Run(right)));
        // A right swipe on the first suit stays on Major Tom.
        Assert.Equal("Major Tom", Title(Play.Run(right)));
    }

    /// <summary>Price markers and buttons: gold suits show their price and buy or can't-buy by the gold;
    /// store suits show their price and buy; owned suits show only play.</summary>
    [Theory]
    [InlineData(1, 2000, null, "2000", true, "Skins_BuyButton")]
    [InlineData(1, 1999, null, "2000", true, "Skins_CantBuyButton")]
    [InlineData(1, 0, "PimpSuit", null, false, "Skins_PlayButton")]
    [InlineData(18, 0, null, "$ 2.99", false, "Skins_BuyButton")]
    public void SuitButtonsFollowPriceGoldAndOwnership(int suit, int gold, string owned, string price, bool goldImage, string shown)
    {
        string screen = OpenSuits(gold, suit, owned);
        // Suits with no price marker yield "", which matches the rows where price is null.
        Assert.Equal(price == null ? "" : price, Regex.Match(screen, "Skins_Gold: \"([^\"]*)\"").Groups[1].Value);
        Assert.Equal(goldImage, GameManager.instance.SkinsUIHolder.skinsGoldImage.enabled);
        string[] choices = { "Skins_BuyButton", "Skins_CantBuyButton", "Skins_PlayButton" };
        // Keeps only the three action buttons, so exactly one of them may be shown. The 2000 and
        // 1999 rows show that gold exactly equal to the price is enough to buy.
        Assert.Equal(new[] { shown }, Buttons(screen).Where(choices.Contains));
    }

    /// <summary>Reopened on the suit in use, the shop rebuilds its buttons; only "Coming Soon..." hides them
    /// all (Winnie, index 13, was once taken for it).</summary>
    [Fact]
    public void ReopeningOnTheSuitInUseShowsItsPlayButton()
    {
        // Winnie is both the suit in use and owned, so its play button must come back after the
        // shop reopens.
        OpenSuits(0, (int)Suits.WinnieSuitIdx, "WinnieSuit");
        string screen = Play.Run("click Skins_XButton", "click Menu_SkinsButton", "wait 0.1");
        Assert.Equal("Winnie the Astronaut", Title(screen));
        Assert.Contains("Skins_PlayButton", Buttons(screen));
    }

    [Fact]
    public void BuyingASuitWithEnoughGoldUnlocksItAndTakesTheGold()
    {
        OpenSuits(2500);
        string screen = Play.Run("click Skins_RightArrow", "wait 0.4", "click Skins_BuyButton");
        Assert.Contains("Gold_Counter: \"500\"", screen);
        Assert.Contains("Skins_SkinAmountText: \"2/20\"", screen);
        Assert.Contains("Skins_PlayButton", Buttons(screen));
        Assert.DoesNotContain("Skins_Gold:", screen);
        Assert.Equal(1, SavedParameters.GetParameter("PimpSuit"));
        // 2500 - 2000 = 500, and the same amount is both saved and displayed.
        Assert.Equal(500, SavedParameters.GetParameter("Gold"));
    }

    [Fact]
    public void TooLittleGoldShakesTheGoldCounter()
    {
        OpenSuits(1500);
        string screen = Play.Run("click Skins_RightArrow", "wait 0.4", "click Skins_CantBuyButton");
        // 1500 is below the 2000 price, so the counter keeps its value and gains a scale, which is
        // the shake.
        Assert.Contains("Gold_Counter: \"1500\" scale ", screen);
        Assert.Contains("Skins_CantBuyButton", Buttons(screen));
        Assert.Equal(0, SavedParameters.GetParameter("PimpSuit"));
        // After a further 0.2 s the scale is gone, so the shake ends within that time.
        Assert.Contains("Gold_Counter: \"1500\" |", Play.Run("wait 0.2"));
    }

    [Fact]
    public void PlayingASuitSavesItReskinsTomAndStartsARound()
    {
        OpenSuits(0);
        // Ownership is set after the shop opens; the right-arrow click then shows play instead of
        // buy for the next suit.
        SavedParameters.SetParamater("PimpSuit", 1);
        // A part of Tom that shows no sprite is passed over by the reskin.
        Round.Tom.FindChild("Hands_Animation").GetComponent<SpriteRenderer>().sprite = null;
        string screen = Play.Run("click Skins_RightArrow", "wait 0.4", "click Skins_PlayButton");
        Assert.DoesNotContain("Error", screen);
        Assert.Equal(1, SavedParameters.GetParameter("CurrentSuit"));
        Assert.Contains("log: [Resources] loaded Skins/Skin_Pimp: Tom, TomHands", screen);
        // No Skins_ element remains, so the shop has closed.
        Assert.DoesNotContain("Skins_", screen);
        // The same wait, touch and release used by Play.StartRound must lead to the Game state.
        Assert.Contains("state Game ", Play.Run("wait 3", "touch 360 300", "release"));
    }

    /// <summary>The store suits (price markers -2 and -3) go to a purchase that stays unpaid.</summary>
    [Theory]
    [InlineData(18, "DoubleGold", "Thom of Asgard")]
    [InlineData(19, "DoubleLives", "Tomald Trump")]
    public void StoreSuitPurchaseEndsUnpaidAndTheShopStaysUsable(int suit, string product, string previous)
    {
        OpenSuits(0, suit);
        string screen = Play.Run("click Skins_BuyButton");
        Assert.Contains("log: [IAP] purchase " + product + " failed", screen);
        // No "Please wait" text remains after the failed purchase.
        Assert.DoesNotContain("Please wait", screen);
        Assert.Contains("Skins_SkinAmountText: \"1/20\"", screen);
        // Skip(1) passes over the first listed button; the rest must be exactly these four, in
        // this order.
        Assert.Equal(new[] { "Skins_XButton", "Skins_LeftArrow", "Skins_RightArrow", "Skins_BuyButton" }, Buttons(screen).Skip(1));
        Assert.Equal(previous, Title(Play.Run("click Skins_LeftArrow", "wait 0.4")));
    }

    [Fact]
    public void PaidStoreSuitUnlocksInTheOpenShop()
    {
        OpenSuits(0, 18);
        // Only the next DoubleGold purchase succeeds; without this line the purchase fails, as in
        // the test above.
        IAP.TestSucceedNext = IAPProductEnum.DoubleGold;
        try
        {
            string screen = Play.Run("click Skins_BuyButton");
            Assert.Contains("log: [IAP] purchase DoubleGold succeeded", screen);
            Assert.Contains("Skins_SkinAmountText: \"2/20\"", screen);
            Assert.Contains("Skins_PlayButton", Buttons(screen));
            // Paying for the DoubleGold product at suit 18 sets the DonaldSuit flag.
            Assert.Equal(1, SavedParameters.GetParameter("DonaldSuit"));
        }
        finally
        {
            // Cleared even when an assert throws, so later tests still see unpaid purchases.
            IAP.TestSucceedNext = null;
        }
    }

    [Fact]
    public void VideoGivesTwoHundredFiftyGoldOnce()
    {
        OpenSuits(0);
        // Opened twice before the video: the reward still comes once.
        string screen = Play.Run("click Skins_XButton", "click Menu_SkinsButton", "click Skins_WatchGold");
        Assert.Contains("log: [Ads] rewarded video shown and watched", screen);
        Assert.Contains("Gold_Counter: \"250\"", screen);
        Assert.DoesNotContain("Skins_WatchGold", Buttons(screen));
        screen = Play.Run("click Skins_XButton", "click Menu_SkinsButton");
        Assert.DoesNotContain("Skins_WatchGold", Buttons(screen));
        // Starting from 0 gold, one video gives 250, and reopening the shop does not offer
        // another.
        Assert.Equal(250, SavedParameters.GetParameter("Gold"));
    }

    [Fact]
    public void HeartsShopPurchasesEndUnpaidAndItCloses()
    {
        Play.Start();
        string screen = Play.Run("wait 2", "click Menu_StoreButton");
        string[] packs = { "Store_10HeartsButton", "Store_25HeartsButton", "Store_100HeartsButton", "Store_RemoveAdsButton" };
        Assert.Equal(packs, Buttons(screen).Intersect(packs));
        // Zip pairs each button with its billing product by position, and the tuple is
        // deconstructed from each pair.
        foreach ((string button, string sku) in packs.Zip(new[] { "mthearts10", "mthearts25", "mthearts100", "mtremoveads" }))
        {
            screen = Play.Run("click " + button);
            Assert.Contains("log: [OpenIAB] purchase " + sku + " failed: not paid", screen);
            Assert.DoesNotContain("Please wait", screen);
            // Hearts stay at the starting 7 after every unpaid purchase.
            Assert.Contains("Hearts_Counter: \"7\"", screen);
            Assert.Equal(packs, Buttons(screen).Intersect(packs));
        }
        Assert.Contains("Menu_StoreButton", Buttons(Play.Run("click Store_XButton")));
    }

    [Fact]
    public void HeartsShopVideoGivesAFreeLifeOncePerRound()
    {
        Play.Start();
        string screen = Play.Run("wait 2", "click Menu_StoreButton", "click Store_WatchLife");
        // The video raises hearts from the starting 7 to 8.
        Assert.Contains("Hearts_Counter: \"8\"", screen);
        Assert.DoesNotContain("Store_WatchLife", Buttons(screen));
        // Reopening the store does not bring the video button back.
        Assert.DoesNotContain("Store_WatchLife", Buttons(Play.Run("click Store_XButton", "click Menu_StoreButton")));
    }

    [Fact]
    public void SettingsRemoveAdsAndRestoreRunThroughBilling()
    {
        Play.Start();
        string screen = Play.Run("wait 2", "click Menu_SettingsButton", "click Settings_RemoveAdsButton");
        Assert.Contains("log: [OpenIAB] purchase mtremoveads failed: not paid", screen);
        Assert.DoesNotContain("Please wait", screen);
        screen = Play.Run("click Settings_RestoreIAPButton");
        Assert.Contains("log: [OpenIAB] restore: nothing to restore", screen);
        // The settings stay open after the failed purchase and the empty restore, with both
        // buttons still listed.
        Assert.Contains("Settings_RemoveAdsButton", Buttons(screen));
        Assert.Contains("Settings_RestoreIAPButton", Buttons(screen));
    }
}
