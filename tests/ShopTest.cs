/*
 * Tests for the upgrade window, shop purchases, daily free gold from rewarded videos and the
 * banner, driven through SceneTest like the other scene tests. Gold, levels and ad flags are set
 * on SaveData before a start and read back from it afterwards. Ad and store events are found as
 * lines in Output. StandInStore supplies product prices. With paying set to true, purchases
 * succeed; left false, the purchases in these tests change nothing.
 */
using System;
using System.Linq;
using Player;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTest : SceneTest
{
    const string Upgrade = "CanvasGameUI/UpgradeWindow/";
    const string Shop = "CanvasGameUI/ShopWindow/";

    static bool Interactable(string path)
    {
        return At(path).GetComponent<Button>().interactable;
    }

    /// <summary>
    /// Joins the texts of the first four children from child 3 down to child 0, so child 0 holds
    /// the ones digit. Example: children 0 to 3 showing 7, 1, 0, 0 give "0017", which parses to 17.
    /// int.Parse throws if the texts do not form a number.
    /// </summary>
    static int Digits(string path)
    {
        UnityEngine.Transform display = At(path).transform;
        return int.Parse(string.Concat(Enumerable.Range(0, 4).Reverse().Select(i => display.GetChild(i).GetComponent<Text>().text)));
    }

    /// <summary>
    /// Returns the latest Output line that starts with Banner. Last throws if there is no such
    /// line.
    /// </summary>
    string LastBanner()
    {
        return Output.Split('\n').Last(l => l.StartsWith("Banner"));
    }

    int Count(string line)
    {
        return Output.Split('\n').Count(l => l.StartsWith(line));
    }

    [Fact]
    public void UpgradeIsBoughtWithEnoughGoldAndRefusedWithoutSpending()
    {
        SaveData.gold = 2500;
        Start();
        Host.Wait(5);
        Run("call Manager.UpgradeWindowOpen");
        Assert.Equal("2500", TextAt(Upgrade + "Gold/Text"));
        Assert.Equal("1800", TextAt(Upgrade + "ButtonReset/gold/Text"));
        Assert.Equal("5400", TextAt(Upgrade + "ButtonHint/gold/Text"));

        // The reset upgrade and a reroll are both paid: 2500 - 1800 - 690 leaves 10 gold.
        Run("call Manager.UpgradeWindowReset");
        Run("call Manager.UpgradeWindowClearGold");
        Host.Wait(15);
        Assert.Equal(10, SaveData.gold);
        Assert.Equal("10", TextAt(Upgrade + "Gold/Text"));
        // At reset level 2 the button shows "2 pcs" and the next price, 5400.
        Assert.Equal("2 pcs", TextAt(Upgrade + "ButtonReset/Text"));
        Assert.Equal("5400", TextAt(Upgrade + "ButtonReset/gold/Text"));
        Assert.Equal(SaveData.minGoldChance, Digits(Upgrade + "ButtonClearGold/min_gold"));
        Assert.Equal(SaveData.maxGoldChance, Digits(Upgrade + "ButtonClearGold/max_gold"));

        // With 10 gold both upgrades are refused: NoGoldMSG appears, gold and levels stay
        // unchanged, and the message hides within three seconds.
        Run("call Manager.UpgradeWindowReset");
        Run("call Manager.UpgradeWindowHint");
        Assert.True(At(Upgrade + "NoGoldMSG").activeSelf);
        Assert.Equal(10, SaveData.gold);
        Assert.Equal(2, SaveData.resetLevel);
        Assert.Equal(1, SaveData.hintLevel);
        Host.Wait(3);
        Assert.False(At(Upgrade + "NoGoldMSG").activeSelf);
    }

    [Fact]
    public void UpgradePricesFollowTheTableAndTheHintCostsThreeTimes()
    {
        SaveData.gold = 1000000;
        Start();
        Host.Wait(5);
        Run("call Manager.UpgradeWindowOpen");
        // Each round buys one reset and one hint upgrade at the listed price, with the hint
        // costing three times as much, so gold drops by 4 × price. The first round costs 1800 +
        // 5400 = 7200. The repeated 34200 shows the last price holds. Eight rounds take both
        // levels from 1 to 9.
        foreach (int price in new[] { 1800, 5400, 9000, 14400, 18000, 23400, 34200, 34200 })
        {
            int gold = SaveData.gold;
            Assert.Equal(price.ToString(), TextAt(Upgrade + "ButtonReset/gold/Text"));
            Assert.Equal((price * 3).ToString(), TextAt(Upgrade + "ButtonHint/gold/Text"));
            Run("call Manager.UpgradeWindowReset");
            Run("call Manager.UpgradeWindowHint");
            Assert.Equal(gold - 4 * price, SaveData.gold);
        }
        Assert.Equal(9, SaveData.resetLevel);
        Assert.Equal(9, SaveData.hintLevel);
    }

    [Fact]
    public void RerollDrawsMinimumFrom1To2222AndMaximumFromMinimumTo3333()
    {
        // This is enough for exactly 3000 rerolls at 690 each, plus 689 left over, one short of
        // another reroll.
        SaveData.gold = 690 * 3000 + 689;
        Start();
        Host.Wait(5);
        Run("call Manager.UpgradeWindowOpen");
        for (int i = 0; i < 3000; i++)
        {
            Run("call Manager.UpgradeWindowClearGold");
            Assert.InRange(SaveData.minGoldChance, 1, 2222);
            Assert.InRange(SaveData.maxGoldChance, SaveData.minGoldChance, 3333);
        }
        int min = SaveData.minGoldChance;
        int max = SaveData.maxGoldChance;

        // The 3001st reroll is refused: gold stays at 689, both chances keep their values, and
        // NoGoldMSG appears.
        Run("call Manager.UpgradeWindowClearGold");
        Assert.Equal(689, SaveData.gold);
        Assert.Equal(min, SaveData.minGoldChance);
        Assert.Equal(max, SaveData.maxGoldChance);
        Assert.True(At(Upgrade + "NoGoldMSG").activeSelf);
    }

    [Fact]
    public void UpgradedLevelsAreTheChargesGivenBackAfterAnInterstitial()
    {
        // 1800 + 5400 buys two reset upgrades and the other 5400 buys one hint upgrade, leaving
        // reset level 3 and hint level 2.
        SaveData.gold = 1800 + 5400 + 5400;
        Start();
        Host.Wait(5);
        Run("call Manager.UpgradeWindowOpen");
        Run("call Manager.UpgradeWindowReset");
        Run("call Manager.UpgradeWindowReset");
        Run("call Manager.UpgradeWindowHint");
        Run("call Manager.UpgradeWindowClose");
        Host.Wait(1);
        // With both counts emptied, the two calls each show an interstitial, and the counts come
        // back equal to the upgraded levels, 3 and 2.
        SaveData.resetRemain = 0;
        SaveData.hintRemain = 0;

        Run("call Manager.ButtonReset");
        Run("call Manager.ButtonGame 1");
        Assert.Equal(2, Count("Interstitial shown"));
        Assert.Equal("Restart(3)", TextAt("CanvasGameUI/Reset/Text"));
        Assert.Equal("Hint(2)", TextAt("CanvasGameUI/Hint/Text"));
    }

    [Fact]
    public void PurchaseRefusedByTheStoreChangesNothingAndAPaidOneRemovesTheAd()
    {
        // Only the reset product is given a price, which then appears on the shop's reset button.
        StandInStore.prices["pew_product_01"] = "$0.99";
        Start();
        Host.Wait(5);
        Run("call Manager.ShopWindowOpen");
        Assert.Equal("$0.99", TextAt(Shop + "ButtonReset/TextGold"));
        // With paying left false, all three purchases are refused, and the flags, counts and
        // buttons stay as they were.
        foreach (string buy in new[] { "Reset", "Hint", "Banner" })
        {
            Run("call Purchaser.BuyAdBloc" + buy);
        }
        Assert.True(SaveData.resetAd && SaveData.hintAd && SaveData.bannerAd);
        Assert.Equal("Restart(20)", TextAt("CanvasGameUI/Reset/Text"));
        Assert.Equal("Hint(20)", TextAt("CanvasGameUI/Hint/Text"));
        Assert.True(Interactable(Shop + "ButtonReset") && Interactable(Shop + "ButtonHint") && Interactable(Shop + "ButtonAD"));

        // A paid reset purchase clears resetAd and disables its button, and the reset count then
        // shows 99.
        StandInStore.paying = true;
        Run("call Purchaser.BuyAdBlocReset");
        Assert.False(SaveData.resetAd);
        Assert.False(Interactable(Shop + "ButtonReset"));
        Run("call Manager.ShopWindowClose");
        Host.Wait(1);
        Run("call Manager.ButtonReset");
        Assert.Equal("Restart(99)", TextAt("CanvasGameUI/Reset/Text"));
    }

    [Fact]
    public void EachPaidProductRemovesOnlyItsOwnAdAndRestoreIsForAppleOnly()
    {
        StartAt(30);
        Host.Wait(5);
        StandInStore.paying = true;
        Run("call Manager.ShopWindowOpen");
        // A best level of 30 keeps the banner shown. Buying the hint product removes only the hint
        // ad.
        Run("call Purchaser.BuyAdBlocHint");
        Assert.False(SaveData.hintAd);
        Assert.True(SaveData.resetAd && SaveData.bannerAd);
        Assert.False(Interactable(Shop + "ButtonHint"));
        Assert.True(Interactable(Shop + "ButtonAD"));
        Assert.StartsWith("Banner shown", LastBanner());
        Run("call Manager.ButtonGame 1");
        Assert.Equal("Hint(99)", TextAt("CanvasGameUI/Hint/Text"));

        // The banner product hides the banner immediately and disables only its own button.
        Run("call Purchaser.BuyAdBlocBanner");
        Assert.False(SaveData.bannerAd);
        Assert.True(SaveData.resetAd);
        Assert.False(Interactable(Shop + "ButtonAD"));
        Assert.True(Interactable(Shop + "ButtonReset"));
        Assert.StartsWith("Banner hidden", LastBanner());

        // On this platform RestorePurchases only logs a failure line.
        Run("call Purchaser.RestorePurchases");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", Output);
    }

    [Fact]
    public void FreeGoldPaysFiveTimesADayThenTheButtonCountsDownToMidnight()
    {
        Start();
        Host.Wait(5);
        Run("call Manager.ShopWindowOpen");
        // Each rewarded video pays 1800 on top of the starting 100 within 1.5 seconds, so after
        // the third view gold is 100 + 5400 = 5500.
        for (int i = 1; i <= 5; i++)
        {
            Assert.True(Interactable(Shop + "ButtonFreeGold"));
            Run("call Manager.ShopWindowFreeGold");
            Host.Wait(1.5f);
            Assert.Equal(100 + 1800 * i, SaveData.gold);
        }
        Assert.Equal(5, Count("Rewarded video shown"));
        Assert.False(Interactable(Shop + "ButtonFreeGold"));
        Assert.True(At(Shop + "ButtonFreeGold/TextTime").activeSelf);
        // A leading minus is trimmed before parsing, and the remaining time must be within five
        // seconds of the real time to midnight.
        TimeSpan left = TimeSpan.Parse(TextAt(Shop + "ButtonFreeGold/TextTime").TrimStart('-'));
        Assert.InRange((DateTime.Today.AddDays(1) - DateTime.Now - left).TotalSeconds, -5, 5);
    }

    [Fact]
    public void FreeGoldLimitHoldsOnReopeningEndsWithTheDayAndPaysOnlyForAShowing()
    {
        SaveData.dayViewCount = 5;
        // dayBefore is set to today's whole-day count from DateTime ticks, so the five saved views
        // still count for today.
        SaveData.dayBefore = (int)(DateTime.Today.Ticks / TimeSpan.TicksPerDay);
        Start();
        Host.Wait(5);
        Run("call Manager.ShopWindowOpen");
        Assert.False(Interactable(Shop + "ButtonFreeGold"));
        Assert.True(At(Shop + "ButtonFreeGold/TextTime").activeSelf);
        Run("call Manager.ShopWindowClose");
        // Closing the shop hides TextTime.
        Host.Wait(2);
        Assert.False(At(Shop + "ButtonFreeGold/TextTime").activeSelf);

        // A dayBefore of 0 is older than today, so reopening resets the view count to 0 and
        // re-enables the button.
        SaveData.dayBefore = 0;
        Run("call Manager.ShopWindowOpen");
        Assert.True(Interactable(Shop + "ButtonFreeGold"));
        Assert.Equal(0, SaveData.dayViewCount);
        // FreeGoldReward with no video shown pays nothing. After a shown video, gold is 1900, the
        // single 1800 payment of that showing.
        Run("call Manager.FreeGoldReward");
        Assert.Equal(100, SaveData.gold);
        Run("call Manager.ShopWindowFreeGold");
        Host.Wait(1.5f);
        Run("call Manager.FreeGoldReward");
        Assert.Equal(1900, SaveData.gold);
    }

    [Fact]
    public void BannerTurnsOnWhenPlayReachesBestLevel24()
    {
        StartAt(23);
        Host.Wait(5);
        Assert.StartsWith("Banner hidden", LastBanner());
        // Eight seconds after each tap, the three taps finish the level and raise the best level
        // to 24, and the banner appears with no interstitial.
        foreach (string cell in new[] { "4 0", "1 3", "2 2" })
        {
            Run("tap " + cell);
            Host.Wait(8);
        }
        Assert.Equal(24, SaveData.bestLevel);
        Assert.Equal(0, Count("Interstitial shown"));
        Assert.StartsWith("Banner shown", LastBanner());
    }

    [Fact]
    public void BannerAtStartFollowsBestLevelAndRemovedAdsStayRemoved()
    {
        // At a start, the banner follows the best level: at 24 it is shown.
        StartAt(24);
        Assert.StartsWith("Banner shown", LastBanner());

        // With all three ad flags false, the banner stays hidden at 24 and all three shop products
        // are disabled.
        SaveData.resetAd = false;
        SaveData.hintAd = false;
        SaveData.bannerAd = false;
        StartAt(24);
        Assert.StartsWith("Banner hidden", LastBanner());
        Run("call Manager.ShopWindowOpen");
        Assert.False(Interactable(Shop + "ButtonReset") || Interactable(Shop + "ButtonHint") || Interactable(Shop + "ButtonAD"));
    }
}
