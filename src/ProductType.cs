/// <summary>
/// Consumable or Durable; Consumable is the default value, 0.
/// </summary>
public enum ProductType
{
    Consumable,
    Durable
}
