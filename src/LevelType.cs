/// <summary>
/// Seven level themes; Hills is the default value, 0.
/// </summary>
public enum LevelType
{
    Hills,
    Arctic,
    Mars,
    Desert,
    CandyLand1,
    CandyLand2,
    CandyLand3
}
