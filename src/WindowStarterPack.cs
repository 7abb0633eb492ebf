/*
 * Starter pack offer. ShouldShow allows it until the pack is bought or the dialog has been closed
 * three times, because each OnNavigatedFrom counts one close and saves it. Opening hides the
 * banner ad, and closing shows it at the top.
 */
using UnityEngine;

public class WindowStarterPack : NavigationElement {
	public static readonly string Tag = "WindowStarterPack";

	public PurchasableItem item;

	public static bool ShouldShow() {
		return !GameManager.productStarterPackPurchased && GameManager.starterPackDialogCloses < 3;
	}

	public override void OnNavigatedTo(params object[] args) {
		AdMobManager.HideBannerAd();
		AndroidGoogleAnalytics.instance.SendView("StarterPack");

		item.Initialize();

		IAPManager.OnPurchaseCompleted += IAPManager_OnPurchaseCompleted;
	}

	public override void OnNavigatedFrom() {
		IAPManager.OnPurchaseCompleted -= IAPManager_OnPurchaseCompleted;

		StorageManager.SetStarterPackDialogCloses(GameManager.starterPackDialogCloses + 1);
		StorageManager.Save();

		AdMobManager.ShowBannerAd(TextAnchor.UpperCenter, GADBannerSize.BANNER);
	}

	/// <summary>
	/// A completed purchase of any product refreshes the item.
	/// </summary>
	void IAPManager_OnPurchaseCompleted(string productId) {
		item.Initialize();
	}
}
