/// <summary>
/// A single member, All, with the value 0.
/// </summary>
public enum TerrainHeight
{
    All
}
