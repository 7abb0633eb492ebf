/*
 * Main menu: on start it initializes GameManager, counts this menu load and checks the daily bonus
 * after one second, and each visit shows a banner after half a second. Buttons navigate to other
 * windows, open Google Play leaderboards or achievements, or open social links, with a one-time
 * coin reward for liking, following and rating. The daily bonus check fetches a web page, saves
 * the current time through GameManager, and then chooses between continuing the streak, resetting
 * to day 1 or offering the starter pack.
 */
using System;
using System.Collections;
using UnityEngine;

public class WindowMenu : NavigationElement {
	public static readonly string Tag = "WindowMenu";

	void Start()
	{
		GameManager.Initialize();
		Time.timeScale = 1f;
		Input.simulateMouseWithTouches = true;
		navigationManager.showQuitDialog = true;

		StorageManager.SetMenuLoaded(GameManager.menuLoaded + 1);
		StorageManager.Save();

		StartCoroutine(CalculateDailyBonus(1f));
	}

	public override void OnNavigatedTo(params object[] args) {
		// The coroutine is started by name so that OnNavigatedFrom can stop it by name if the
		// player leaves before the delay ends.
		StartCoroutine("ShowDelayedAds", 0.5f);
		AndroidGoogleAnalytics.instance.SendView("MainMenu");
	}
	
	public override void OnNavigatedFrom() {
		StopCoroutine("ShowDelayedAds");
		AdMobManager.HideBannerAd();
	}

	public void OnPlayClick() {
		if (IsNavigationBlocked()) {
			return;
		}
		navigationManager.Navigate(WindowGameModes.Tag);
	}

	public void OnShopClick() {
		if (IsNavigationBlocked()) {
			return;
		}
		navigationManager.Navigate(WindowShop.Tag);
	}

	public void OnLeaderboardsClick() {
		if (IsNavigationBlocked()) {
			return;
		}
		// A disconnected service starts connecting and shows leaderboards afterwards; any state
		// other than disconnected or connected does nothing.
		if (GPGameServiceManager.IsDisconnected()) {
			GPGameServiceManager.ConnectToGooglePlay(PostConnectAction.ShowLeaderboards);
		} else if (GPGameServiceManager.IsConnected()) {
			GPGameServiceManager.ShowLeaderboards();
		}
	}
	
	public void OnAchievementsClick() {
		if (IsNavigationBlocked()) {
			return;
		}
		if (GPGameServiceManager.IsDisconnected()) {
			GPGameServiceManager.ConnectToGooglePlay(PostConnectAction.ShowAchievements);
		} else if (GPGameServiceManager.IsConnected()) {
			GPGameServiceManager.ShowAchievements();
		}
	}

	public void OnFacebookClick() {
		if (IsNavigationBlocked()) {
			return;
		}

		// The reward is granted only while the liked flag is unset, so later clicks just open the
		// link.
		if (!GameManager.liked) {
			StorageManager.SetLiked(true);
			GrantReward(5000);
		}

		GA.API.Design.NewEvent("MenuStats:Click:Facebook");
		AndroidGoogleAnalytics.instance.SendEvent("MenuStats", "Click", "Facebook");
		GPGameServiceManager.ReportAchievement(GameManager.achievementFacebook);
		Application.OpenURL("https://www.facebook.com/examplestudio");
	}

	public void OnTwitterClick() {
		if (IsNavigationBlocked()) {
			return;
		}

		if (!GameManager.followed) {
			StorageManager.SetFollowed(true);
			GrantReward(5000);
		}

		GA.API.Design.NewEvent("MenuStats:Click:Twitter");
		AndroidGoogleAnalytics.instance.SendEvent("MenuStats", "Click", "Twitter");
		GPGameServiceManager.ReportAchievement(GameManager.achievementTwitter);
		Application.OpenURL("https://twitter.com/examplestudio");
	}

	public void OnRateClick() {
		if (IsNavigationBlocked()) {
			return;
		}

		if (!GameManager.rated) {
			StorageManager.SetRated(true);
			GrantReward(5000);
		}

		GA.API.Design.NewEvent("MenuStats:Click:Rate");
		GPGameServiceManager.ReportAchievement(GameManager.achievementReviewer);
		GameManager.LinkToApp();
	}

	public void OnSettingsClick() {
		if (IsNavigationBlocked()) {
			return;
		}
		navigationManager.Navigate(WindowSettings.Tag);
	}

	public void OnShareClick() {
		if (IsNavigationBlocked()) {
			return;
		}

		GA.API.Design.NewEvent("MenuStats:Click:Share");
		AndroidGoogleAnalytics.instance.SendEvent("MenuStats", "Click", "Share");
		GPGameServiceManager.ReportAchievement(GameManager.achievementSocial);
		AndroidSocialGate.StartShareIntent("Offroad Racing 2", "Check out this cool physics-based racing game at http://play.google.com/store/apps/details?id=com.examplestudio.offroadracing!", string.Empty);
	}

	public void OnGamesClick() {
		if (IsNavigationBlocked()) {
			return;
		}

		GA.API.Design.NewEvent("MenuStats:Click:Publisher");
		GPGameServiceManager.ReportAchievement(GameManager.achievementMoreGames);
		GameManager.LinkToPublisher();
	}

	bool IsNavigationBlocked() {
		// This always returns false, so the guards in the click handlers never return early.
		return false;
	}

	IEnumerator ShowDelayedAds(float delay) {
		yield return new WaitForSeconds(delay);
		AdMobManager.ShowBannerAd(TextAnchor.UpperCenter, GADBannerSize.BANNER);
	}

	IEnumerator CalculateDailyBonus(float delay) {
		yield return new WaitForSeconds(delay);

		// The tick count in the query makes each request URL unique.
		var www = new WWW(string.Format("http://www.google.com?t={0}", DateTime.Now.Ticks));
		yield return www;

		DateTime now = GameManager.SaveCurrentDateTime(www);
		www.Dispose();

		if (!string.IsNullOrEmpty(GameManager.dailyBonusDate)) {
			var lastDailyRewardDate = DateTime.Parse(GameManager.dailyBonusDate);
			int daysDifference = (now - lastDailyRewardDate).Days;
			// Days is truncated, so a gap of 24 to just under 48 hours continues the streak:
			// stored day 2 becomes 3, and a streak already at dailyBonusPeriod restarts at 1.
			if (daysDifference >= 1 && daysDifference < 2) {
				int days = GameManager.dailyBonusDays;
				if (days < GameManager.dailyBonusPeriod) {
					days++;
				}
				else {
					days = 1;
				}
				ShowDailyBonusDialog(now, days);
			}
			else if (daysDifference >= 2) {
				ShowDailyBonusDialog(now, 1);
			}
			else if (WindowStarterPack.ShouldShow()) {
				navigationManager.ShowDialog(WindowStarterPack.Tag);
			}
		}
		else {
			ShowDailyBonusDialog(now, 1);
		}
	}

	void ShowDailyBonusDialog(DateTime now, int days) {
		// The date and streak day are saved before the dialog opens, so a later check on the same
		// day sees a gap under one day.
		StorageManager.SetDailyBonusDate(now.ToString());
		StorageManager.SetDailyBonusDays(days);
		StorageManager.Save();

		GameManager.dailyBonus = GameManager.dailyBonuses[GameManager.dailyBonusDays - 1];
		navigationManager.ShowDialog(WindowDailyBonus.Tag, days);
	}

	void GrantReward(int coinReward) {
		// The reward is added and saved at once, then confirmed in an information dialog.
		StorageManager.AddCoins(coinReward);
		StorageManager.Save();
		navigationManager.ShowDialog(WindowInformation.Tag, "Reward", string.Format("Successfully added {0} coins.", GameHelper.FormatCurrency(coinReward)));
	}
}
