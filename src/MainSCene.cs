/*
 * Runs four game UI windows that share the NavigationElement lifecycle: OnNavigatedTo receives
 * navigation arguments and OnNavigatedFrom undoes that setup. The pause/fail window takes a mode
 * string and pauses the level only if it is running. The playing window resumes a paused level,
 * subscribes to vehicle and flag events on entry and removes them on exit, and redraws its gauges
 * each frame while the state is Playing. The quit window swaps the banner for an interstitial and
 * shows a top banner again on leave, and the rate window links out and grants a one-time coin
 * reward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WindowPausedFailed : NavigationElement
{
    public Level level;
    public UIButtonSpriteText buttonResume;
    public UILabel textTitle;

    /// <summary>
    /// True only when the mode is exactly "Paused"; any other mode string leaves Resume disabled.
    /// </summary>
    private bool pauseMode;

    public static readonly string Tag = "WindowPausedFailed";

    public override void OnNavigatedTo(params object[] args)
    {
        // The first argument is the mode string; it is also sent as the analytics view name and,
        // uppercased, shown as the title.
        string mode = args[0] as string;
        pauseMode = (mode == "Paused");
        AdMobManager.ShowBannerAd(TextAnchor.LowerCenter, GADBannerSize.BANNER);
        AdMobManager.ShowInterstitialAd();
        AndroidGoogleAnalytics.instance.SendView(mode);
        textTitle.text = mode.ToUpper();
        buttonResume.isEnabled = pauseMode;

        // Pausing only from Playing leaves any other game state as it is.
        if (GameManager.gameState == GameState.Playing)
        {
            level.Pause();
        }
    }

    public override void OnNavigatedFrom()
    {
        AdMobManager.HideBannerAd();
    }

    public void OnResumeClick()
    {
        // WindowPlaying resumes the level on entry when the state is Paused, so navigating there
        // is enough to resume.
        navigationManager.Navigate(WindowPlaying.Tag);
    }

    public void OnMenuClick()
    {
        GameManager.LoadMenu();
    }

    public void OnRestartClick()
    {
        GameManager.LoadLevel();
    }
}

public class WindowPlaying : NavigationElement
{
    public Level level;
    public Animator animGasPedal;
    public Animator animBreakPedal;
    public Animator animBigAir;
    public Animator animFlip;
    public Transform transformSpeedNeedle;
    public Transform transformRPMNeedle;
    public UISlider sliderProgress;
    public UILabel textProgress;
    public UILabel textTime;
    public UILabel textCoins;
    public UILabel textLevel;
    public UILabel textBigAir;
    public UILabel textFlip;
    public UIButtonSpriteText buttonPause;

    public static readonly string Tag = "WindowPlaying";

    public override void OnNavigatedTo(params object[] args)
    {
        AndroidGoogleAnalytics.instance.SendView("Playing");

        // Counterpart of the Pause call in WindowPausedFailed.
        if (GameManager.gameState == GameState.Paused)
        {
            level.Resume();
        }

        // Update disables this button whenever the state is not Playing, so it is enabled again on
        // each entry.
        if (!buttonPause.isEnabled)
        {
            buttonPause.isEnabled = true;
        }

        if (GameManager.gameMode == GameMode.Campaign)
        {
            // Campaign keys join the type name and number, so a type named X with number 3 looks
            // up "X3"; other modes look up level packs by the type name alone.
            string levelKey = GameManager.levelType.ToString() + GameManager.levelNumber;
            textLevel.text = GameManager.levels[levelKey].displayName;
        }
        else
        {
            string levelKey = GameManager.levelType.ToString();
            textLevel.text = GameManager.levelPacks[levelKey].displayName;
        }

        // Each handler added here is removed in OnNavigatedFrom, so repeated navigation does not
        // stack duplicate handlers.
        Vehicle vehicle = level.GetVehicle();
        vehicle.BigAirStarted += vehicle_BigAirStarted;
        vehicle.BigAirCompleted += vehicle_BigAirCompleted;
        vehicle.BigAirProgressChanged += vehicle_BigAirProgressChanged;
        vehicle.BackflipCompleted += vehicle_BackflipCompleted;
        vehicle.FrontflipCompleted += vehicle_FrontflipCompleted;
        vehicle.Crashed += ResetUI;
        level.flag.Reached += ResetUI;
    }

    /// <summary>
    /// Must mirror the subscriptions in OnNavigatedTo one for one.
    /// </summary>
    public override void OnNavigatedFrom()
    {
        Vehicle vehicle = level.GetVehicle();
        vehicle.BigAirStarted -= vehicle_BigAirStarted;
        vehicle.BigAirCompleted -= vehicle_BigAirCompleted;
        vehicle.BigAirProgressChanged -= vehicle_BigAirProgressChanged;
        vehicle.BackflipCompleted -= vehicle_BackflipCompleted;
        vehicle.FrontflipCompleted -= vehicle_FrontflipCompleted;
        vehicle.Crashed -= ResetUI;
        level.flag.Reached -= ResetUI;
    }

    void Update()
    {
        // Outside Playing, the popups are hidden and the gauge update is skipped.
        if (GameManager.gameState != GameState.Playing)
        {
            if (buttonPause.isEnabled)
            {
                buttonPause.isEnabled = false;
            }

            animBigAir.SetBool("Show", false);
            animFlip.SetBool("Show", false);

            return;
        }

        Vehicle vehicle = level.GetVehicle();
        // The absolute value makes reverse speed read like forward speed. Needles map a 0 to 1
        // ratio onto 150 to -150 degrees, so a ratio of 0.5 gives 150 - 150 = 0.
        float speed = Mathf.Abs(vehicle.GetVelocity() / vehicle.GetMaxVelocity());
        float rpm = vehicle.GetMotorRPM() / vehicle.GetMaxMotorRPM();
        float movement = vehicle.GetHorizontalInput();
        transformSpeedNeedle.eulerAngles = new Vector3(0.0f, 0.0f, 150.0f - (300.0f * speed));
        transformRPMNeedle.eulerAngles = new Vector3(0.0f, 0.0f, 150.0f - (300.0f * rpm));
        animBreakPedal.SetFloat("Horizontal", movement);
        animGasPedal.SetFloat("Horizontal", movement);
        // A 0 to 1 fraction despite its name; 0.456 is shown as "46%".
        float progressPercent = (vehicle.GetDistance() / level.levelLength);
        sliderProgress.sliderValue = progressPercent;
        textProgress.text = string.Format("{0}%", Mathf.RoundToInt(progressPercent * 100.0f));
        // Whole seconds since the level start time.
        textTime.text = GameHelper.FormatTime(Mathf.RoundToInt(Time.time - level.GetStartTime()));
        textCoins.text = string.Format("{0}/{1}", level.GetCollectedCoins(), level.coinsToSpawn);
    }

    public void OnPauseClick()
    {
        navigationManager.Navigate(WindowPausedFailed.Tag, "Paused");
    }

    void vehicle_BigAirStarted()
    {
        animBigAir.SetBool("Enabled", true);
        animBigAir.SetBool("Show", true);
    }

    void vehicle_BigAirCompleted()
    {
        animBigAir.SetBool("Show", false);
    }

    void vehicle_BigAirProgressChanged(float bigAirTime)
    {
        // Two decimals, so 1.5 shows as "Big Air 1.50".
        textBigAir.text = string.Format("Big Air {0}", bigAirTime.ToString("0.00"));
    }

    void vehicle_BackflipCompleted()
    {
        textFlip.text = "Backflip";
        animFlip.SetBool("Show", true);
        // Each flip starts its own timer that hides the flip label 0.5 seconds later.
        StartCoroutine(StopFlipAnim(0.5f));
    }

    void vehicle_FrontflipCompleted()
    {
        textFlip.text = "Frontflip";
        animFlip.SetBool("Show", true);
        StartCoroutine(StopFlipAnim(0.5f));
    }

    IEnumerator StopFlipAnim(float delay)
    {
        yield return new WaitForSeconds(delay);
        animFlip.SetBool("Show", false);
    }

    /// <summary>
    /// Runs on crash and on reaching the flag; 150 degrees is the needles' zero position.
    /// </summary>
    void ResetUI()
    {
        transformSpeedNeedle.eulerAngles = new Vector3(0.0f, 0.0f, 150.0f);
        transformRPMNeedle.eulerAngles = new Vector3(0.0f, 0.0f, 150.0f);
        animBreakPedal.SetFloat("Horizontal", 0.0f);
        animGasPedal.SetFloat("Horizontal", 0.0f);
        animBigAir.SetBool("Show", false);
        animFlip.SetBool("Show", false);
    }
}

public class WindowQuit : NavigationElement
{
    public CrossPromotionManager crossPromotionManager;

    public static readonly string Tag = "WindowQuit";

    public override void OnNavigatedTo(params object[] args)
    {
        // The banner is hidden while the interstitial and the cross-promotion banner are shown.
        AdMobManager.HideBannerAd();
        AdMobManager.ShowInterstitialAd();
        AndroidGoogleAnalytics.instance.SendView("Quit");
        crossPromotionManager.UpdateWideBanner();
    }

    public override void OnNavigatedFrom()
    {
        AdMobManager.ShowBannerAd(TextAnchor.UpperCenter, GADBannerSize.BANNER);
    }

    public void OnExitClick()
    {
        Application.Quit();
    }
}

public class WindowRate : NavigationElement
{
    public static readonly string Tag = "WindowRate";

    public override void OnNavigatedTo(params object[] args)
    {
        AndroidGoogleAnalytics.instance.SendView("Rate");
    }

    public void OnOkClick()
    {
        GA.API.Design.NewEvent("MenuStats:Click:Rate");
        GameManager.LinkToApp();

        // The app link opens on every click, but the coin reward is granted only while rated is
        // false.
        if (!GameManager.rated)
        {
            // The rated flag is set together with the coins before Save, so a later click does not
            // pay again.
            StorageManager.SetRated(true);
            StorageManager.AddCoins(5000);
            StorageManager.Save();
        }

        GoBack();
    }
}
