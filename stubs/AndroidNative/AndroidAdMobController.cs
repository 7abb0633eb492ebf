// Stand-in for the Android Native plugin's AdMob controller: banners show and hide
// at an anchor; there is no ad server, so an interstitial never loads.
using UnityEngine;

public enum GADBannerSize
{
    BANNER
}

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
    public void Init(string bannerId)
    {
    }

    public void SetInterstisialsUnitID(string interstitialId)
    {
    }

    public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        return new GoogleMobileAdBanner(anchor);
    }

    /// <summary>
    /// This stub dispatches the failed-loading event at once, whereas the plugin requests an ad
    /// from AdMob and reports the outcome later.
    /// </summary>
    public void LoadInterstitialAd()
    {
        dispatch("on_interstitial_ad_failed_loading");
    }

    public void ShowInterstitialAd()
    {
        Debug.Log("[ads] interstitial shown");
    }
}

public class GoogleMobileAdBanner
{
    public TextAnchor Anchor { get; private set; }
    public bool IsVisible { get; private set; }

    public GoogleMobileAdBanner(TextAnchor anchor)
    {
        Anchor = anchor;
    }

    public void SetBannerPosition(TextAnchor anchor)
    {
        if (IsVisible && anchor != Anchor)
        {
            Debug.Log("[ads] banner moved to " + anchor);
        }
        Anchor = anchor;
    }

    public void Refresh()
    {
    }

    public void Show()
    {
        if (!IsVisible)
        {
            Debug.Log("[ads] banner shown at " + Anchor);
        }
        IsVisible = true;
    }

    public void Hide()
    {
        if (IsVisible)
        {
            Debug.Log("[ads] banner hidden at " + Anchor);
        }
        IsVisible = false;
    }
}
