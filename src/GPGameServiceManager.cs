/*
 * Wraps the Google Play games connection and UI calls in static helpers, each inside try/catch,
 * and sends achievement and leaderboard screen views to AndroidGoogleAnalytics.
 * ConnectToGooglePlay stores a PostConnectAction in shared static state and registers
 * OnPlayerConnected, which later reads that state to open the chosen UI or load achievements.
 * Score and achievement writes run only while the connection state is connected.
 */
using System;

public class GPGameServiceManager
{

    /// <summary>
    /// Read by OnPlayerConnected; the last value passed to ConnectToGooglePlay wins, and before any
    /// call it defaults to loading achievements.
    /// </summary>
    private static PostConnectAction postConnectAction = PostConnectAction.LoadAchievements;

    public static bool IsDisconnected() {
        // The unconfigured state also counts as disconnected; any state other than these three
        // makes both IsDisconnected and IsConnected return false.
        return GooglePlayConnection.state == GPConnectionState.STATE_DISCONNECTED || GooglePlayConnection.state == GPConnectionState.STATE_UNCONFIGURED;
    }

    public static bool IsConnected() {
        return GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;
    }

    public static void ConnectToGooglePlay(PostConnectAction action) {
        try {
            // The action is stored before connect so it is already in place when the connected
            // event is handled.
            postConnectAction = action;
            GooglePlayConnection.instance.addEventListener("player_connected", OnPlayerConnected);
            GooglePlayConnection.instance.connect();
        } catch (Exception e) {
        }
    }

    public static void ShowAchievements() {
        try {
            GooglePlayManager.instance.showAchievementsUI();
            AndroidGoogleAnalytics.instance.SendView("Achievements");
        } catch (Exception e) {
        }
    }

    public static void ShowLeaderboards() {
        try {
            GooglePlayManager.instance.showLeaderBoardsUI();
            AndroidGoogleAnalytics.instance.SendView("Leaderboards");
        } catch (Exception e) {
        }
    }

    public static void ShowLeaderboard(string leaderboardId) {
        try {
            GooglePlayManager.instance.showLeaderBoardById(leaderboardId);
            AndroidGoogleAnalytics.instance.SendView("Leaderboards");
        } catch (Exception e) {
        }
    }

    public static void LoadAchievements() {
        try {
            GooglePlayManager.instance.loadAchievements();
        } catch (Exception e) {
        }
    }

    public static void SubmitScore(string leaderboardId, int score) {
        if (!IsConnected()) {
            return;
        }
        try {
            GooglePlayManager.instance.submitScoreById(leaderboardId, score);
        } catch (Exception e) {
        }
    }

    public static void ReportAchievement(string achievementId) {
        if (!IsConnected()) {
            return;
        }
        try {
            GPAchievement achievement = GooglePlayManager.instance.GetAchievement(achievementId);
            // Only an achievement that GetAchievement returns and that is not yet unlocked is
            // reported; an unknown id is skipped.
            if (achievement != null && achievement.state != GPAchievementState.STATE_UNLOCKED) {
                GooglePlayManager.instance.reportAchievementById(achievementId);
            }
        } catch (Exception e) {
        }
    }

    public static void IncrementAchievement(string achievementId, int numsteps) {
        if (!IsConnected()) {
            return;
        }
        try {
            GPAchievement achievement = GooglePlayManager.instance.GetAchievement(achievementId);
            // Same guard as ReportAchievement, so steps are never added to an unknown or already
            // unlocked achievement.
            if (achievement != null && achievement.state != GPAchievementState.STATE_UNLOCKED) {
                GooglePlayManager.instance.incrementAchievementById(achievementId, numsteps);
            }
        } catch (Exception e) {
        }
    }

    private static void OnPlayerConnected() {
        GooglePlayerTemplate player = GooglePlayManager.instance.player;
        if (player != null) {
            // The connected player's id is set as the custom user id in GA.SettingsGA before the
            // post-connect action runs.
            GA.SettingsGA.CustomUserID = true;
            GA.SettingsGA.SetCustomUserID(player.playerId);
        }

        // The handler unregisters itself, so the stored action runs once per ConnectToGooglePlay
        // call.
        GooglePlayConnection.instance.removeEventListener("player_connected", OnPlayerConnected);

        // An action value not matched by these cases does nothing.
        switch (postConnectAction) {
            case PostConnectAction.ShowLeaderboards:
                ShowLeaderboards();
                break;
            case PostConnectAction.ShowAchievements:
                ShowAchievements();
                break;
            case PostConnectAction.LoadAchievements:
                LoadAchievements();
                break;
        }
    }

}
