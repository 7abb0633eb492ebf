/*
 * Keeps player progress and settings in PlayerPrefs and mirrors them in GameManager's static
 * fields. LoadAll reads every key into GameManager, using defaults for missing keys, and SaveAll
 * writes every field back and flushes. The single-value setters update the GameManager field and
 * its PlayerPrefs entry without flushing, so callers follow them with Save. Vehicles and levels
 * are stored as strings under their dictionary keys and are parsed and produced by their own
 * LoadFromString and SaveAsString.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StorageManager {

    #region Constants

    /// <summary>
    /// These defaults apply whenever a key is absent, such as on first run or after Reset.
    /// </summary>
    public static readonly float DefaultSfxVolume = 1.0f;
    public static readonly float DefaultMusicVolume = 0.2f;
    static readonly int DefaultCoins = 5000;
    static readonly int DefaultPlayedTime = 0;
    static readonly int DefaultTravelledMeters = 0;
    static readonly LevelType DefaultLevelType = LevelType.Hills;
    static readonly VehicleType DefaultVehicleType = VehicleType.Pickup;
    static readonly bool DefaultProductRemoveAdsPurchased = false;
    static readonly bool DefaultProductStarterPackPurchased = false;
    static readonly bool DefaultProductDoubleCoinsPurchased = false;
    static readonly bool DefaultLoggedInOnce = false;
    static readonly bool DefaultLiked = false;
    static readonly bool DefaultFollowed = false;
    static readonly bool DefaultRated = false;
    static readonly int DefaultLevelsCompleted = 0;
    static readonly int DefaultMenuLoaded = 0;
    static readonly int DefaultStarterPackDialogCloses = 0;
    public static readonly string DefaultDailyBonusDate = string.Empty;
    public static readonly int DefaultDailyBonusDays = 0;

    #endregion

    #region PlayerPrefs Keys

    /// <summary>
    /// Each key string is the stored name, so renaming one leaves existing saved data unread.
    /// </summary>
    static readonly string KeySfxVolume = "KeySfxVolume";
    static readonly string KeyMusicVolume = "KeyMusicVolume";
    static readonly string KeyCoins = "KeyCoins";
    static readonly string KeyPlayedTime = "KeyPlayedTime";
    static readonly string KeyTravelledMeters = "KeyTravelledMeters";
    static readonly string KeyLevelType = "KeyLevelType";
    static readonly string KeyVehicleType = "KeyVehicleType";
    static readonly string KeyProductRemoveAdsPurchased = "KeyProductRemoveAdsPurchased";
    static readonly string KeyProductStarterPackPurchased = "KeyProductStarterPackPurchased";
    static readonly string KeyProductDoubleCoinsPurchased = "KeyProductDoubleCoinsPurchased";
    static readonly string KeyLoggedInOnce = "KeyLoggedInOnce";
    static readonly string KeyLiked = "KeyLiked";
    static readonly string KeyFollowed = "KeyFollowed";
    static readonly string KeyRated = "KeyRated";
    static readonly string KeyLevelsCompleted = "KeyLevelsCompleted";
    static readonly string KeyMenuLoaded = "KeyMenuLoaded";
    static readonly string KeyStarterPackDialogCloses = "KeyStarterPackDialogCloses";
    static string KeyDailyBonusDate = "KeyDailyBonusDate";
    static string KeyDailyBonusDays = "KeyDailyBonusDays";

    #endregion

    #region Public

    /// <summary>
    /// DeleteAll also removes the vehicle and level entries. LoadAll then fills GameManager with
    /// defaults without writing them, so the flushed store stays empty until a setter or SaveAll
    /// runs.
    /// </summary>
    public static void Reset() {
        PlayerPrefs.DeleteAll();
        LoadAll();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// GameManager.vehicles and GameManager.levels must already be populated, because only their
    /// existing keys are read.
    /// </summary>
    public static void LoadAll() {
        GameManager.coins = PlayerPrefs.GetInt(KeyCoins, DefaultCoins);
        GameManager.playedTime = PlayerPrefs.GetInt(KeyPlayedTime, DefaultPlayedTime);
        GameManager.travelledMeters = PlayerPrefs.GetInt(KeyTravelledMeters, DefaultTravelledMeters);
        GameManager.sfxVolume = PlayerPrefs.GetFloat(KeySfxVolume, DefaultSfxVolume);
        GameManager.musicVolume = PlayerPrefs.GetFloat(KeyMusicVolume, DefaultMusicVolume);
        // The stored int is cast without a range check, so a value with no matching enum member
        // passes through unchanged.
        GameManager.levelType = (LevelType)PlayerPrefs.GetInt(KeyLevelType, (int)DefaultLevelType);
        GameManager.vehicleType = (VehicleType)PlayerPrefs.GetInt(KeyVehicleType, (int)DefaultVehicleType);
        foreach (var keyValue in GameManager.vehicles) {
            // The default string has five semicolon-separated fields. Only the Pickup vehicle
            // defaults to true in the last field; every other vehicle defaults to false.
            string result = PlayerPrefs.GetString(keyValue.Key, (keyValue.Key == VehicleType.Pickup.ToString()) ? "0;0;0;0;true" : "0;0;0;0;false");
            keyValue.Value.LoadFromString(result);
        }
        foreach (var keyValue in GameManager.levels) {
            // Only the level keyed "Hills1" gets true in its default string.
            string result = PlayerPrefs.GetString(keyValue.Key, (keyValue.Key == "Hills1") ? "0;0;true" : "0;0;false");
            keyValue.Value.LoadFromString(result);
        }
        GameManager.productRemoveAdsPurchased = PlayerPrefsGetBool(KeyProductRemoveAdsPurchased, DefaultProductRemoveAdsPurchased);
        GameManager.productStarterPackPurchased = PlayerPrefsGetBool(KeyProductStarterPackPurchased, DefaultProductStarterPackPurchased);
        GameManager.productDoubleCoinsPurchased = PlayerPrefsGetBool(KeyProductDoubleCoinsPurchased, DefaultProductDoubleCoinsPurchased);
        GameManager.loggedInOnce = PlayerPrefsGetBool(KeyLoggedInOnce, DefaultLoggedInOnce);
        GameManager.liked = PlayerPrefsGetBool(KeyLiked, DefaultLiked);
        GameManager.followed = PlayerPrefsGetBool(KeyFollowed, DefaultFollowed);
        GameManager.rated = PlayerPrefsGetBool(KeyRated, DefaultRated);
        GameManager.levelsCompleted = PlayerPrefs.GetInt(KeyLevelsCompleted, DefaultLevelsCompleted);
        GameManager.menuLoaded = PlayerPrefs.GetInt(KeyMenuLoaded, DefaultMenuLoaded);
        GameManager.starterPackDialogCloses = PlayerPrefs.GetInt(KeyStarterPackDialogCloses, DefaultStarterPackDialogCloses);
        GameManager.dailyBonusDate = PlayerPrefs.GetString(KeyDailyBonusDate, DefaultDailyBonusDate);
        GameManager.dailyBonusDays = PlayerPrefs.GetInt(KeyDailyBonusDays, DefaultDailyBonusDays);
    }

    /// <summary>
    /// Writes every field mirrored by LoadAll and then flushes.
    /// </summary>
    public static void SaveAll() {
        PlayerPrefs.SetInt(KeyCoins, GameManager.coins);
        PlayerPrefs.SetInt(KeyPlayedTime, GameManager.playedTime);
        PlayerPrefs.SetInt(KeyTravelledMeters, GameManager.travelledMeters);
        PlayerPrefs.SetFloat(KeySfxVolume, GameManager.sfxVolume);
        PlayerPrefs.SetFloat(KeyMusicVolume, GameManager.musicVolume);
        PlayerPrefs.SetInt(KeyLevelType, (int)GameManager.levelType);
        PlayerPrefs.SetInt(KeyVehicleType, (int)GameManager.vehicleType);
        foreach (var keyValue in GameManager.vehicles) {
            PlayerPrefs.SetString(keyValue.Key, keyValue.Value.SaveAsString());
        }
        foreach (var keyValue in GameManager.levels) {
            PlayerPrefs.SetString(keyValue.Key, keyValue.Value.SaveAsString());
        }
        PlayerPrefsSetBool(KeyProductRemoveAdsPurchased, GameManager.productRemoveAdsPurchased);
        PlayerPrefsSetBool(KeyProductStarterPackPurchased, GameManager.productStarterPackPurchased);
        PlayerPrefsSetBool(KeyProductDoubleCoinsPurchased, GameManager.productDoubleCoinsPurchased);
        PlayerPrefsSetBool(KeyLoggedInOnce, GameManager.loggedInOnce);
        PlayerPrefsSetBool(KeyLiked, GameManager.liked);
        PlayerPrefsSetBool(KeyFollowed, GameManager.followed);
        PlayerPrefsSetBool(KeyRated, GameManager.rated);
        PlayerPrefs.SetInt(KeyLevelsCompleted, GameManager.levelsCompleted);
        PlayerPrefs.SetInt(KeyMenuLoaded, GameManager.menuLoaded);
        PlayerPrefs.SetInt(KeyStarterPackDialogCloses, GameManager.starterPackDialogCloses);
        PlayerPrefs.SetString(KeyDailyBonusDate, GameManager.dailyBonusDate);
        PlayerPrefs.SetInt(KeyDailyBonusDays, GameManager.dailyBonusDays);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only flushes. Values staged by the setters below reach disk here or at SaveAll.
    /// </summary>
    public static void Save() {
        PlayerPrefs.Save();
    }

    #endregion

    #region Public Set/Get Value Methods

    /// <summary>
    /// Each setter assigns the GameManager field and stages the same value under its key.
    /// </summary>
    public static void SetSfxVolume(float value) {
        GameManager.sfxVolume = value;
        PlayerPrefs.SetFloat(KeySfxVolume, GameManager.sfxVolume);
    }

    public static void SetMusicVolume(float value) {
        GameManager.musicVolume = value;
        PlayerPrefs.SetFloat(KeyMusicVolume, GameManager.musicVolume);
    }

    public static void SetCoins(int value) {
        GameManager.coins = value;
        PlayerPrefs.SetInt(KeyCoins, GameManager.coins);
    }

    /// <summary>
    /// Zero is skipped. Negative values subtract, and the sum is not bounded.
    /// </summary>
    public static void AddCoins(int value) {
        if (value == 0) return;
        GameManager.coins += value;
        PlayerPrefs.SetInt(KeyCoins, GameManager.coins);
    }

    public static void AddTime(int value) {
        if (value == 0) return;
        GameManager.playedTime += value;
        PlayerPrefs.SetInt(KeyPlayedTime, GameManager.playedTime);
    }

    public static void AddMeters(int value) {
        if (value == 0) return;
        GameManager.travelledMeters += value;
        PlayerPrefs.SetInt(KeyTravelledMeters, GameManager.travelledMeters);
    }

    public static void SetLevelType(LevelType value) {
        GameManager.levelType = value;
        PlayerPrefs.SetInt(KeyLevelType, (int)GameManager.levelType);
    }

    public static void SetVehicleType(VehicleType value) {
        GameManager.vehicleType = value;
        PlayerPrefs.SetInt(KeyVehicleType, (int)GameManager.vehicleType);
    }

    /// <summary>
    /// Throws KeyNotFoundException when key is not in GameManager.vehicles.
    /// </summary>
    public static void SaveVehicle(string key) {
        var vehicle = GameManager.vehicles[key];
        PlayerPrefs.SetString(key, vehicle.SaveAsString());
    }

    public static void SaveLevel(string key) {
        var level = GameManager.levels[key];
        PlayerPrefs.SetString(key, level.SaveAsString());
    }

    public static void SetProductRemoveAdsPurchased(bool value) {
        GameManager.productRemoveAdsPurchased = value;
        PlayerPrefsSetBool(KeyProductRemoveAdsPurchased, GameManager.productRemoveAdsPurchased);
    }

    public static void SetProductStarterPackPurchased(bool value) {
        GameManager.productStarterPackPurchased = value;
        PlayerPrefsSetBool(KeyProductStarterPackPurchased, GameManager.productStarterPackPurchased);
    }

    public static void SetProductDoubleCoinsPurchased(bool value) {
        GameManager.productDoubleCoinsPurchased = value;
        PlayerPrefsSetBool(KeyProductDoubleCoinsPurchased, GameManager.productDoubleCoinsPurchased);
    }

    public static void SetLoggedInOnce(bool value) {
        GameManager.loggedInOnce = value;
        PlayerPrefsSetBool(KeyLoggedInOnce, GameManager.loggedInOnce);
    }

    public static void SetLiked(bool value) {
        GameManager.liked = value;
        PlayerPrefsSetBool(KeyLiked, GameManager.liked);
    }

    public static void SetFollowed(bool value) {
        GameManager.followed = value;
        PlayerPrefsSetBool(KeyFollowed, GameManager.followed);
    }

    public static void SetRated(bool value) {
        GameManager.rated = value;
        PlayerPrefsSetBool(KeyRated, GameManager.rated);
    }

    public static void SetLevelsCompleted(int value) {
        GameManager.levelsCompleted = value;
        PlayerPrefs.SetInt(KeyLevelsCompleted, GameManager.levelsCompleted);
    }

    public static void SetMenuLoaded(int value) {
        GameManager.menuLoaded = value;
        PlayerPrefs.SetInt(KeyMenuLoaded, GameManager.menuLoaded);
    }

    public static void SetStarterPackDialogCloses(int value) {
        GameManager.starterPackDialogCloses = value;
        PlayerPrefs.SetInt(KeyStarterPackDialogCloses, GameManager.starterPackDialogCloses);
    }

    public static void SetDailyBonusDate(string value) {
        GameManager.dailyBonusDate = value;
        PlayerPrefs.SetString(KeyDailyBonusDate, GameManager.dailyBonusDate);
    }

    public static void SetDailyBonusDays(int value) {
        GameManager.dailyBonusDays = value;
        PlayerPrefs.SetInt(KeyDailyBonusDays, GameManager.dailyBonusDays);
    }

    #endregion

    #region Utils

    /// <summary>
    /// Booleans are stored as 1 or 0. Any stored int other than 1, for example 2, reads as false.
    /// </summary>
    static bool PlayerPrefsGetBool(string key, bool defaultValue) {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    static void PlayerPrefsSetBool(string key, bool value) {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    /// <summary>
    /// When the key is absent, the default list is joined with ';' and split again. Empty entries
    /// are dropped, so "a;;b" yields ["a", "b"].
    /// </summary>
    static List<string> PlayerPrefsGetStringList(string key, List<string> defaultValue) {
        var value = PlayerPrefs.GetString(key, string.Join(";", defaultValue.ToArray()));
        return new List<string>(value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
    }

    /// <summary>
    /// An entry that contains ';' would come back as several entries after a split.
    /// </summary>
    static string ConvertStringListToString(List<string> value) {
        return string.Join(";", value.ToArray());
    }

    /// <summary>
    /// Only the keys present in defaultValue are read; each falls back to its paired value.
    /// </summary>
    static Dictionary<string, int> PlayerPrefsGetIntDictionary(Dictionary<string, int> defaultValue) {
        var dict = new Dictionary<string, int>();
        foreach (var pair in defaultValue) {
            dict.Add(pair.Key, PlayerPrefs.GetInt(pair.Key, pair.Value));
        }
        return dict;
    }

    #endregion
}
