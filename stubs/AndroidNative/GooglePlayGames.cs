// Stand-in for the Android Native plugin's Google Play Games services: connect signs
// a local player in; achievements and scores are kept here; the UIs print.
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState
{
    STATE_UNCONFIGURED,
    STATE_DISCONNECTED,
    STATE_CONNECTING,
    STATE_CONNECTED
}

public enum GPAchievementState
{
    STATE_UNLOCKED,
    STATE_REVEALED,
    STATE_HIDDEN
}

public class GooglePlayerTemplate
{
    public string playerId;
    public string name;

    public GooglePlayerTemplate(string playerId, string name)
    {
        this.playerId = playerId;
        this.name = name;
    }
}

public class GPAchievement
{
    public string id;
    public GPAchievementState state;
    public int currentSteps;

    public GPAchievement(string id)
    {
        this.id = id;
        state = GPAchievementState.STATE_REVEALED;
    }
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    private static GPConnectionState _state = GPConnectionState.STATE_DISCONNECTED;

    public static GPConnectionState state
    {
        get { return _state; }
    }

    /// <summary>
    /// This stub connects at once with a fixed local player and fires player_connected, whereas the
    /// plugin goes through Google sign-in, which can fail or take time.
    /// </summary>
    public void connect()
    {
        GooglePlayManager.instance.player = new GooglePlayerTemplate("local-player", "Player");
        _state = GPConnectionState.STATE_CONNECTED;
        Debug.Log("[play games] signed in as " + GooglePlayManager.instance.player.name);
        dispatch("player_connected");
    }
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    public GooglePlayerTemplate player;

    private bool achievementsLoaded;
    private readonly Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();
    private readonly Dictionary<string, long> scores = new Dictionary<string, long>();

    public void loadAchievements()
    {
        achievementsLoaded = true;
    }

    public GPAchievement GetAchievement(string id)
    {
        if (!achievementsLoaded)
        {
            return null;
        }
        return Achievement(id);
    }

    public void reportAchievementById(string id)
    {
        GPAchievement a = Achievement(id);
        if (a.state != GPAchievementState.STATE_UNLOCKED)
        {
            a.state = GPAchievementState.STATE_UNLOCKED;
            Debug.Log("[play games] achievement " + id + " unlocked");
        }
    }

    public void incrementAchievementById(string id, int steps)
    {
        GPAchievement a = Achievement(id);
        a.currentSteps += steps;
        Debug.Log("[play games] achievement " + id + " at " + a.currentSteps + " steps");
    }

    /// <summary>
    /// Scores stay in this object, keeping the highest per leaderboard, whereas the plugin submits
    /// them to Google Play leaderboards.
    /// </summary>
    public void submitScoreById(string leaderboardId, long score)
    {
        long kept;
        if (!scores.TryGetValue(leaderboardId, out kept) || score > kept)
        {
            scores[leaderboardId] = score;
        }
    }

    /// <summary>
    /// Only logs the unlocked ids, whereas the plugin opens Google Play's achievements screen.
    /// </summary>
    public void showAchievementsUI()
    {
        List<string> unlocked = new List<string>();
        foreach (GPAchievement a in achievements.Values)
        {
            if (a.state == GPAchievementState.STATE_UNLOCKED)
            {
                unlocked.Add(a.id);
            }
        }
        Debug.Log("[play games] achievements unlocked: " + (unlocked.Count > 0 ? string.Join(", ", unlocked.ToArray()) : "none"));
    }

    public void showLeaderBoardsUI()
    {
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, long> s in scores)
        {
            lines.Add(s.Key + " " + s.Value);
        }
        Debug.Log("[play games] leaderboards: " + (lines.Count > 0 ? string.Join(", ", lines.ToArray()) : "no scores"));
    }

    public void showLeaderBoardById(string leaderboardId)
    {
        long kept;
        Debug.Log("[play games] leaderboard " + leaderboardId + ": " + (scores.TryGetValue(leaderboardId, out kept) ? kept.ToString() : "no score"));
    }

    private GPAchievement Achievement(string id)
    {
        GPAchievement a;
        if (!achievements.TryGetValue(id, out a))
        {
            a = new GPAchievement(id);
            achievements[id] = a;
        }
        return a;
    }
}
