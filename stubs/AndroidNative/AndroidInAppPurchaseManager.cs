// Stand-in for the Android Native plugin's Google Play billing. Setup and product
// retrieval succeed with an empty inventory; a purchase is answered UNPAID unless a
// test's own code sets answerPaid (nothing in the project may set it).
using System.Collections.Generic;
using UnityEngine;

public class BillingResult
{
    public int response;
    public string message;
    public GooglePurchaseTemplate purchase;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public bool isSuccess
    {
        get { return response == 0; }
    }
}

public class GooglePurchaseTemplate
{
    public string SKU;

    public GooglePurchaseTemplate(string sku)
    {
        SKU = sku;
    }
}

public class GoogleProductTemplate
{
    public string price;
}

public class AndroidInventory
{
    private readonly List<string> purchased = new List<string>();

    public GoogleProductTemplate GetProductDetails(string sku)
    {
        // This stub always returns null, so no product has price details, whereas the plugin
        // returns details for products it retrieved from Google Play.
        return null;
    }

    public bool IsProductPurchased(string sku)
    {
        return purchased.Contains(sku);
    }

    internal void AddPurchase(string sku)
    {
        if (!purchased.Contains(sku))
        {
            purchased.Add(sku);
        }
    }

    internal void RemovePurchase(string sku)
    {
        purchased.Remove(sku);
    }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    private const int BILLING_RESPONSE_RESULT_OK = 0;
    private const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;

    // Test switch: only a test's own code sets this.
    public bool answerPaid;

    private readonly AndroidInventory _inventory = new AndroidInventory();

    public AndroidInventory inventory
    {
        get { return _inventory; }
    }

    public void loadStore()
    {
        dispatch("on_billing_setup_finished", new BillingResult(BILLING_RESPONSE_RESULT_OK, "Setup successful", null));
    }

    public void retrieveProducDetails()
    {
        dispatch("on_retrieve_produc_finished", new BillingResult(BILLING_RESPONSE_RESULT_OK, "Products retrieved", null));
    }

    /// <summary>
    /// No Google Play purchase screen opens here. The answer is dispatched at once with response 1,
    /// user canceled, unless answerPaid is set.
    /// </summary>
    public void purchase(string sku)
    {
        GooglePurchaseTemplate p = new GooglePurchaseTemplate(sku);
        if (answerPaid)
        {
            _inventory.AddPurchase(sku);
            Debug.Log("[billing] purchase " + sku + " answered paid");
            dispatch("on_product_purchased", new BillingResult(BILLING_RESPONSE_RESULT_OK, "Purchased", p));
        }
        else
        {
            Debug.Log("[billing] purchase " + sku + " answered unpaid");
            dispatch("on_product_purchased", new BillingResult(BILLING_RESPONSE_RESULT_USER_CANCELED, "Not paid", p));
        }
    }

    public void consume(string sku)
    {
        _inventory.RemovePurchase(sku);
        Debug.Log("[billing] " + sku + " consumed");
        dispatch("on_product_consumed", new BillingResult(BILLING_RESPONSE_RESULT_OK, "Consumed", new GooglePurchaseTemplate(sku)));
    }
}
