/// <summary>
/// A shop product whose description, price in cents and formatted price come straight from its
/// fields. IsOwned maps three durable uniqueIds to GameManager flags and reports every other id as
/// not owned. Purchase hands uniqueId to IAPManager.
/// </summary>
public class PurchasableProduct : Purchasable
{
    public string formattedPrice;
    public int priceInCents;
    public ProductType type;
    public string description;
    public string googlePlaySKU;
    public int value;
    public string save;

    public override string GetDescription()
    {
        return this.description;
    }

    public override int GetPrice()
    {
        return this.priceInCents;
    }

    public override string GetFormattedPrice()
    {
        return this.formattedPrice;
    }

    public override bool IsOwned()
    {
        switch (uniqueId)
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

    public override void Purchase()
    {
        IAPManager.Purchase(uniqueId);
    }
}
