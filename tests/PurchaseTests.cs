/*
 * Simulates store answers through answerPaid and IAPManager's RevokePurchase and FailPurchase,
 * then checks the GameManager flags, coins, the SantaScooter unlock and the text of each product's
 * line in the shop. Owned maps each durable product id to its GameManager flag, and any other id
 * gives false.
 */
using UnityEngine;
using Xunit;

public class PurchaseTests : GameTest
{
    static readonly string[] Durables = { "DurableRemoveAds", "DurableStarterPack", "DurableDoubleCoins" };

    /// <summary>
    /// Only the starter pack adds coins (200000) and unlocks SantaScooter.
    /// </summary>
    [Theory]
    [InlineData("DurableRemoveAds", 0, false)]
    [InlineData("DurableStarterPack", 200000, true)]
    [InlineData("DurableDoubleCoins", 0, false)]
    public void PaidDurableGrantsItsProductAndShowsOwned(string productId, int coinGain, bool scooter)
    {
        OpenShop();
        int coins = GameManager.coins;
        AndroidInAppPurchaseManager.instance.answerPaid = true;
        Run("click " + productId + " OnPurchase", "frames 2");

        // Exactly the bought durable is owned and its line ends in OWNED, while the other durables
        // still end in BUY.
        foreach (string durable in Durables)
        {
            Assert.Equal(durable == productId, Owned(durable));
            Assert.EndsWith(durable == productId ? "OWNED" : "BUY", Line(durable));
        }
        Assert.Equal(coins + coinGain, GameManager.coins);
        Assert.Equal(scooter, GameManager.vehicles["SantaScooter"].unlocked);
    }

    /// <summary>
    /// CoinPackS is not a durable, so Owned is false for it and the check before revoking relies on
    /// the coin gain.
    /// </summary>
    [Theory]
    [InlineData("DurableRemoveAds")]
    [InlineData("DurableStarterPack")]
    [InlineData("DurableDoubleCoins")]
    [InlineData("CoinPackS")]
    public void RevokeUndoesTheGrantAndRefreshesTheOpenShop(string productId)
    {
        OpenShop();
        int coins = GameManager.coins;
        AndroidInAppPurchaseManager.instance.answerPaid = true;
        Run("click " + productId + " OnPurchase", "frames 2");
        Assert.True(Owned(productId) || GameManager.coins > coins);

        // The shop is still open, so the revoke must restore the coins, lock the scooter and turn
        // every durable line back to BUY.
        IAPManager.RevokePurchase(productId);
        Run("frames 2");

        Assert.Equal(coins, GameManager.coins);
        Assert.False(GameManager.vehicles["SantaScooter"].unlocked);
        foreach (string durable in Durables)
        {
            Assert.False(Owned(durable));
            Assert.EndsWith("BUY", Line(durable));
        }
    }

    [Fact]
    public void FailureEventShowsItsDialogOnlyWhileTheShopIsOpen()
    {
        OpenShop();
        // Escape closes the shop first, so the failure that follows must show no dialog.
        Run("key Escape", "frames 2");
        IAPManager.FailPurchase("CoinPackS");
        Run("frames 2");
        Assert.DoesNotContain("[WindowInformation]", Screen);

        OpenShop();
        IAPManager.FailPurchase("CoinPackS");
        Run("frames 2");
        Assert.Contains("Title: Purchase Failed", Screen);
    }

    void OpenShop()
    {
        Run("click WindowMenu OnShopClick", "frames 2");
    }

    static bool Owned(string productId)
    {
        switch (productId)
        {
        case "DurableRemoveAds":
            return GameManager.productRemoveAdsPurchased;
        case "DurableStarterPack":
            return GameManager.productStarterPackPurchased;
        case "DurableDoubleCoins":
            return GameManager.productDoubleCoinsPurchased;
        }
        return false;
    }
}
