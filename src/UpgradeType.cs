/// <summary>
/// The four upgrades; MenuScene's garage builds one UpgradeItem for each.
/// </summary>
public enum UpgradeType
{
    Engine,
    Suspension,
    Tires,
    Control
}
