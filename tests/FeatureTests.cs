/*
 * End-to-end tests drive the game through text commands passed to Run: clicks on window handlers,
 * key presses, axis values, sent collision messages, moves and frame counts. They then assert on
 * the rendered Screen text, on what was Printed and on GameManager state. StorageManager.LoadAll
 * is called before many asserts so that the checked values are the saved ones, not just those held
 * in memory. Only the first test starts separate processes through StartProgram, to check saved
 * progress across two real program runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// One test for each feature of the game, each from the main menu of a clean start.
public class FeatureTests : GameTest
{
    [Fact]
    public void StartLoadsSavedProgressStartsServicesAndShowsTheMenuWithCoins()
    {
        // A fresh folder under the temp path gives the runs empty saved progress, which the two
        // starts below then share.
        string folder = Path.Combine(Path.GetTempPath(), "offroad-start-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // The first run clicks Facebook, which adds 5,000 coins, and quits so the progress is
        // written. The second run only shows the menu, so its header of 10,000 (5,000 at start
        // plus 5,000) shows the first run's save was loaded.
        StartProgram(folder, "frames 40\nclick WindowMenu OnFacebookClick\nquit\n");
        string printed = StartProgram(folder, "frames 40\nshow\nquit\n");

        Assert.Contains("[play games] signed in as Player", printed);
        Assert.Contains("[analytics] view MainMenu", printed);
        Assert.Contains("[WindowMenu]", printed);
        Assert.Contains("Header: 10,000", printed);
        Directory.Delete(folder, true);
    }

    [Fact]
    public void DailyBonusContinuesTheStreakNextDayAndTheStarterPackIsOfferedLaterThatDay()
    {
        // A claim one day back with a one-day streak is continued: day 2 is marked Today, the
        // bonus is 1.3 (day 1 gives 1.2 in DailyBonusTests) and 2 is saved.
        StorageManager.SetDailyBonusDate(DateTime.UtcNow.AddDays(-1).ToString());
        StorageManager.SetDailyBonusDays(1);
        StorageManager.Save();
        Application.LoadLevel("Menu");
        Run("frames 40");

        Assert.Contains("Days: Day 1 Today Day 3 Day 4 Day 5", Screen);
        Assert.Equal(1.3f, GameManager.dailyBonus);
        Assert.Equal(2, PlayerPrefs.GetInt("KeyDailyBonusDays", 0));

        // Closing the bonus dialog and reloading Menu on the same day shows the starter pack in
        // place of a second daily bonus, since the claim date was just moved to now.
        Run("key Escape", "frames 2");
        Application.LoadLevel("Menu");
        Run("frames 40");
        Assert.Contains("[WindowStarterPack]", Screen);
        Assert.DoesNotContain("[WindowDailyBonus]", Screen);
    }

    [Fact]
    public void EscapeClosesTheDialogThenGoesBackThenAsksToQuitWithAPromotionBanner()
    {
        // Twitter opens an information dialog, and Play then opens the game modes window beneath
        // it. The three Escapes below therefore close first the dialog, then the game modes, and
        // then reach the quit prompt.
        Run("click WindowMenu OnTwitterClick", "frames 2", "click WindowMenu OnPlayClick", "frames 2");
        Assert.Contains("[WindowInformation]", Screen);

        Run("key Escape", "frames 2");
        Assert.DoesNotContain("[WindowInformation]", Screen);
        Assert.Contains("[WindowGameModes]", Screen);

        Run("key Escape", "frames 2");
        Assert.Contains("[WindowMenu]", Screen);
        Assert.DoesNotContain("[WindowGameModes]", Screen);

        Run("key Escape", "frames 2");
        Assert.Contains("[WindowQuit]", Screen);
        Assert.Contains("CrossPromotion: [image 64x16]", Screen);
        // Exit goes through Application.Quit, which in this host only sets
        // EngineHost.quitRequested.
        Run("click WindowQuit OnExitClick");
        Assert.True(EngineHost.quitRequested);
    }

    [Fact]
    public void CampaignLeadsToTheLevelsAndQuickMatchToTheGarageAndARandomPack()
    {
        Run("click WindowMenu OnPlayClick", "frames 2", "click WindowGameModes OnCampaignClick", "frames 2");
        Assert.Equal(GameMode.Campaign, GameManager.gameMode);
        Assert.Contains("[WindowLevels]", Screen);

        // Escape leaves the levels window for game modes, so quick match is picked from the same
        // screen as campaign.
        Run("key Escape", "frames 2", "click WindowGameModes OnQuickMatchClick", "frames 2");
        Assert.Equal(GameMode.QuickMatch, GameManager.gameMode);
        Assert.Contains("[WindowGarage]", Screen);

        // The level title must equal the display name of the pack GameManager chose in levelType;
        // the trailing NewLine makes the whole line match, not just a prefix.
        Run("click WindowGarage OnStartClick", "frames 3");
        Assert.Contains("TextLevel: " + GameManager.levelPacks[GameManager.levelType.ToString()].displayName + Environment.NewLine, Screen);
    }

    [Fact]
    public void LevelSelectShowsStarsAndLocksAndUnlocksForCoinsOrSendsToTheShop()
    {
        // A saved record for Hills1 is written straight to PlayerPrefs and loaded. Per the
        // asserts, level 1 then has three stars of the 45 counted in TextStars, while level 2
        // stays locked with an unlock price of 2,000.
        PlayerPrefs.SetString("Hills1", "305;20;true");
        StorageManager.LoadAll();
        Run("click WindowMenu OnPlayClick", "frames 2", "click WindowGameModes OnCampaignClick", "frames 2");
        Assert.Contains("Level1: 1 * * *", Screen);
        Assert.Contains("Level2: 2 (disabled)", Screen);
        Assert.Contains("TextStars: 3 / 45", Screen);
        Assert.Contains("ButtonUnlock: 2,000", Screen);
        // Clicking a locked level keeps the levels window open instead of starting it.
        Run("click WindowLevels OnLevelClick 2", "frames 2");
        Assert.Contains("[WindowLevels]", Screen);

        // Unlocking with the starting 5,000 coins spends 2,000, leaving 3,000, and the button
        // moves on to the next price of 3,000; LoadAll confirms both were saved.
        Run("click WindowLevels OnLevelUnlock", "frames 1");
        Assert.Contains("ButtonUnlock: 3,000", Screen);
        StorageManager.LoadAll();
        Assert.True(GameManager.levels["Hills2"].unlocked);
        Assert.Equal(3000, GameManager.coins);

        // On the ARCTIC page the 3,000 coins left don't cover the unlock, so it opens the shop.
        Run("click WindowLevels OnPageIncremented 1", "frames 1");
        Assert.Contains("TextTitle: ARCTIC", Screen);
        Run("click WindowLevels OnLevelUnlock", "frames 2");
        Assert.Contains("[WindowShop]", Screen);
    }

    [Fact]
    public void GarageSellsTheNextVehicleForCoinsSendsToTheShopWhenShortAndStartsTheLevel()
    {
        // 40,000 coins cover the 35,000 Santa Scooter and leave 5,000, too few for the vehicle on
        // the page after it.
        StorageManager.SetCoins(40000);
        Run("click WindowMenu OnPlayClick", "frames 2", "click WindowGameModes OnQuickMatchClick", "frames 2",
            "click WindowGarage OnPageIncremented 1", "frames 1");
        Assert.Contains("TextTitle: Santa Scooter", Screen);
        Assert.Contains("Lock: locked" + Environment.NewLine + "  ButtonPurchase: 35,000", Screen);
        // Start on a locked vehicle does not leave the Menu level.
        Run("click WindowGarage OnStartClick", "frames 3");
        Assert.Equal("Menu", Application.loadedLevelName);

        Run("click WindowGarage OnVehiclePurchase", "frames 1");
        Assert.DoesNotContain("Lock: locked", Screen);
        Assert.Equal(5000, GameManager.coins);

        // With 5,000 left, buying the vehicle on the next page opens the shop.
        Run("click WindowGarage OnPageIncremented 1", "click WindowGarage OnVehiclePurchase", "frames 2");
        Assert.Contains("[WindowShop]", Screen);

        // After the shop is closed, the following Start loads the Game level with the Santa
        // Scooter prefab cloned, and its unlock survives a reload.
        Run("key Escape", "frames 2", "click WindowGarage OnPageIncremented 1", "click WindowGarage OnStartClick", "frames 3");
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("VehicleSantaScooter(Clone)"));
        StorageManager.LoadAll();
        Assert.True(GameManager.vehicles["SantaScooter"].unlocked);
    }

    [Fact]
    public void UpgradesOfTheFourKindsCostCoinsUnlockStepsAndEndMaxedOut()
    {
        Run("click WindowMenu OnPlayClick", "frames 2", "click WindowGameModes OnQuickMatchClick", "frames 2");
        // In quick match the garage shows the Pickup's first engine upgrade at 1,000.
        Assert.Contains("EngineUpgrade: 1,000", Screen);

        // One upgrade of each of the four kinds at 1,000 apiece takes the 5,000 starting coins to
        // 1,000 and the Pickup's score to 4; the control row then shows its next step at 2,000.
        Run("click Engine OnUpgradeClick", "click Suspension OnUpgradeClick", "click Tires OnUpgradeClick", "click Control OnUpgradeClick", "frames 1");
        Assert.Contains("Control: # # - ", Screen);
        Assert.Contains("ControlUpgrade: 2,000", Screen);
        Assert.Contains("[play games] achievement ACHIEVEMENT_ID_TIRE_SPECIALIST_1 at", Printed);
        StorageManager.LoadAll();
        Assert.Equal(4, GameManager.vehicles["Pickup"].GetScore());
        Assert.Equal(1000, GameManager.coins);

        // With 1,000 left, a second engine upgrade opens the shop.
        Run("click Engine OnUpgradeClick", "frames 2");
        Assert.Contains("[WindowShop]", Screen);
        // Levels are set directly on the in-memory VehicleData. Escape back to the garage redraws
        // it, and tiresLevel 15 shows as sixteen marks, then MAXED OUT, with no dash left over.
        GameManager.vehicles["Pickup"].tiresLevel = 15;
        Run("key Escape", "frames 2");
        Assert.Contains("Tires: # # # # # # # # # # # # # # # # MAXED OUT", Screen);
        Assert.DoesNotContain("- MAXED OUT", Screen);

        VehicleData pickup = GameManager.vehicles["Pickup"];
        // Engine one step short with the other three kinds at 15, plus 15,000 coins, lets one more
        // engine upgrade max every kind and unlock the tuning master achievement.
        pickup.engineLevel = 14;
        pickup.suspensionLevel = pickup.controlLevel = 15;
        StorageManager.SetCoins(15000);
        Run("click WindowGarage OnPageIncremented 1", "click WindowGarage OnPageIncremented -1", "click Engine OnUpgradeClick", "frames 2");
        Assert.Contains("[play games] achievement ACHIEVEMENT_ID_TUNING_MASTER unlocked", Printed);
    }

    [Fact]
    public void CampaignLevelIsBuiltFromItsGeneratorWithCoinsObjectsFlagVehicleAndCamera()
    {
        StartCampaignLevel(1);
        // The level's ground is an EdgeCollider2D of 1,001 points. Point 200 is compared, to three
        // decimal places, with the Hills generator's GenerateTerrain(400) plus 50.
        Vector2[] points = GameObject.Find("Level").GetComponent<EdgeCollider2D>().points;
        LevelGeneratorBase generator = ((GameObject)Resources.Load("LevelGenerators/LevelGeneratorHills")).GetComponent<LevelGeneratorBase>();
        Assert.Equal(1001, points.Length);
        Assert.Equal(50 + generator.GenerateTerrain(400), points[200].y, 3);
        Assert.Equal(-9.81f, Physics2D.gravity.y);

        Assert.Equal(100, GameObject.Find("Coins").transform.childCount);
        Assert.NotEqual(0, GameObject.Find("SurfaceObjects").transform.childCount);
        Assert.NotNull(GameObject.Find("FinishFlag(Clone)"));

        // Moving the vehicle to (300, 40) puts the main camera at (308, 42) after one frame, an
        // offset of 8 and 2.
        Run("move VehiclePickup(Clone) 300 40", "frames 1");
        Assert.Equal(308f, Camera.main.transform.position.x);
        Assert.Equal(42f, Camera.main.transform.position.y);
    }

    [Fact]
    public void DrivingRaisesTheMotorFlipsInTheAirCountsBigAirAndCollectsCoins()
    {
        StartCampaignLevel(1);
        Vehicle vehicle = GameObject.Find("VehiclePickup(Clone)").GetComponent<Vehicle>();
        // Holding the axis at 1 for 10 frames spins the motor up and turns useMotor on; axis 0
        // turns it off again the next frame.
        Run("axis 1", "frames 10");
        Assert.True(vehicle.GetMotorRPM() > 0);
        Assert.True(vehicle.GetComponent<WheelJoint2D>().useMotor);
        Run("axis 0", "frames 1");
        Assert.False(vehicle.GetComponent<WheelJoint2D>().useMotor);

        // Sending OnCollisionExit2D for both wheels marks them as off the Level ground. 250 frames
        // of throttle must then yield exactly one backflip, some big air time, the stunt sound and
        // the Backflip label.
        Run("axis 1", "send WheelBack OnCollisionExit2D Level", "send WheelFront OnCollisionExit2D Level", "frames 250");
        Assert.Equal(1, vehicle.GetBackflips());
        Assert.True(vehicle.GetBigAirTime() > 0);
        Assert.Contains("[sound] Stunt", Printed);
        Assert.Contains("Flip: Backflip", Screen);

        // A coin trigger from the vehicle raises the counter to 1 of the level's 100 coins.
        Run("send Coin(Clone) OnTriggerEnter2D VehiclePickup(Clone)", "frames 1");
        Assert.Contains("TextCoins: 1/100", Screen);
    }

    [Fact]
    public void PauseResumeRestartAndBackToTheMenu()
    {
        StartCampaignLevel(1);
        // Escape during play pauses by setting timeScale to 0, and a second Escape resumes at 1.
        Run("key Escape", "frames 1");
        Assert.Contains("TextTitle: PAUSED", Screen);
        Assert.Equal(0f, Time.timeScale);

        Run("key Escape", "frames 1");
        Assert.Contains("[WindowPlaying]", Screen);
        Assert.Equal(1f, Time.timeScale);

        // Restart after moving to x 500 must put progress back at 0% with the game in Playing
        // state.
        Run("move VehiclePickup(Clone) 500 60", "click WindowPlaying OnPauseClick", "frames 1", "click WindowPausedFailed OnRestartClick", "frames 3");
        Assert.Contains("TextProgress: 0%", Screen);
        Assert.Equal(GameState.Playing, GameManager.gameState);

        Run("click WindowPlaying OnPauseClick", "frames 1", "click WindowPausedFailed OnMenuClick", "frames 3");
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Contains("[WindowMenu]", Screen);
    }

    [Fact]
    public void ReachingTheFlagRewardsSavesTheRecordUnlocksTheNextLevelAndAsksForARating()
    {
        StartCampaignLevel(1);
        // One coin plus reaching the flag gives a reward of 102, taking the 5,000 start to 5,102
        // coins. The 1,000 meters travelled are saved, and the rating window shows along with the
        // completed one.
        Run("send Coin(Clone) OnTriggerEnter2D VehiclePickup(Clone)");
        ReachFlag();
        Assert.Contains("[WindowCompleted]", Screen);
        Assert.Contains("TextCoins: 102", Screen);
        Assert.Contains("Stars: * - -", Screen);
        Assert.Contains("[WindowRate]", Screen);
        Assert.Contains("[play games] achievement ACHIEVEMENT_ID_OFFROADER_1 at", Printed);

        StorageManager.LoadAll();
        Assert.Equal(102, GameManager.levels["Hills1"].reward);
        Assert.True(GameManager.levels["Hills2"].unlocked);
        Assert.Equal(5102, GameManager.coins);
        Assert.Equal(1000, GameManager.travelledMeters);

        // Leaderboards opened from the menu afterwards must list the travelled meters board.
        Run("click WindowCompleted OnMenuClick", "frames 3", "click WindowMenu OnLeaderboardsClick");
        Assert.Contains("LEADERBOARD_ID_TRAVELLED_METERS ", Printed);
    }

    [Fact]
    public void CrashShowsTheFailedWindowAfterThreeSecondsAndSavesTotals()
    {
        StartCampaignLevel(1);
        // After a crash at x 300, 60 frames are not enough for the failed window but 40 more are;
        // the run then saves 300 meters travelled and a played time of 2.
        Run("frames 60", "move VehiclePickup(Clone) 300 40", "send CollisionDetector OnCollisionEnter2D Level", "frames 60");
        Assert.DoesNotContain("[WindowPausedFailed]", Screen);

        Run("frames 40");
        Assert.Contains("TextTitle: FAILED", Screen);
        // The failed state uses the same window title slot as pause, with Resume disabled.
        Assert.Contains("ButtonResume: (disabled) [Disabled] RESUME", Screen);
        Assert.Contains("[sound] VehicleCrash", Printed);
        Assert.Contains("[play games] achievement ACHIEVEMENT_ID_CRASH_MASTER_1 at", Printed);
        StorageManager.LoadAll();
        Assert.Equal(300, GameManager.travelledMeters);
        Assert.Equal(2, GameManager.playedTime);
    }

    [Fact]
    public void ShopListsProductsAnUnpaidPurchaseFailsAndAPaidCoinPackGrantsItsCoins()
    {
        Run("click WindowMenu OnShopClick", "frames 2");
        Assert.Contains("DurableRemoveAds: Remove Ads Blocks banner ads $0.99 BUY", Screen);
        Assert.Contains("CoinPackXL: Coin Pack XL 2,000,000 coins -66% $9.99 BUY", Screen);
        // Splitting on " BUY" and subtracting one counts its occurrences, so exactly seven
        // products must be listed.
        Assert.Equal(7, Screen.Split(new[] { " BUY" }, StringSplitOptions.None).Length - 1);

        // With answerPaid not yet set, the purchase is answered unpaid: a failure dialog shows and
        // coins stay at 5,000.
        Run("click CoinPackS OnPurchase", "frames 1");
        Assert.Contains("[billing] purchase com.obumogames.offroadracing.consumable.coin_pack_s answered unpaid", Printed);
        Assert.Contains("Title: Purchase Failed", Screen);
        Assert.Equal(5000, GameManager.coins);

        // Once answers are paid, the M pack adds 250,000 (5,000 to 255,000) without any
        // information dialog.
        AndroidInAppPurchaseManager.instance.answerPaid = true;
        Run("key Escape", "frames 2", "click CoinPackM OnPurchase", "frames 1");
        Assert.DoesNotContain("[WindowInformation]", Screen);
        StorageManager.LoadAll();
        Assert.Equal(255000, GameManager.coins);
    }

    [Fact]
    public void SettingsChangeAndSaveTheSfxAndMusicVolumes()
    {
        // Volumes show as five marks: SFX starts at all five and music at one.
        Run("click WindowMenu OnSettingsClick", "frames 2");
        Assert.Contains("SfxVolume: # # # # #", Screen);
        Assert.Contains("MusicVolume: # - - - -", Screen);

        // Each mark is 0.2, so one step down and one up give SFX 0.8 and music 0.4, and both are
        // saved.
        Run("click SfxVolume OnValueChanged -1", "click MusicVolume OnValueChanged 1", "frames 1");
        Assert.Contains("SfxVolume: # # # # -", Screen);
        Assert.Contains("MusicVolume: # # - - -", Screen);
        Assert.Equal(0.8f, SoundManager.GetVolumeSFX());
        Assert.Equal(0.4f, SoundManager.GetVolumeMusic());
        StorageManager.LoadAll();
        Assert.Equal(0.8f, GameManager.sfxVolume);
        Assert.Equal(0.4f, GameManager.musicVolume);
    }

    [Fact]
    public void FacebookAndRateRewardOnceAndShareAndMoreGamesOpenTheirLinks()
    {
        // The first Facebook visit grants 5,000 coins and opens the page.
        Run("click WindowMenu OnFacebookClick", "frames 2");
        Assert.Contains("Description: Successfully added 5,000 coins.", Screen);
        Assert.Contains("[url] opened https://www.facebook.com/examplestudio", Printed);

        // A second Facebook visit adds nothing while Rate adds 5,000, so 5,000 + 5,000 + 5,000
        // gives the saved 15,000.
        Run("key Escape", "frames 2", "click WindowMenu OnFacebookClick", "click WindowMenu OnRateClick", "frames 2");
        Assert.Contains("[url] opened market://details?id=com.obumogames.offroadracing", Printed);
        StorageManager.LoadAll();
        Assert.Equal(15000, GameManager.coins);

        // Share prints the share text and More Games opens the publisher search; the Facebook
        // achievement must be unlocked by now.
        Run("click WindowMenu OnShareClick", "click WindowMenu OnGamesClick");
        Assert.Contains("[share] Offroad Racing 2: ", Printed);
        Assert.Contains("[url] opened market://search?q=pub:Syrador+Games", Printed);
        Assert.Equal(GPAchievementState.STATE_UNLOCKED, GooglePlayManager.instance.GetAchievement(GameManager.achievementFacebook).state);
    }

    [Fact]
    public void GooglePlayLeaderboardsAndAchievementsOpenFromTheMenu()
    {
        // Each menu button prints the Play Games view and records an analytics screen view.
        Run("click WindowMenu OnLeaderboardsClick", "click WindowMenu OnAchievementsClick");
        Assert.Contains("[play games] leaderboards: ", Printed);
        Assert.Contains("[analytics] view Leaderboards", Printed);
        Assert.Contains("[play games] achievements unlocked: ", Printed);
        Assert.Contains("[analytics] view Achievements", Printed);
    }

    [Fact]
    public void BannersShowPerWindowInterstitialsFallBackAndRemoveAdsStopsBanners()
    {
        // The game modes window shows its banner at LowerRight.
        Run("click WindowMenu OnPlayClick", "frames 2");
        Assert.Contains("[ads] banner shown at LowerRight", Printed);
        // Back in the menu, its UpperCenter banner is not up after 5 frames but is after 20, so it
        // appears with a delay.
        Run("key Escape", "frames 5");
        Assert.DoesNotContain("[ads] banner shown at UpperCenter", Printed);
        Run("frames 15");
        Assert.Contains("[ads] banner shown at UpperCenter", Printed);

        // Escape to the quit prompt must not show an interstitial.
        Run("key Escape", "frames 2");
        Assert.Contains("[WindowQuit]", Screen);
        Assert.DoesNotContain("[ads] interstitial shown", Printed);

        AndroidInAppPurchaseManager.instance.answerPaid = true;
        // Buying Remove Ads with paid answers sets productRemoveAdsPurchased.
        Run("key Escape", "frames 2", "click WindowMenu OnShopClick", "frames 2", "click DurableRemoveAds OnPurchase", "frames 1");
        Assert.True(GameManager.productRemoveAdsPurchased);
        // Clearing the captured output lets the next check see only what prints from here on, so
        // earlier banners don't count.
        output.GetStringBuilder().Clear();
        Run("key Escape", "frames 20", "click WindowMenu OnPlayClick", "frames 2");
        Assert.DoesNotContain("[ads] banner shown", Printed);
    }

    [Fact]
    public void PromoCodeAnswerSignedByTheServerGivesItsReward()
    {
        // The validator is pointed at a one-shot local server on a free port, so the check needs
        // no network.
        PromoCodeValidator validator = GameObject.Find("PromoCodeValidator").GetComponent<PromoCodeValidator>();
        int port = FreePort();
        validator.baseUrl = "http://127.0.0.1:" + port + "/";
        string answer = "valid;ABCDEFGHIJ;1;true;500";
        // The served answer is the plain fields followed by a semicolon and their Hash keyed by
        // PromoSecretKey, which the validator must accept to print the reward 500, premium line.
        ServeOnce(port, answer + ";" + Hash(answer, PromoSecretKey));
        Run("click PromoCodeValidator CheckValidity ABCDEFGHIJ", "frames 2");

        Assert.Contains("[promo code] valid: reward 500, premium", Printed);
    }

    [Fact]
    public void SpriteTextButtonShowsNormalHoverPressedAndDisabledSprites()
    {
        StartCampaignLevel(1);
        // The pause button's sprite name follows its state: Hover on hover, Clicked while pressed,
        // Button on release.
        UISprite sprite = GameObject.Find("ButtonPause").GetComponent<UIButtonSpriteText>().sprite;
        Run("click ButtonPause OnHover true");
        Assert.Equal("Hover", sprite.spriteName);
        Run("click ButtonPause OnPress true");
        Assert.Equal("Clicked", sprite.spriteName);
        Run("click ButtonPause OnPress false");
        Assert.Equal("Button", sprite.spriteName);

        // A crash disables the pause button, which then shows the Disabled sprite.
        Run("send CollisionDetector OnCollisionEnter2D Level", "frames 1");
        Assert.Equal("Disabled", sprite.spriteName);
        Assert.Contains("ButtonPause: (disabled) [Disabled] II", Screen);
    }

    // Runs the program itself in the folder (where its saved progress is kept) with the commands.
    static string StartProgram(string folder, string commands)
    {
        // The assembly holding Host is started through dotnet with its path quoted, so spaces in
        // the path survive, and the folder becomes the working directory.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Host).Assembly.Location + "\"");
        start.WorkingDirectory = folder;
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        using (Process program = Process.Start(start))
        {
            program.StandardInput.Write(commands);
            // Closing standard input marks the end of the commands for the program.
            program.StandardInput.Close();
            // All output is read before WaitForExit, so the program can't block on a full output
            // pipe.
            string printed = program.StandardOutput.ReadToEnd();
            program.WaitForExit();
            return printed;
        }
    }
}
