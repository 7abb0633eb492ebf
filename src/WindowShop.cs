/*
 * Shop window. While it is open, every item refreshes after a purchase completes or is revoked,
 * and a failed purchase shows an information dialog. OnNavigatedFrom removes the same three
 * handlers, so IAP events after leaving no longer reach this window.
 */
using UnityEngine;

public class WindowShop : NavigationElement {
	public static readonly string Tag = "WindowShop";

	public PurchasableItem[] items;

	public override void OnNavigatedTo(params object[] args) {
		AdMobManager.HideBannerAd();
		AndroidGoogleAnalytics.instance.SendView("Shop");

		IAPManager.OnPurchaseCompleted += IAPManager_OnPurchaseChanged;
		IAPManager.OnPurchaseRevoked += IAPManager_OnPurchaseChanged;
		IAPManager.OnPurchaseFailed += IAPManager_OnPurchaseFailed;

		UpdateItems();
	}

	public override void OnNavigatedFrom() {
		IAPManager.OnPurchaseCompleted -= IAPManager_OnPurchaseChanged;
		IAPManager.OnPurchaseRevoked -= IAPManager_OnPurchaseChanged;
		IAPManager.OnPurchaseFailed -= IAPManager_OnPurchaseFailed;

		AdMobManager.HideBannerAd();
	}

	/// <summary>
	/// The productId is ignored: every item re-initializes, whichever product changed.
	/// </summary>
	void IAPManager_OnPurchaseChanged(string productId) {
		UpdateItems();
	}

	void IAPManager_OnPurchaseFailed(string productId) {
		navigationManager.ShowDialog(WindowInformation.Tag, "Purchase Failed", "The purchase could not be completed. Please try again later.");
	}

	/// <summary>
	/// items must be set; an empty array does nothing.
	/// </summary>
	void UpdateItems() {
		foreach (PurchasableItem item in items) {
			item.Initialize();
		}
	}
}
