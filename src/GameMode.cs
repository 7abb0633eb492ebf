/// <summary>
/// Two game modes; Campaign is the default value, 0.
/// </summary>
public enum GameMode
{
    Campaign,
    QuickMatch
}
