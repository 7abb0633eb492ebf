/*
 * Tests spending coins, the engine upgrade cap and saving and loading through StorageManager.
 * Progress() joins the saved form of every vehicle and level into one string, so comparing it
 * before and after a tap shows whether any record changed without naming which one. The save test
 * writes values, overwrites them in memory, then calls LoadAll, so anything that comes back must
 * have come from PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
    /// <summary>
    /// Each row gives the commands that open the right screen, the tap that spends, its cost, and
    /// the coins relative to that cost: -1 is one coin short, 0 is exactly enough. The rows cover a
    /// level unlock at 2000, a vehicle on garage page 1 at 35000 and an engine upgrade at 1000.
    /// </summary>
    [Theory]
    [InlineData("click WindowGameModes OnCampaignClick", "click WindowLevels OnLevelUnlock", 2000, -1)]
    [InlineData("click WindowGameModes OnCampaignClick", "click WindowLevels OnLevelUnlock", 2000, 0)]
    [InlineData("click WindowGameModes OnQuickMatchClick|click WindowGarage OnPageIncremented 1", "click WindowGarage OnVehiclePurchase", 35000, -1)]
    [InlineData("click WindowGameModes OnQuickMatchClick|click WindowGarage OnPageIncremented 1", "click WindowGarage OnVehiclePurchase", 35000, 0)]
    [InlineData("click WindowGameModes OnQuickMatchClick", "click Engine OnUpgradeClick", 1000, -1)]
    [InlineData("click WindowGameModes OnQuickMatchClick", "click Engine OnUpgradeClick", 1000, 0)]
    public void SpendingNeedsTheFullCostOrOpensTheShop(string open, string tap, int cost, int coinsOverCost)
    {
        // For example, cost 2000 with -1 gives 1999 coins.
        StorageManager.SetCoins(cost + coinsOverCost);
        Run("click WindowMenu OnPlayClick", "frames 2");
        // Several commands are packed into one InlineData string with '|' and split here.
        Run(open.Split('|'));
        Run("frames 2");
        // The snapshot is taken after navigation and before the tap, so only the tap's effect is
        // compared.
        string progress = Progress();
        Run(tap, "frames 2");

        // With exactly the cost, coins drop to 0 and progress changes; one coin short, the 1999
        // coins stay, progress is unchanged and the shop opens.
        bool enough = coinsOverCost >= 0;
        Assert.Equal(enough ? 0 : cost + coinsOverCost, GameManager.coins);
        Assert.Equal(enough, progress != Progress());
        Assert.Equal(!enough, Screen.Contains("[WindowShop]"));
    }

    [Fact]
    public void UpgradeToTheLastLevelMaxesOut()
    {
        // Level 14 is one below the cap of 15; the last upgrade costs 15,000, leaving 20000 -
        // 15000 = 5000.
        VehicleData pickup = GameManager.vehicles["Pickup"];
        pickup.engineLevel = 14;
        StorageManager.SetCoins(20000);
        Run("click WindowMenu OnPlayClick", "frames 2", "click WindowGameModes OnQuickMatchClick", "frames 2");
        Assert.Contains("EngineUpgrade: 15,000", Screen);

        Run("click Engine OnUpgradeClick", "frames 2");

        Assert.Equal(15, pickup.engineLevel);
        Assert.Equal(5000, GameManager.coins);
        Assert.DoesNotContain("EngineUpgrade:", Screen);
        // The maxed bar is sixteen '#' marks separated by spaces, followed by "MAXED OUT"; the
        // suspension upgrade is still offered at 1,000.
        Assert.Contains("Engine: " + string.Join(" ", new string('#', 16).ToCharArray()) + " MAXED OUT", Screen);
        Assert.Contains("SuspensionUpgrade: 1,000", Screen);
    }

    [Fact]
    public void SavedProgressComesBackFromPlayerPrefs()
    {
        VehicleData police = GameManager.vehicles["Police"];
        police.engineLevel = 3;
        police.suspensionLevel = 4;
        police.tiresLevel = 5;
        police.controlLevel = 6;
        police.unlocked = true;
        StorageManager.SaveVehicle("Police");
        LevelData level = GameManager.levels["Arctic4"];
        level.reward = 1234;
        level.time = 56.5f;
        level.unlocked = true;
        StorageManager.SaveLevel("Arctic4");
        StorageManager.SetProductRemoveAdsPurchased(true);
        StorageManager.SetProductStarterPackPurchased(true);
        StorageManager.SetProductDoubleCoinsPurchased(true);
        StorageManager.SetSfxVolume(0.4f);
        StorageManager.SetMusicVolume(0.6f);
        StorageManager.SetCoins(777);
        StorageManager.Save();

        // Clearing the in-memory values ensures that whatever LoadAll restores was read from
        // storage.
        police.engineLevel = police.suspensionLevel = police.tiresLevel = police.controlLevel = 0;
        police.unlocked = false;
        level.reward = 0;
        level.time = 0;
        level.unlocked = false;
        GameManager.productRemoveAdsPurchased = GameManager.productStarterPackPurchased = GameManager.productDoubleCoinsPurchased = false;
        GameManager.sfxVolume = GameManager.musicVolume = 1f;
        GameManager.coins = 0;
        StorageManager.LoadAll();

        Assert.Equal(new int[] { 3, 4, 5, 6 }, new int[] { police.engineLevel, police.suspensionLevel, police.tiresLevel, police.controlLevel });
        Assert.True(police.unlocked);
        // Jeep and Arctic5 were never saved, so they must stay locked, while Pickup is expected
        // unlocked without being saved here.
        Assert.False(GameManager.vehicles["Jeep"].unlocked);
        Assert.True(GameManager.vehicles["Pickup"].unlocked);
        Assert.Equal(1234, level.reward);
        Assert.Equal(56.5f, level.time);
        Assert.True(level.unlocked);
        Assert.False(GameManager.levels["Arctic5"].unlocked);
        Assert.True(GameManager.productRemoveAdsPurchased && GameManager.productStarterPackPurchased && GameManager.productDoubleCoinsPurchased);
        Assert.Equal(0.4f, GameManager.sfxVolume);
        Assert.Equal(0.6f, GameManager.musicVolume);
        Assert.Equal(777, GameManager.coins);
    }

    /// <summary>
    /// The string changes when the saved form of any vehicle or level changes.
    /// </summary>
    static string Progress()
    {
        List<string> parts = new List<string>();
        foreach (VehicleData vehicle in GameManager.vehicles.Values)
        {
            parts.Add(vehicle.SaveAsString());
        }
        foreach (LevelData level in GameManager.levels.Values)
        {
            parts.Add(level.SaveAsString());
        }
        return string.Join("|", parts.ToArray());
    }
}
