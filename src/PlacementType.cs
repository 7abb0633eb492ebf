/// <summary>
/// Three object placements; Surface is the default value, 0.
/// </summary>
public enum PlacementType
{
    Surface,
    Underground,
    BetweenHills
}
