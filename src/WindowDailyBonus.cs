/*
 * Shows the daily bonus streak, labels the current day as Today, and shortens an overlay bar
 * according to the day reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowDailyBonus : NavigationElement {
	public static readonly string Tag = "WindowDailyBonus";

	public Text[] dayTexts;
	public RectTransform imageOverlay;
	public Mask imageMask;

	public override void OnNavigatedTo(params object[] args) {
		AdMobManager.HideBannerAd();
		AndroidGoogleAnalytics.instance.SendView("DailyBonus");

		imageMask.enabled = false;
		int day;
		// A missing first argument, or one that is not an int, falls back to day 1.
		try {
			day = (int) args[0];
		}
		catch (System.Exception) {
			day = 1;
		}

		for (int i = 0; i < dayTexts.Length; i++) {
			int d = i+1;
			dayTexts[i].text = d == day ? "Today" : string.Format("Day {0}", d);
		}

		// The overlay's x scale drops 0.2 per day: day 1 gives 0.8 and day 3 gives 0.4.
		imageOverlay.localScale = new Vector3(1f-0.2f*day, imageOverlay.localScale.y, imageOverlay.localScale.z);
	}

	public override void OnNavigatedFrom() {
		AdMobManager.ShowBannerAd(TextAnchor.UpperCenter, GADBannerSize.BANNER);
	}
}
