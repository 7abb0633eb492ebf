/*
 * Shows the end-of-level results with an interstitial ad, enables Next only when another level can
 * be loaded, and opens the rate dialog for players who have not rated yet.
 */
using UnityEngine;

public class WindowCompleted : NavigationElement {
	public static readonly string Tag = "WindowCompleted";

	public UIButtonSpriteText buttonNext;
	public UILabel textTime;
	public UILabel textCoins;
	public GameObject[] placeholderObjects;
	public GameObject[] starObjects;

	public override void OnNavigatedTo(params object[] args) {
		AdMobManager.ShowInterstitialAd();
		AndroidGoogleAnalytics.instance.SendView("Completed");

		// Arguments are unboxed in the order reward, stars, time, and must be boxed as exactly
		// int, int and float, or the cast throws.
		int rewardValue = (int) args[0];
		int starLevel = (int) args[1];
		float time = (float) args[2];

		buttonNext.isEnabled = GameManager.CanLoadNextLevel();
		textCoins.text = GameHelper.FormatCurrency(rewardValue);
		textTime.text = GameHelper.FormatTime(Mathf.RoundToInt(time));

		for (int i = 0; i < 3; i++) {
			// Slot i shows a star when i+1 is within starLevel, so with 2 stars slots 0 and 1 show
			// stars and slot 2 shows a placeholder.
			int starOrdinal = (i+1);
			placeholderObjects[i].SetActive(starOrdinal > starLevel);
			starObjects[i].SetActive(starOrdinal <= starLevel);
		}

		if (!GameManager.rated) {
			navigationManager.ShowDialog(WindowRate.Tag);
		}
	}

	public override void OnNavigatedFrom() {
		AdMobManager.HideBannerAd();
	}

	public void OnNextClick() {
		GameManager.LoadNextLevel();
	}

	public void OnMenuClick() {
		GameManager.LoadMenu();
	}

	public void OnRestartClick() {
		GameManager.LoadLevel();
	}
}
