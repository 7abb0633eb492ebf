/*
 * Wraps two ad services behind static calls. Initialize must run first: it hands the ad unit IDs
 * to the AdMob controller, registers the interstitial load callbacks and has AdBuddiz cache ads.
 * The banner is created once and afterwards repositioned and shown again. An interstitial request
 * only starts a load; the loaded callback shows the ad, and a failed load falls back to an
 * AdBuddiz ad when one is ready.
 */
using UnityEngine;

public class AdMobManager
{
	/// <summary>
	/// Created by the first ShowBannerAd call that is not blocked by a remove-ads purchase, then
	/// reused; HideBannerAd does nothing while it is null.
	/// </summary>
	private static GoogleMobileAdBanner bannerAd;
	
	private static readonly string BANNER_AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID";
	private static readonly string INTERSTITIAL_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	
	//AdBuddiz
	private static readonly string ADBUDDIZ_PUBLISHER_KEY = "YOUR_ADBUDDIZ_PUBLISHER_KEY";

	public static void Initialize()
	{
		SA_Singleton<AndroidAdMobController>.instance.Init(BANNER_AD_UNIT_ID);
		SA_Singleton<AndroidAdMobController>.instance.SetInterstisialsUnitID(INTERSTITIAL_AD_UNIT_ID);
		SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_loaded", OnInterstitialLoaded);
		SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_failed_loading", OnInterstitialFailedLoading);
		
		AdBuddizBinding.SetLogLevel(AdBuddizBinding.ABLogLevel.Silent);
		AdBuddizBinding.SetAndroidPublisherKey(ADBUDDIZ_PUBLISHER_KEY);
		AdBuddizBinding.CacheAds();
	}
	
	public static void ShowBannerAd(TextAnchor anchor, GADBannerSize size)
	{		
		if (GameManager.productRemoveAdsPurchased)
		{
			return;
		}
		if (bannerAd == null)
		{
			bannerAd = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(anchor, size);
		}
		else
		{
			bannerAd.SetBannerPosition(anchor);
		}
		
		bannerAd.Refresh();
		bannerAd.Show();
	}
	
	public static void HideBannerAd()
	{
		if (bannerAd == null)
		{
			return;
		}
		
		bannerAd.Hide();
	}
	
	public static void ShowInterstitialAd()
	{
		SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
	}
	
	private static void OnInterstitialLoaded()
	{
		SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
	}
	
	private static void OnInterstitialFailedLoading()
	{
		//if ad is not ready return
		if (!AdBuddizBinding.IsReadyToShowAd())
		{
			return;
		}
		
		AdBuddizBinding.ShowAd();
	}
}
