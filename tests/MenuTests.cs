/*
 * Runs the menu scene and checks its status string after each button command. Open seeds the Gold
 * pref and rebuilds the menu, and Press runs its commands in order and keeps only the last status.
 * The tests cover booster purchases and refunds, the store opening when gold is short, purchases
 * that add gold only when paid, and the price labels.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

public class MenuTests
{
    static string Open(int gold)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("Gold", gold);
        Scenes.BuildMenu();
        return Scenes.MenuStatus();
    }

    static string Press(params string[] commands) => commands.Select(Scenes.MenuCommand).ToArray().Last();

    [Fact]
    public void BoostersTakeGoldRefundAndOpenTheStoreWhenShort()
    {
        Open(10);
        // The Fireball booster costs 6 gold (10 to 4), and pressing it again refunds the gold.
        Assert.StartsWith("gold=4 Fireball=1/on Paddle=0/off", Press("fireball"));
        Assert.Equal("booster_click Booster=Fireball", Analytics.Events.Last());
        Assert.StartsWith("gold=10 Fireball=0/off", Press("fireball"));
        // Paddle and Limit together cost 9 gold, leaving 1.
        Assert.StartsWith("gold=1 Fireball=0/off Paddle=1/on Limit=1/on store=closed", Press("paddle", "moves"));
        Assert.StartsWith("gold=1 Fireball=0/off Paddle=1/on Limit=1/on store=open", Press("fireball"));

        // Rebuilding the menu closes the store but keeps the gold and the boosters bought.
        Scenes.BuildMenu();
        Assert.StartsWith("gold=1 Fireball=0/off Paddle=1/on Limit=1/on store=closed", Scenes.MenuStatus());
    }

    [Fact]
    public void GoldIsAddedOnlyForAPaidPurchase()
    {
        Open(0);
        Assert.Contains("store=open", Press("store"));
        Assert.StartsWith("gold=0", Press("store", "buy 12"));
        try
        {
            // The flag is static, so the finally block resets it to keep other tests on unpaid
            // purchases.
            UnityPurchasing.Pays = true;
            Assert.StartsWith("gold=39", Press("buy 39", "buy 13"));
            Assert.Equal(39, PlayerPrefs.GetInt("Gold"));
        }
        finally
        {
            UnityPurchasing.Pays = false;
        }
    }

    [Fact]
    public void PriceButtonsShowTheStorePriceOfTheirPack()
    {
        // The prices are formatted with the current culture's currency format, as the labels are
        // expected to show them.
        Assert.EndsWith($"prices={0.99m:C} {2.99m:C} {8.99m:C} {16.99m:C} {44.99m:C}", Open(0));
    }
}
