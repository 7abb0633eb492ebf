/*
 * Completes levels and recomputes the expected reward with the formula written in the asserts,
 * comparing it with the coin gain, the level's stored reward and the TextCoins and Stars lines.
 * Collect fires one coin trigger per coin, and ReachFlag finishes the level. The daily bonus is
 * set after the level starts and before the flag is reached.
 */
using UnityEngine;
using Xunit;

public class RewardTests : GameTest
{
    /// <summary>
    /// Rows give the level number, coins collected, whether to flip, the daily bonus and double
    /// coins; 100 coins earns the extra 50 while 99 does not.
    /// </summary>
    [Theory]
    [InlineData(1, 100, false, 1f, false)]
    [InlineData(1, 99, true, 1f, false)]
    [InlineData(3, 10, false, 1.5f, false)]
    [InlineData(2, 10, false, 1f, true)]
    public void CampaignRewardFollowsTheFormula(int number, int coins, bool flip, float dailyBonus, bool doubleCoins)
    {
        string key = "Hills" + number;
        Unlock(key);
        StorageManager.SetProductDoubleCoinsPurchased(doubleCoins);
        StartCampaignLevel(number);
        if (flip)
        {
            Air(true);
            // Holding the axis for 250 frames in the air and then landing is expected to count
            // exactly one flip.
            Run("axis 1", "frames 250", "axis 0");
            Air(false);
            Run("frames 1");
        }
        Collect(coins);
        GameManager.dailyBonus = dailyBonus;
        int before = GameManager.coins;
        ReachFlag();

        Vehicle vehicle = GameObject.Find("Level").GetComponent<Level>().GetVehicle();
        int flips = vehicle.GetBackflips() + vehicle.GetFrontflips();
        Assert.Equal(flip ? 1 : 0, flips);
        // For Hills1 with 100 coins and no flip: 100 * 2 + 150 = 350 plus the big air term, times
        // the level's multiplier.
        float bonuses = 50f + 50f + (coins == 100 ? 50f : 0f);
        float total = (coins * 2f + (flips * 20f + vehicle.GetBigAirTime() * 5f) + bonuses) * GameManager.levels[key].rewardMultiplier;
        // Rounding happens before doubling, so a double-coins reward is always even.
        int reward = Mathf.RoundToInt(total * dailyBonus) * (doubleCoins ? 2 : 1);
        Assert.Equal(reward, GameManager.coins - before);
        Assert.Equal(reward, GameManager.levels[key].reward);
        Assert.Equal("TextCoins: " + GameHelper.FormatCurrency(reward), Line("TextCoins"));
        Assert.Equal("Stars: " + Stars(reward, GameManager.levels[key].star3Requirement), Line("Stars"));
    }

    /// <summary>
    /// The first run with daily bonus 2 stores a reward of 200 and resets the bonus to 1. The
    /// replay with 5 coins pays 10, plus 50 only when it is faster. A 30-frame wait on the first
    /// run and none on the replay sets a record; the second row does the reverse.
    /// </summary>
    [Theory]
    [InlineData(30, 0, true)]
    [InlineData(0, 30, false)]
    public void ReplayHasNoNewLevelBonusNorDailyBonusAndATimeBonusOnlyForAFasterRun(int firstWait, int secondWait, bool record)
    {
        GameManager.dailyBonus = 2f;
        StartCampaignLevel(1);
        Run("frames " + firstWait);
        ReachFlag();
        LevelData level = GameManager.levels["Hills1"];
        Assert.Equal(200, level.reward);
        Assert.Equal(1f, GameManager.dailyBonus);
        float firstTime = level.time;
        int before = GameManager.coins;

        Run("click WindowCompleted OnRestartClick", "frames 3", "frames " + secondWait);
        Collect(5);
        ReachFlag();

        Assert.Equal(10 + (record ? 50 : 0), GameManager.coins - before);
        Assert.Equal(200, level.reward);
        if (record)
        {
            Assert.True(level.time < firstTime);
        }
        else
        {
            Assert.Equal(firstTime, level.time);
        }
    }

    /// <summary>
    /// The 3-star mark is 300 * (score + 1) and 2 stars start at 70% of it, rounded. Score 0: 74
    /// coins give 148 * 1.4 = 207.2, rounded to 207, which is under 210, so 1 star; 75 coins give
    /// 210, so 2 stars. 100 coins give 250 * 1.2 = 300, so 3 stars. With score 1 the mark is 600,
    /// and 250 * 2 = 500 clears 420, so 2 stars.
    /// </summary>
    [Theory]
    [InlineData(0, 1f, 0, 0)]
    [InlineData(74, 1.4f, 0, 1)]
    [InlineData(75, 1.4f, 0, 2)]
    [InlineData(100, 1.2f, 0, 3)]
    [InlineData(100, 1f, 1, 2)]
    public void QuickMatchStarsComeFromThreeHundredTimesScorePlusOne(int coins, float dailyBonus, int score, int stars)
    {
        // Only the engine level is raised, and the last row expects that alone to lift the score
        // to 1.
        GameManager.vehicles["Pickup"].engineLevel = score;
        Run("click WindowMenu OnPlayClick", "frames 2", "click WindowGameModes OnQuickMatchClick", "frames 2",
            "click WindowGarage OnStartClick", "frames 3");
        Collect(coins);
        GameManager.dailyBonus = dailyBonus;
        int before = GameManager.coins;
        ReachFlag();

        float total = (coins * 2f + (coins == 100 ? 50f : 0f)) * (score + 1);
        Assert.Equal(Mathf.RoundToInt(total * dailyBonus), GameManager.coins - before);
        Assert.Equal("Stars: " + Stars(stars), Line("Stars"));
    }

    /// <summary>
    /// Hills14 unlocks Hills15 within the pack, and Hills15 unlocks Arctic1 across packs; the
    /// stored record ends in ";true" once unlocked.
    /// </summary>
    [Theory]
    [InlineData(14, "Hills15", "Hills - Level 15")]
    [InlineData(15, "Arctic1", "Arctic - Level 1")]
    public void CompletionUnlocksTheNextLevelAndNextLoadsIt(int number, string nextKey, string nextTitle)
    {
        Unlock("Hills" + number);
        StartCampaignLevel(number);
        ReachFlag();

        Assert.True(GameManager.levels[nextKey].unlocked);
        Assert.EndsWith(";true", PlayerPrefs.GetString(nextKey, string.Empty));
        Assert.Equal("ButtonNext: [Button] NEXT", Line("ButtonNext"));
        Run("click WindowCompleted OnNextClick", "frames 3");
        Assert.Equal("TextLevel: " + nextTitle, Line("TextLevel"));
    }

    /// <summary>
    /// CandyLand3 level 15 still pays a reward, but NEXT is disabled and the count of unlocked
    /// levels stays the same.
    /// </summary>
    [Fact]
    public void LastLevelOfTheLastPackUnlocksNothingAndDisablesNext()
    {
        StorageManager.SetLevelType(LevelType.CandyLand3);
        Unlock("CandyLand315");
        int unlocked = CountUnlocked();
        StartCampaignLevel(15);
        ReachFlag();

        Assert.Contains("[WindowCompleted]", Screen);
        Assert.True(GameManager.levels["CandyLand315"].reward > 0);
        Assert.False(GameManager.CanLoadNextLevel());
        Assert.Equal("ButtonNext: (disabled) [Disabled] NEXT", Line("ButtonNext"));
        Assert.Equal(unlocked, CountUnlocked());
    }

    void Unlock(string key)
    {
        GameManager.levels[key].unlocked = true;
        StorageManager.SaveLevel(key);
    }

    void Collect(int coins)
    {
        for (int i = 0; i < coins; i++)
        {
            Run("send Coin(Clone) OnTriggerEnter2D VehiclePickup(Clone)");
        }
    }

    int CountUnlocked()
    {
        int count = 0;
        foreach (LevelData level in GameManager.levels.Values)
        {
            count += level.unlocked ? 1 : 0;
        }
        return count;
    }

    static string Stars(int reward, int star3Requirement)
    {
        // For example, with a requirement of 300: 3 stars at 300, 2 stars from round(210) = 210,
        // and 1 star for any positive reward.
        return Stars(reward >= star3Requirement ? 3 : reward >= Mathf.RoundToInt(star3Requirement * 0.7f) ? 2 : reward > 0 ? 1 : 0);
    }

    static string Stars(int stars)
    {
        // For example, 2 stars gives "* * -".
        string[] marks = new string[3];
        for (int i = 0; i < 3; i++)
        {
            marks[i] = i < stars ? "*" : "-";
        }
        return string.Join(" ", marks);
    }
}
