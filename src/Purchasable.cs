/// <summary>
/// Abstract base for sellable items: subclasses supply description, price, formatted price,
/// ownership check and purchase action.
/// </summary>
public abstract class Purchasable
{
    public string uniqueId;
    public string name;

    public virtual string GetName()
    {
        return this.name;
    }

    public abstract string GetDescription();
    public abstract int GetPrice();
    public abstract string GetFormattedPrice();
    public abstract bool IsOwned();
    public abstract void Purchase();
}
