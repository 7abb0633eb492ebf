/*
 * Lets the player pick a game mode while a bottom-right banner is shown; each choice stores the
 * mode before moving on, with campaign going to level selection and quick match going straight to
 * the garage.
 */
using UnityEngine;

public class WindowGameModes : NavigationElement {
	public static readonly string Tag = "WindowGameModes";

	public override void OnNavigatedTo(params object[] args) {
		AdMobManager.ShowBannerAd(TextAnchor.LowerRight, GADBannerSize.BANNER);
		AndroidGoogleAnalytics.instance.SendView("GameModes");
	}

	public override void OnNavigatedFrom() {
		AdMobManager.HideBannerAd();
	}

	public void OnCampaignClick() {
		GameManager.gameMode = GameMode.Campaign;
		navigationManager.Navigate(WindowLevels.Tag);
	}

	public void OnQuickMatchClick() {
		GameManager.gameMode = GameMode.QuickMatch;
		navigationManager.Navigate(WindowGarage.Tag);
	}
}
