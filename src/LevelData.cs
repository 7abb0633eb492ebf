/*
 * Holds a level's settings and saved progress. Only reward, time and unlocked pass through the
 * ';'-joined string, parsed and written with the invariant culture so the decimal point survives
 * any locale. GetStars rates a reward against star3Requirement.
 */
using System.Globalization;
using UnityEngine;

public class LevelData {
    public string displayName;
    public LevelType type;
    public int order;
    public int cost;
    public int star3Requirement;
    public int rewardMultiplier;
    public int reward;
    public float time;
    public bool unlocked;

    public void LoadFromString(string value) {
        string[] segments = value.Split(';');
        reward = int.Parse(segments[0], CultureInfo.InvariantCulture);
        time = float.Parse(segments[1], CultureInfo.InvariantCulture);
        unlocked = bool.Parse(segments[2]);
    }

    public string SaveAsString() {
        return string.Join(";", new string[] {
            reward.ToString(CultureInfo.InvariantCulture),
            time.ToString(CultureInfo.InvariantCulture),
            unlocked ? "true" : "false"
        });
    }

    public int GetStars(int reward) {
        if (reward >= star3Requirement) {
            return 3;
        }
        // With star3Requirement 100, a reward of 100 or more gives 3 stars, 70 to 99 gives 2, 1 to
        // 69 gives 1, and 0 or less gives 0.
        if (reward >= Mathf.RoundToInt(star3Requirement * 0.7f)) {
            return 2;
        }
        if (reward > 0) {
            return 1;
        }
        return 0;
    }
}
