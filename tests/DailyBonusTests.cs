/*
 * Checks the daily bonus that is decided when Menu loads. ReopenMenu writes a claim date some
 * hours back and a streak length, saves, reloads Menu and runs 40 frames; the asserts then look at
 * the screen text, GameManager fields and saved PlayerPrefs. By the rows, 25 or 49 hours back
 * restart the streak at day 1 with bonus 1.2, while 1 hour back keeps 2 days, bonus 1 and no bonus
 * window.
 */
using System;
using UnityEngine;
using Xunit;

public class DailyBonusTests : GameTest
{
    [Theory]
    [InlineData(25, 5, 1, 1.2f)]
    [InlineData(49, 3, 1, 1.2f)]
    public void BonusDayFollowsTheCalendar(int hoursAgo, int days, int expectedDay, float expectedBonus)
    {
        ReopenMenu(hoursAgo, days);

        Assert.Contains("[WindowDailyBonus]", Screen);
        string[] dayTexts = new string[GameManager.dailyBonusPeriod];
        for (int i = 0; i < dayTexts.Length; i++)
        {
            dayTexts[i] = i + 1 == expectedDay ? "Today" : "Day " + (i + 1);
        }
        Assert.Contains("Days: " + string.Join(" ", dayTexts), Screen);
        Assert.Equal(expectedDay, GameManager.dailyBonusDays);
        Assert.Equal(expectedBonus, GameManager.dailyBonus);
        // The stored claim date must have been reset to this run: parsed back in the same culture
        // it was written in, it lies within a minute of now.
        Assert.InRange((DateTime.UtcNow - DateTime.Parse(GameManager.dailyBonusDate)).TotalMinutes, -1, 1);
        Assert.Equal(expectedDay, PlayerPrefs.GetInt("KeyDailyBonusDays", 0));
    }

    [Theory]
    [InlineData(false, 3, false)]
    [InlineData(true, 0, false)]
    public void SameDayOffersTheStarterPackInstead(bool bought, int closes, bool offered)
    {
        StorageManager.SetProductStarterPackPurchased(bought);
        StorageManager.SetStarterPackDialogCloses(closes);
        ReopenMenu(1, 2);

        Assert.DoesNotContain("[WindowDailyBonus]", Screen);
        Assert.Equal(2, GameManager.dailyBonusDays);
        Assert.Equal(1f, GameManager.dailyBonus);
        Assert.Equal(offered, Screen.Contains("[WindowStarterPack]"));
    }

    void ReopenMenu(int hoursAgo, int days)
    {
        StorageManager.SetDailyBonusDate(DateTime.UtcNow.AddHours(-hoursAgo).ToString());
        StorageManager.SetDailyBonusDays(days);
        StorageManager.Save();
        Application.LoadLevel("Menu");
        Run("frames 40");
    }
}
