/// <summary>
/// Three actions after connecting; LoadAchievements is the default value, 0.
/// </summary>
public enum PostConnectAction
{
    LoadAchievements,
    ShowLeaderboards,
    ShowAchievements
}
