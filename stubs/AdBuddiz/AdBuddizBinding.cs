// Stand-in for the AdBuddiz ad plugin: no ad is ever ready, so none is shown.
public static class AdBuddizBinding
{
    public enum ABLogLevel
    {
        Silent
    }

    public static void SetLogLevel(ABLogLevel level)
    {
    }

    public static void SetAndroidPublisherKey(string publisherKey)
    {
    }

    public static void CacheAds()
    {
    }

    public static bool IsReadyToShowAd()
    {
        return false;
    }

    public static void ShowAd()
    {
    }
}
