/// <summary>
/// A level pack's display name and description, both null by default.
/// </summary>
public class LevelPackData {
    public string displayName;
    public string description;
}
