/*
 * Connects Google Play billing, through an Android in-app purchase plugin, to the game's coins and
 * unlock flags. Init registers plugin listeners and loads the store. A successful billing setup
 * requests product details, and UpdateStoreData then copies store prices into
 * GameManager.purchasableProducts and reprocesses owned SKUs. A purchase starts in Purchase and
 * returns in OnProductPurchased. Consumable SKUs are consumed first and granted in
 * OnProductConsumed, while durables are granted at once. CompletePurchase and RevokePurchase apply
 * changes through StorageManager, flush them, report them to analytics and raise the matching
 * event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;

public static class IAPManager {

    /// <summary>
    /// Translates store SKUs back to the uniqueId keys of GameManager.purchasableProducts. Every
    /// lookup uses the indexer, so an SKU missing here throws KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<string, string> skuMappings = new Dictionary<string, string> {
        { "com.obumogames.offroadracing.durable.remove_ads", "DurableRemoveAds" },
        { "com.obumogames.offroadracing.durable.starter_pack", "DurableStarterPack" },
        { "com.obumogames.offroadracing.durable.double_coins", "DurableDoubleCoins" },
        { "com.obumogames.offroadracing.consumable.coin_pack_s", "CoinPackS" },
        { "com.obumogames.offroadracing.consumable.coin_pack_m", "CoinPackM" },
        { "com.obumogames.offroadracing.consumable.coin_pack_l", "CoinPackL" },
        { "com.obumogames.offroadracing.consumable.coin_pack_xl", "CoinPackXL" }
    };

    /// <summary>
    /// Raised with the product id only after the reward has been applied and flushed to
    /// PlayerPrefs.
    /// </summary>
    public static event Action<string> OnPurchaseCompleted;

    public static event Action<string> OnPurchaseRevoked;

    public static event Action<string> OnPurchaseFailed;

    #region Public

    /// <summary>
    /// Throws if productId is not a key of purchasableProducts. The result arrives later,
    /// asynchronously, in OnProductPurchased.
    /// </summary>
    public static void Purchase(string productId) {
        var product = GameManager.purchasableProducts[productId];
        PurchaseProduct(product.googlePlaySKU);
    }

    /// <summary>
    /// The three durable ids set persisted flags, and every other id is treated as a coin pack
    /// worth product.value. UpdateStoreData also calls this for durables the store reports as
    /// owned, so it runs again on each store load.
    /// </summary>
    public static void CompletePurchase(string productId) {
        var product = GameManager.purchasableProducts[productId];
        if (productId == "DurableRemoveAds") {
            StorageManager.SetProductRemoveAdsPurchased(true);
            
            AdMobManager.HideBannerAd();
        }
        else if (productId == "DurableStarterPack") {
            var vehicleKey = VehicleType.SantaScooter.ToString();
            var vehicle = GameManager.vehicles[vehicleKey];
            vehicle.unlocked = true;
            StorageManager.SetProductStarterPackPurchased(true);
            StorageManager.AddCoins(200000);
            
            // Writes the vehicle's new unlocked state to its PlayerPrefs string; without it the
            // unlock would exist only in memory.
            StorageManager.SaveVehicle(vehicleKey);
        }
        else if (productId == "DurableDoubleCoins") {
            StorageManager.SetProductDoubleCoinsPurchased(true);
        }
        else {
            StorageManager.AddCoins(product.value);
            // Achievement steps are coins divided by 1000 and rounded, e.g. value 50000 gives 50
            // steps and value 1499 gives 1.
            int reward = Mathf.RoundToInt(product.value / 1000.0f);
            GPGameServiceManager.IncrementAchievement(GameManager.achievementSupporter1, reward);
            GPGameServiceManager.IncrementAchievement(GameManager.achievementSupporter2, reward);
            GPGameServiceManager.IncrementAchievement(GameManager.achievementSupporter3, reward);
        }

        
        // The StorageManager setters only stage values, so this flush is what makes the grant
        // survive a restart.
        StorageManager.Save();
        SubmitGAEvent(product, true);
        
        if (OnPurchaseCompleted != null) {
            OnPurchaseCompleted(productId);
        }
    }

    /// <summary>
    /// Mirrors CompletePurchase with opposite signs: flags go false, the starter vehicle is
    /// relocked, and coins are subtracted. Achievement progress is left as it is.
    /// </summary>
    public static void RevokePurchase(string productId) {
        var product = GameManager.purchasableProducts[productId];
        if (productId == "DurableRemoveAds") {
            StorageManager.SetProductRemoveAdsPurchased(false);
        }
        else if (productId == "DurableStarterPack") {
            var vehicleKey = VehicleType.SantaScooter.ToString();
            var vehicle = GameManager.vehicles[vehicleKey];
            vehicle.unlocked = false;
            StorageManager.SetProductStarterPackPurchased(false);
            StorageManager.AddCoins(-200000);
            StorageManager.SaveVehicle(vehicleKey);
        }
        else if (productId == "DurableDoubleCoins") {
            StorageManager.SetProductDoubleCoinsPurchased(false);
        }
        else {
            StorageManager.AddCoins(-product.value);
        }
        
        StorageManager.Save();
        SubmitGAEvent(product, false);
        
        if (OnPurchaseRevoked != null) {
            OnPurchaseRevoked(productId);
        }
    }

    public static void FailPurchase(string productId) {
        if (OnPurchaseFailed != null) {
            OnPurchaseFailed(productId);
        }
    }

    #endregion

    #region Private

    /// <summary>
    /// Reports the same sale twice. The first report uses an event id "type:uniqueId" with the
    /// amount in cents. The second is a transaction plus a single item that share a fresh GUID.
    /// Amounts are negative when grant is false.
    /// </summary>
    static void SubmitGAEvent(PurchasableProduct product, bool grant) {
        // Google Analytics
        GA.API.Business.NewEvent(string.Format("{0}:{1}", product.type.ToString(), product.uniqueId), "USD", grant ? product.priceInCents : -product.priceInCents);

        // Android Google Analytics
        string transactionId = Guid.NewGuid().ToString();
        // For example, 299 cents gives 2.99 on grant and -2.99 on revoke. The tax sent below is
        // 30% of that, here 0.897.
        float priceInDollars = (grant ? 1.0f : -1.0f) * product.priceInCents / 100.0f;
        float tax = priceInDollars * 0.3f;
        AndroidGoogleAnalytics.instance.CreateTransaction(transactionId, "In-app Shop", priceInDollars, tax, 0, "USD");
        AndroidGoogleAnalytics.instance.CreateItem(transactionId, product.name, product.googlePlaySKU, product.type.ToString(), priceInDollars, 1, "USD");
    }

    #endregion

    #region Google

    /// <summary>
    /// Call this before Purchase so that the purchase and consume events have handlers. Product
    /// prices are only refreshed once billing setup succeeds.
    /// </summary>
    public static void Init() {
        // Settup Listners as soon as you can to avoid data loss
        AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnProductPurchased);
        AndroidInAppPurchaseManager.instance.addEventListener("on_product_consumed", OnProductConsumed);
        AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);


        AndroidInAppPurchaseManager.instance.loadStore();
    }

    /// <summary>
    /// Handles setup only once by removing its own listener. On failure nothing further happens, so
    /// prices keep their defaults and owned products are not reprocessed.
    /// </summary>
    static void OnBillingConnected(CEvent e) {
        BillingResult result = e.data as BillingResult;
        AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);

        if (result.isSuccess) {
            // The listener is attached before the request so the completion event cannot be
            // missed.
            AndroidInAppPurchaseManager.instance.addEventListener("on_retrieve_produc_finished", OnRetriveProductsFinished);
            AndroidInAppPurchaseManager.instance.retrieveProducDetails();
        }
    }

    static void OnRetriveProductsFinished(CEvent e) {
        BillingResult result = e.data as BillingResult;

        AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished", OnRetriveProductsFinished);

        if (result.isSuccess) {
            UpdateStoreData();
        }
    }

    /// <summary>
    /// A null productTemplate, meaning an SKU the store did not return, leaves formattedPrice
    /// unchanged. An owned consumable means a consume step never finished, so it is consumed again
    /// and granted in OnProductConsumed. Owned durables are re-granted directly.
    /// </summary>
    static void UpdateStoreData() {
        foreach (var keyPair in GameManager.purchasableProducts) {
            var product = keyPair.Value;
            var productTemplate = AndroidInAppPurchaseManager.instance.inventory.GetProductDetails(product.googlePlaySKU);
            if (productTemplate != null) {
                product.formattedPrice = productTemplate.price;
            }
            
            if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(product.googlePlaySKU)) {
                if (product.type == ProductType.Consumable) {
                    // Consume consumables still left unconsumed
                    ConsumeProduct(product.googlePlaySKU);
                }
                else {
                    CompletePurchase(product.uniqueId);
                }
            }
        }
    }

    static void PurchaseProduct(string SKU) {
        AndroidInAppPurchaseManager.instance.purchase(SKU);
    }

    /// <summary>
    /// Success hands the purchase on for processing. Failure raises OnPurchaseFailed with the raw
    /// SKU.
    /// </summary>
    static void OnProductPurchased(CEvent e) {
        BillingResult result = e.data as BillingResult;

        if (result.isSuccess) {
            OnProcessingPurchasedProduct(result.purchase);
        }
        else {
            FailPurchase(result.purchase.SKU);
        }
    }

    static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
        string SKU = purchase.SKU;
        // Consumables are identified by the substring "consumable" in the SKU, not by
        // product.type, so SKU naming controls which path runs.
        if (SKU.Contains("consumable")) {
            // Coins are granted only after the consume succeeds, so an interrupted purchase stays
            // owned and is retried by UpdateStoreData.
            ConsumeProduct(SKU);
        }
        else {
            var productId = skuMappings[SKU];
            CompletePurchase(productId);
        }
    }

    static void ConsumeProduct(string SKU) {
        AndroidInAppPurchaseManager.instance.consume(SKU);
    }

    /// <summary>
    /// Both branches map the SKU through skuMappings, so every consumable SKU must be listed there.
    /// </summary>
    static void OnProductConsumed(CEvent e) {
        BillingResult result = e.data as BillingResult;

        if (result.isSuccess) {
            OnProcessingConsumeProduct(result.purchase);
        }
        else {
            var productId = skuMappings[result.purchase.SKU];
            FailPurchase(productId);
        }
    }

    static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
        var productId = skuMappings[purchase.SKU];
        CompletePurchase(productId);
    }

    #endregion
}
