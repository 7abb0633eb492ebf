// Stand-in for the Android Native plugin's Google Analytics, immersive mode and
// share intent: each call prints what would be sent or seen.
using UnityEngine;

public class AndroidGoogleAnalytics : SA_Singleton<AndroidGoogleAnalytics>
{
    public void StartTracking()
    {
    }

    /// <summary>
    /// This stub only logs, whereas the plugin sends the screen view to Google Analytics.
    /// </summary>
    public void SendView(string view)
    {
        Debug.Log("[analytics] view " + view);
    }

    public void SendEvent(string category, string action, string label)
    {
        Debug.Log("[analytics] event " + category + "/" + action + "/" + label);
    }

    public void CreateTransaction(string id, string affiliation, float revenue, float tax, float shipping, string currency)
    {
        Debug.Log(string.Format("[analytics] transaction {0} {1} {2:0.00} {3}", id, affiliation, revenue, currency));
    }

    public void CreateItem(string id, string name, string sku, string category, float price, int quantity, string currency)
    {
        Debug.Log(string.Format("[analytics] item {0} {1} x{2} {3:0.00} {4}", name, sku, quantity, price, currency));
    }
}

public class ImmersiveMode : SA_Singleton<ImmersiveMode>
{
    public void EnableImmersiveMode()
    {
        Debug.Log("[screen] immersive mode on");
    }
}

public static class AndroidSocialGate
{
    /// <summary>
    /// Only logs here; the plugin opens Android's share chooser.
    /// </summary>
    public static void StartShareIntent(string caption, string message, string subject)
    {
        Debug.Log("[share] " + caption + ": " + message);
    }
}
