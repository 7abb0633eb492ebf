/*
 * Holds the game's shared configuration and player state as static members, plus static helpers
 * for startup, scene changes, store links, server time and the daily bonus. Read-only tables give
 * achievement and leaderboard ids, in-app products keyed by uniqueId, vehicles keyed by
 * VehicleType name, and levels keyed by LevelType name plus an order number from 1 to 15.
 * Initialize runs its body once per process: it calls StorageManager.LoadAll, applies the volume
 * fields, then starts analytics, ads, billing and Google Play Game Services. LoadNextLevel steps
 * levelNumber from 1 to 15 and then moves to the next LevelType, and CanLoadNextLevel stops that
 * walk at CandyLand3 level 15. SaveCurrentDateTime caches a UTC time taken from a web response's
 * Date header or from the device clock, and GetDailyBonus returns the stored multiplier once and
 * then resets it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is static, so callers use the class directly and all state here is shared by every
/// scene for the life of the process. In purchasableProducts, each key equals its uniqueId,
/// priceInCents mirrors formattedPrice (for example "$2.99" and 299), value is the number of coins
/// a pack grants, and only the three durable entries set type.
/// </summary>
public class GameManager
{
    /// <summary>
    /// Evaluated once, when the type is first initialized, so later changes to GA.SettingsGA.Build
    /// are not seen through this field.
    /// </summary>
    public static readonly string gameVersion = GA.SettingsGA.Build;

    /* Android Achievement Ids */
    public static readonly string achievementFacebook = "ACHIEVEMENT_ID_FACEBOOK";
    /// <summary>
    /// These ids are fixed strings, either single entries or tiers numbered 1 to 3. They are static
    /// readonly, so they can't be reassigned after type initialization.
    /// </summary>
    public static readonly string achievementTwitter = "ACHIEVEMENT_ID_TWITTER";
    public static readonly string achievementSocial = "ACHIEVEMENT_ID_SOCIAL";
    public static readonly string achievementMoreGames = "ACHIEVEMENT_ID_MORE_GAMES";
    public static readonly string achievementReviewer = "ACHIEVEMENT_ID_REVIEWER";
    public static readonly string achievementSupporter1 = "ACHIEVEMENT_ID_SUPPORTER_1";
    public static readonly string achievementSupporter2 = "ACHIEVEMENT_ID_SUPPORTER_2";
    public static readonly string achievementSupporter3 = "ACHIEVEMENT_ID_SUPPORTER_3";
    public static readonly string achievementPlayer1 = "ACHIEVEMENT_ID_PLAYER_1";
    public static readonly string achievementPlayer2 = "ACHIEVEMENT_ID_PLAYER_2";
    public static readonly string achievementPlayer3 = "ACHIEVEMENT_ID_PLAYER_3";
    public static readonly string achievementCoinCollector1 = "ACHIEVEMENT_ID_COIN_COLLECTOR_1";
    public static readonly string achievementCoinCollector2 = "ACHIEVEMENT_ID_COIN_COLLECTOR_2";
    public static readonly string achievementCoinCollector3 = "ACHIEVEMENT_ID_COIN_COLLECTOR_3";
    public static readonly string achievementMarathon1 = "ACHIEVEMENT_ID_MARATHON_1";
    public static readonly string achievementMarathon2 = "ACHIEVEMENT_ID_MARATHON_2";
    public static readonly string achievementMarathon3 = "ACHIEVEMENT_ID_MARATHON_3";
    public static readonly string achievementStuntman1 = "ACHIEVEMENT_ID_STUNTMAN_1";
    public static readonly string achievementStuntman2 = "ACHIEVEMENT_ID_STUNTMAN_2";
    public static readonly string achievementStuntman3 = "ACHIEVEMENT_ID_STUNTMAN_3";
    public static readonly string achievementAirAcrobat1 = "ACHIEVEMENT_ID_AIR_ACROBAT_1";
    public static readonly string achievementAirAcrobat2 = "ACHIEVEMENT_ID_AIR_ACROBAT_2";
    public static readonly string achievementAirAcrobat3 = "ACHIEVEMENT_ID_AIR_ACROBAT_3";
    public static readonly string achievementOffroader1 = "ACHIEVEMENT_ID_OFFROADER_1";
    public static readonly string achievementOffroader2 = "ACHIEVEMENT_ID_OFFROADER_2";
    public static readonly string achievementOffroader3 = "ACHIEVEMENT_ID_OFFROADER_3";
    public static readonly string achievementTuningMaster = "ACHIEVEMENT_ID_TUNING_MASTER";
    public static readonly string achievementEngineSpecialist1 = "ACHIEVEMENT_ID_ENGINE_SPECIALIST_1";
    public static readonly string achievementEngineSpecialist2 = "ACHIEVEMENT_ID_ENGINE_SPECIALIST_2";
    public static readonly string achievementEngineSpecialist3 = "ACHIEVEMENT_ID_ENGINE_SPECIALIST_3";
    public static readonly string achievementSuspensionSpecialist1 = "ACHIEVEMENT_ID_SUSPENSION_SPECIALIST_1";
    public static readonly string achievementSuspensionSpecialist2 = "ACHIEVEMENT_ID_SUSPENSION_SPECIALIST_2";
    public static readonly string achievementSuspensionSpecialist3 = "ACHIEVEMENT_ID_SUSPENSION_SPECIALIST_3";
    public static readonly string achievementTireSpecialist1 = "ACHIEVEMENT_ID_TIRE_SPECIALIST_1";
    public static readonly string achievementTireSpecialist2 = "ACHIEVEMENT_ID_TIRE_SPECIALIST_2";
    public static readonly string achievementTireSpecialist3 = "ACHIEVEMENT_ID_TIRE_SPECIALIST_3";
    public static readonly string achievementControlSpecialist1 = "ACHIEVEMENT_ID_CONTROL_SPECIALIST_1";
    public static readonly string achievementControlSpecialist2 = "ACHIEVEMENT_ID_CONTROL_SPECIALIST_2";
    public static readonly string achievementControlSpecialist3 = "ACHIEVEMENT_ID_CONTROL_SPECIALIST_3";
    public static readonly string achievementVehicleMaster = "ACHIEVEMENT_ID_VEHICLE_MASTER";
    public static readonly string achievementVehicleCollector1 = "ACHIEVEMENT_ID_VEHICLE_COLLECTOR_1";
    public static readonly string achievementVehicleCollector2 = "ACHIEVEMENT_ID_VEHICLE_COLLECTOR_2";
    public static readonly string achievementVehicleCollector3 = "ACHIEVEMENT_ID_VEHICLE_COLLECTOR_3";
    public static readonly string achievementCrashMaster1 = "ACHIEVEMENT_ID_CRASH_MASTER_1";
    public static readonly string achievementCrashMaster2 = "ACHIEVEMENT_ID_CRASH_MASTER_2";
    public static readonly string achievementCrashMaster3 = "ACHIEVEMENT_ID_CRASH_MASTER_3";
    /* --------------------------- */

    /* Android Leaderboard Ids */
    public static readonly string leaderboardCollectedCoins = "LEADERBOARD_ID_COLLECTED_COINS";
    /// <summary>
    /// Leaderboard ids sit next to the counters they are named for: coins, playedTime and
    /// travelledMeters below, plus a vehicle score.
    /// </summary>
    public static readonly string leaderboardPlayedTime = "LEADERBOARD_ID_PLAYED_TIME";
    public static readonly string leaderboardTravelledMeters = "LEADERBOARD_ID_TRAVELLED_METERS";
    public static readonly string leaderboardVehicleScore = "LEADERBOARD_ID_VEHICLE_SCORE";
    /* -------------------------- */

    /* Android In-app billing ids */
    public static Dictionary<string, PurchasableProduct> purchasableProducts = new Dictionary<string, PurchasableProduct>
    {
        { "DurableRemoveAds", new PurchasableProduct { uniqueId = "DurableRemoveAds", name = "Remove Ads", formattedPrice = "$0.99", priceInCents = 99, type = ProductType.Durable, description = "Blocks banner ads", googlePlaySKU = "com.obumogames.offroadracing.durable.remove_ads" }},
        { "DurableStarterPack", new PurchasableProduct { uniqueId = "DurableStarterPack", name = "Starter Pack", formattedPrice = "$2.49", priceInCents = 249, type = ProductType.Durable, description = "200K coin Scooter", googlePlaySKU = "com.obumogames.offroadracing.durable.starter_pack" }},
        { "DurableDoubleCoins", new PurchasableProduct { uniqueId = "DurableDoubleCoins", name = "Double Coins", formattedPrice = "$3.99", priceInCents = 399, type = ProductType.Durable, description = "2X coin gain", googlePlaySKU = "com.obumogames.offroadracing.durable.double_coins" }},
        { "CoinPackS", new PurchasableProduct { uniqueId = "CoinPackS", name = "Coin Pack S", formattedPrice = "$1.49", priceInCents = 149, description = "Grants +100,000 coins.", googlePlaySKU = "com.obumogames.offroadracing.consumable.coin_pack_s", value = 100000, save = string.Empty }},
        { "CoinPackM", new PurchasableProduct { uniqueId = "CoinPackM", name = "Coin Pack M", formattedPrice = "$2.99", priceInCents = 299, description = "Grants +250,000 coins.", googlePlaySKU = "com.obumogames.offroadracing.consumable.coin_pack_m", value = 250000, save = "-20%" }},
        { "CoinPackL", new PurchasableProduct { uniqueId = "CoinPackL", name = "Coin Pack L", formattedPrice = "$4.99", priceInCents = 499, description = "Grants +500,000 coins.", googlePlaySKU = "com.obumogames.offroadracing.consumable.coin_pack_l", value = 500000, save = "-33%" }},
        { "CoinPackXL", new PurchasableProduct { uniqueId = "CoinPackXL", name = "Coin Pack XL", formattedPrice = "$9.99", priceInCents = 999, description = "Grants +2,000,000 coins.", googlePlaySKU = "com.obumogames.offroadracing.consumable.coin_pack_xl", value = 2000000, save = "-66%" }}
    };
    /* -------------------------- */

    public static readonly int dailyBonusPeriod = 5; // day
    /// <summary>
    /// Five multipliers, one per day of the five-day dailyBonusPeriod declared above, growing from
    /// 1.2 to 2. The array length and the period are separate values and must be kept equal by
    /// hand.
    /// </summary>
    public static readonly float[] dailyBonuses = { 1.2f, 1.3f, 1.4f, 1.5f, 2f };

    /// <summary>
    /// Mutable state below is public and static. Fields without an initializer start at their
    /// default (0, false, null, or the enum's zero value) until something assigns them.
    /// </summary>
    public static GameState gameState;

    public static GameMode gameMode;
    /// <summary>
    /// One-based position inside the current level pack. LoadNextLevel keeps it in 1 to 15,
    /// matching the fifteen levels each pack has in the levels table.
    /// </summary>
    public static int levelNumber = 1;

    /// <summary>
    /// Null until SaveCurrentDateTime first runs. After that it always holds a UTC time, either
    /// from a server or from the device clock.
    /// </summary>
    public static DateTime? currentDateTime;

    /// <summary>
    /// A pending coin multiplier. GetDailyBonus counts only values above 1, so the default 0 means
    /// no bonus.
    /// </summary>
    public static float dailyBonus;
    public static float sfxVolume;
    public static float musicVolume;
    public static int coins;
    public static int playedTime;
    public static int travelledMeters;

    public static VehicleType vehicleType;

    /// <summary>
    /// Together with levelNumber, this selects an entry in levels, whose key is the LevelType name
    /// followed by the number.
    /// </summary>
    public static LevelType levelType;

    /// <summary>
    /// Ownership flags for the three durable products in purchasableProducts. What sets them is not
    /// in this class.
    /// </summary>
    public static bool productRemoveAdsPurchased;
    public static bool productStarterPackPurchased;
    public static bool productDoubleCoinsPurchased;

    public static bool loggedInOnce;

    public static bool liked;
    public static bool followed;
    public static bool rated;

    public static int menuLoaded;
    public static string dailyBonusDate;
    public static int dailyBonusDays;
    public static int starterPackDialogCloses;
    public static int levelsCompleted;

    /// <summary>
    /// Keyed by VehicleType.ToString(), so a lookup must use the enum name, not displayName. Pickup
    /// sets neither cost nor type, so its cost stays 0. The other costs rise from 35000 to 175000.
    /// A duplicate key in this initializer would make Add throw during type initialization.
    /// </summary>
    public static Dictionary<string, VehicleData> vehicles = new Dictionary<string, VehicleData>
    {
        { VehicleType.Pickup.ToString(), new VehicleData { displayName = "Pickup", description = string.Empty }},
        { VehicleType.SantaScooter.ToString(), new VehicleData { displayName = "Santa Scooter", cost = 35000, type = VehicleType.SantaScooter, description = string.Empty }},
        { VehicleType.Police.ToString(), new VehicleData { displayName = "Police", cost = 75000, type = VehicleType.Police, description = string.Empty }},
        { VehicleType.Jeep.ToString(), new VehicleData { displayName = "Jeep", cost = 110000, type = VehicleType.Jeep, description = string.Empty }},
        { VehicleType.Armored.ToString(), new VehicleData { displayName = "Armored", cost = 150000, type = VehicleType.Armored, description = string.Empty }},
        { VehicleType.Racer.ToString(), new VehicleData { displayName = "Racer", cost = 175000, type = VehicleType.Racer, description = string.Empty }}
    };

    /// <summary>
    /// Keyed by LevelType name, the same prefix used for keys in levels. No entry sets a type, so
    /// each entry's type field is left at its default.
    /// </summary>
    public static Dictionary<string, LevelPackData> levelPacks = new Dictionary<string, LevelPackData>
    {
        { LevelType.Hills.ToString(), new LevelPackData { displayName = "Hills", description = string.Empty }},
        { LevelType.Arctic.ToString(), new LevelPackData { displayName = "Arctic", description = string.Empty }},
        { LevelType.Mars.ToString(), new LevelPackData { displayName = "Mars", description = string.Empty }},
        { LevelType.Desert.ToString(), new LevelPackData { displayName = "Desert", description = string.Empty }},
        { LevelType.CandyLand1.ToString(), new LevelPackData { displayName = "Candy Land 1", description = string.Empty }},
        { LevelType.CandyLand2.ToString(), new LevelPackData { displayName = "Candy Land 2", description = string.Empty }},
        { LevelType.CandyLand3.ToString(), new LevelPackData { displayName = "Candy Land 3", description = string.Empty }}
    };

    /// <summary>
    /// Keys are the LevelType name plus the order, for example "Hills" + "7" gives "Hills7", and
    /// order repeats that number. Hills uses cost = order*1000 and rewardMultiplier = order. Arctic
    /// continues the same numbering: order 1 costs 16000 with multiplier 16. Each Hills, Arctic and
    /// Mars star3Requirement equals rewardMultiplier times a step value, for example Hills 5 is
    /// 5*305 = 1525 and Mars 15 is 45*600 = 27000. Desert and the three Candy Land packs reuse
    /// Mars's star3Requirement values, with cost fixed at 45000 and multiplier fixed at 45.
    /// </summary>
    public static Dictionary<string, LevelData> levels = new Dictionary<string, LevelData>
    {
        { LevelType.Hills.ToString() + "1", new LevelData { displayName = "Hills - Level 1", order = 1, cost = 1000, star3Requirement = 305, rewardMultiplier = 1 }},
        { LevelType.Hills.ToString() + "2", new LevelData { displayName = "Hills - Level 2", order = 2, cost = 2000, star3Requirement = 610, rewardMultiplier = 2 }},
        { LevelType.Hills.ToString() + "3", new LevelData { displayName = "Hills - Level 3", order = 3, cost = 3000, star3Requirement = 915, rewardMultiplier = 3 }},
        { LevelType.Hills.ToString() + "4", new LevelData { displayName = "Hills - Level 4", order = 4, cost = 4000, star3Requirement = 1220, rewardMultiplier = 4 }},
        { LevelType.Hills.ToString() + "5", new LevelData { displayName = "Hills - Level 5", order = 5, cost = 5000, star3Requirement = 1525, rewardMultiplier = 5 }},
        { LevelType.Hills.ToString() + "6", new LevelData { displayName = "Hills - Level 6", order = 6, cost = 6000, star3Requirement = 1860, rewardMultiplier = 6 }},
        { LevelType.Hills.ToString() + "7", new LevelData { displayName = "Hills - Level 7", order = 7, cost = 7000, star3Requirement = 2205, rewardMultiplier = 7 }},
        { LevelType.Hills.ToString() + "8", new LevelData { displayName = "Hills - Level 8", order = 8, cost = 8000, star3Requirement = 2560, rewardMultiplier = 8 }},
        { LevelType.Hills.ToString() + "9", new LevelData { displayName = "Hills - Level 9", order = 9, cost = 9000, star3Requirement = 2925, rewardMultiplier = 9 }},
        { LevelType.Hills.ToString() + "10", new LevelData { displayName = "Hills - Level 10", order = 10, cost = 10000, star3Requirement = 3300, rewardMultiplier = 10 }},
        { LevelType.Hills.ToString() + "11", new LevelData { displayName = "Hills - Level 11", order = 11, cost = 11000, star3Requirement = 3905, rewardMultiplier = 11 }},
        { LevelType.Hills.ToString() + "12", new LevelData { displayName = "Hills - Level 12", order = 12, cost = 12000, star3Requirement = 4560, rewardMultiplier = 12 }},
        { LevelType.Hills.ToString() + "13", new LevelData { displayName = "Hills - Level 13", order = 13, cost = 13000, star3Requirement = 5265, rewardMultiplier = 13 }},
        { LevelType.Hills.ToString() + "14", new LevelData { displayName = "Hills - Level 14", order = 14, cost = 14000, star3Requirement = 6020, rewardMultiplier = 14 }},
        { LevelType.Hills.ToString() + "15", new LevelData { displayName = "Hills - Level 15", order = 15, cost = 15000, star3Requirement = 6825, rewardMultiplier = 15 }},
        { LevelType.Arctic.ToString() + "1", new LevelData { displayName = "Arctic - Level 1", type = LevelType.Arctic, order = 1, cost = 16000, star3Requirement = 4880, rewardMultiplier = 16 }},
        { LevelType.Arctic.ToString() + "2", new LevelData { displayName = "Arctic - Level 2", type = LevelType.Arctic, order = 2, cost = 17000, star3Requirement = 5185, rewardMultiplier = 17 }},
        { LevelType.Arctic.ToString() + "3", new LevelData { displayName = "Arctic - Level 3", type = LevelType.Arctic, order = 3, cost = 18000, star3Requirement = 5490, rewardMultiplier = 18 }},
        { LevelType.Arctic.ToString() + "4", new LevelData { displayName = "Arctic - Level 4", type = LevelType.Arctic, order = 4, cost = 19000, star3Requirement = 5795, rewardMultiplier = 19 }},
        { LevelType.Arctic.ToString() + "5", new LevelData { displayName = "Arctic - Level 5", type = LevelType.Arctic, order = 5, cost = 20000, star3Requirement = 6100, rewardMultiplier = 20 }},
        { LevelType.Arctic.ToString() + "6", new LevelData { displayName = "Arctic - Level 6", type = LevelType.Arctic, order = 6, cost = 21000, star3Requirement = 6510, rewardMultiplier = 21 }},
        { LevelType.Arctic.ToString() + "7", new LevelData { displayName = "Arctic - Level 7", type = LevelType.Arctic, order = 7, cost = 22000, star3Requirement = 6930, rewardMultiplier = 22 }},
        { LevelType.Arctic.ToString() + "8", new LevelData { displayName = "Arctic - Level 8", type = LevelType.Arctic, order = 8, cost = 23000, star3Requirement = 7360, rewardMultiplier = 23 }},
        { LevelType.Arctic.ToString() + "9", new LevelData { displayName = "Arctic - Level 9", type = LevelType.Arctic, order = 9, cost = 24000, star3Requirement = 7800, rewardMultiplier = 24 }},
        { LevelType.Arctic.ToString() + "10", new LevelData { displayName = "Arctic - Level 10", type = LevelType.Arctic, order = 10, cost = 25000, star3Requirement = 8250, rewardMultiplier = 25 }},
        { LevelType.Arctic.ToString() + "11", new LevelData { displayName = "Arctic - Level 11", type = LevelType.Arctic, order = 11, cost = 26000, star3Requirement = 9230, rewardMultiplier = 26 }},
        { LevelType.Arctic.ToString() + "12", new LevelData { displayName = "Arctic - Level 12", type = LevelType.Arctic, order = 12, cost = 27000, star3Requirement = 10260, rewardMultiplier = 27 }},
        { LevelType.Arctic.ToString() + "13", new LevelData { displayName = "Arctic - Level 13", type = LevelType.Arctic, order = 13, cost = 28000, star3Requirement = 11340, rewardMultiplier = 28 }},
        { LevelType.Arctic.ToString() + "14", new LevelData { displayName = "Arctic - Level 14", type = LevelType.Arctic, order = 14, cost = 29000, star3Requirement = 12470, rewardMultiplier = 29 }},
        { LevelType.Arctic.ToString() + "15", new LevelData { displayName = "Arctic - Level 15", type = LevelType.Arctic, order = 15, cost = 30000, star3Requirement = 13650, rewardMultiplier = 30 }},
        { LevelType.Mars.ToString() + "1", new LevelData { displayName = "Mars - Level 1", type = LevelType.Mars, order = 1, cost = 31000, star3Requirement = 13330, rewardMultiplier = 31 }},
        { LevelType.Mars.ToString() + "2", new LevelData { displayName = "Mars - Level 2", type = LevelType.Mars, order = 2, cost = 32000, star3Requirement = 13920, rewardMultiplier = 32 }},
        { LevelType.Mars.ToString() + "3", new LevelData { displayName = "Mars - Level 3", type = LevelType.Mars, order = 3, cost = 33000, star3Requirement = 14520, rewardMultiplier = 33 }},
        { LevelType.Mars.ToString() + "4", new LevelData { displayName = "Mars - Level 4", type = LevelType.Mars, order = 4, cost = 34000, star3Requirement = 15130, rewardMultiplier = 34 }},
        { LevelType.Mars.ToString() + "5", new LevelData { displayName = "Mars - Level 5", type = LevelType.Mars, order = 5, cost = 35000, star3Requirement = 15750, rewardMultiplier = 35 }},
        { LevelType.Mars.ToString() + "6", new LevelData { displayName = "Mars - Level 6", type = LevelType.Mars, order = 6, cost = 36000, star3Requirement = 16380, rewardMultiplier = 36 }},
        { LevelType.Mars.ToString() + "7", new LevelData { displayName = "Mars - Level 7", type = LevelType.Mars, order = 7, cost = 37000, star3Requirement = 17020, rewardMultiplier = 37 }},
        { LevelType.Mars.ToString() + "8", new LevelData { displayName = "Mars - Level 8", type = LevelType.Mars, order = 8, cost = 38000, star3Requirement = 17670, rewardMultiplier = 38 }},
        { LevelType.Mars.ToString() + "9", new LevelData { displayName = "Mars - Level 9", type = LevelType.Mars, order = 9, cost = 39000, star3Requirement = 18330, rewardMultiplier = 39 }},
        { LevelType.Mars.ToString() + "10", new LevelData { displayName = "Mars - Level 10", type = LevelType.Mars, order = 10, cost = 40000, star3Requirement = 19000, rewardMultiplier = 40 }},
        { LevelType.Mars.ToString() + "11", new LevelData { displayName = "Mars - Level 11", type = LevelType.Mars, order = 11, cost = 41000, star3Requirement = 20500, rewardMultiplier = 41 }},
        { LevelType.Mars.ToString() + "12", new LevelData { displayName = "Mars - Level 12", type = LevelType.Mars, order = 12, cost = 42000, star3Requirement = 22050, rewardMultiplier = 42 }},
        { LevelType.Mars.ToString() + "13", new LevelData { displayName = "Mars - Level 13", type = LevelType.Mars, order = 13, cost = 43000, star3Requirement = 23650, rewardMultiplier = 43 }},
        { LevelType.Mars.ToString() + "14", new LevelData { displayName = "Mars - Level 14", type = LevelType.Mars, order = 14, cost = 44000, star3Requirement = 25300, rewardMultiplier = 44 }},
        { LevelType.Mars.ToString() + "15", new LevelData { displayName = "Mars - Level 15", type = LevelType.Mars, order = 15, cost = 45000, star3Requirement = 27000, rewardMultiplier = 45 }},

        { LevelType.Desert.ToString() + "1", new LevelData { displayName = "Desert - Level 1", type = LevelType.Desert, order = 1, cost = 45000, star3Requirement = 13330, rewardMultiplier = 45 }},
        { LevelType.Desert.ToString() + "2", new LevelData { displayName = "Desert - Level 2", type = LevelType.Desert, order = 2, cost = 45000, star3Requirement = 13920, rewardMultiplier = 45 }},
        { LevelType.Desert.ToString() + "3", new LevelData { displayName = "Desert - Level 3", type = LevelType.Desert, order = 3, cost = 45000, star3Requirement = 14520, rewardMultiplier = 45 }},
        { LevelType.Desert.ToString() + "4", new LevelData { displayName = "Desert - Level 4", type = LevelType.Desert, order = 4, cost = 45000, star3Requirement = 15130, rewardMultiplier = 45 }},
        { LevelType.Desert.ToString() + "5", new LevelData { displayName = "Desert - Level 5", type = LevelType.Desert, order = 5, cost = 45000, star3Requirement = 15750, rewardMultiplier = 45 }},
        { LevelType.Desert.ToString() + "6", new LevelData { displayName = "Desert - Level 6", type = LevelType.Desert, order = 6, cost = 45000, star3Requirement = 16380, rewardMultiplier = 45 }},
        { LevelType.Desert.ToString() + "7", new LevelData { displayName = "Desert - Level 7", type = LevelType.Desert, order = 7, cost = 45000, star3Requirement = 17020, rewardMultiplier = 45 }},
        { LevelType.Desert.ToString() + "8", new LevelData { displayName = "Desert - Level 8", type = LevelType.Desert, order = 8, cost = 45000, star3Requirement = 17670, rewardMultiplier = 45 }},
        { LevelType.Desert.ToString() + "9", new LevelData { displayName = "Desert - Level 9", type = LevelType.Desert, order = 9, cost = 45000, star3Requirement = 18330, rewardMultiplier = 45 }},
        { LevelType.Desert.ToString() + "10", new LevelData { displayName = "Desert - Level 10", type = LevelType.Desert, order = 10, cost = 45000, star3Requirement = 19000, rewardMultiplier = 45 }},
        { LevelType.Desert.ToString() + "11", new LevelData { displayName = "Desert - Level 11", type = LevelType.Desert, order = 11, cost = 45000, star3Requirement = 20500, rewardMultiplier = 45 }},
        { LevelType.Desert.ToString() + "12", new LevelData { displayName = "Desert - Level 12", type = LevelType.Desert, order = 12, cost = 45000, star3Requirement = 22050, rewardMultiplier = 45 }},
        { LevelType.Desert.ToString() + "13", new LevelData { displayName = "Desert - Level 13", type = LevelType.Desert, order = 13, cost = 45000, star3Requirement = 23650, rewardMultiplier = 45 }},
        { LevelType.Desert.ToString() + "14", new LevelData { displayName = "Desert - Level 14", type = LevelType.Desert, order = 14, cost = 45000, star3Requirement = 25300, rewardMultiplier = 45 }},
        { LevelType.Desert.ToString() + "15", new LevelData { displayName = "Desert - Level 15", type = LevelType.Desert, order = 15, cost = 45000, star3Requirement = 27000, rewardMultiplier = 45 }},

        { LevelType.CandyLand1.ToString() + "1", new LevelData { displayName = "Candy Land 1 - Level 1", type = LevelType.CandyLand1, order = 1, cost = 45000, star3Requirement = 13330, rewardMultiplier = 45 }},
        { LevelType.CandyLand1.ToString() + "2", new LevelData { displayName = "Candy Land 1 - Level 2", type = LevelType.CandyLand1, order = 2, cost = 45000, star3Requirement = 13920, rewardMultiplier = 45 }},
        { LevelType.CandyLand1.ToString() + "3", new LevelData { displayName = "Candy Land 1 - Level 3", type = LevelType.CandyLand1, order = 3, cost = 45000, star3Requirement = 14520, rewardMultiplier = 45 }},
        { LevelType.CandyLand1.ToString() + "4", new LevelData { displayName = "Candy Land 1 - Level 4", type = LevelType.CandyLand1, order = 4, cost = 45000, star3Requirement = 15130, rewardMultiplier = 45 }},
        { LevelType.CandyLand1.ToString() + "5", new LevelData { displayName = "Candy Land 1 - Level 5", type = LevelType.CandyLand1, order = 5, cost = 45000, star3Requirement = 15750, rewardMultiplier = 45 }},
        { LevelType.CandyLand1.ToString() + "6", new LevelData { displayName = "Candy Land 1 - Level 6", type = LevelType.CandyLand1, order = 6, cost = 45000, star3Requirement = 16380, rewardMultiplier = 45 }},
        { LevelType.CandyLand1.ToString() + "7", new LevelData { displayName = "Candy Land 1 - Level 7", type = LevelType.CandyLand1, order = 7, cost = 45000, star3Requirement = 17020, rewardMultiplier = 45 }},
        { LevelType.CandyLand1.ToString() + "8", new LevelData { displayName = "Candy Land 1 - Level 8", type = LevelType.CandyLand1, order = 8, cost = 45000, star3Requirement = 17670, rewardMultiplier = 45 }},
        { LevelType.CandyLand1.ToString() + "9", new LevelData { displayName = "Candy Land 1 - Level 9", type = LevelType.CandyLand1, order = 9, cost = 45000, star3Requirement = 18330, rewardMultiplier = 45 }},
        { LevelType.CandyLand1.ToString() + "10", new LevelData { displayName = "Candy Land 1 - Level 10", type = LevelType.CandyLand1, order = 10, cost = 45000, star3Requirement = 19000, rewardMultiplier = 45 }},
        { LevelType.CandyLand1.ToString() + "11", new LevelData { displayName = "Candy Land 1 - Level 11", type = LevelType.CandyLand1, order = 11, cost = 45000, star3Requirement = 20500, rewardMultiplier = 45 }},
        { LevelType.CandyLand1.ToString() + "12", new LevelData { displayName = "Candy Land 1 - Level 12", type = LevelType.CandyLand1, order = 12, cost = 45000, star3Requirement = 22050, rewardMultiplier = 45 }},
        { LevelType.CandyLand1.ToString() + "13", new LevelData { displayName = "Candy Land 1 - Level 13", type = LevelType.CandyLand1, order = 13, cost = 45000, star3Requirement = 23650, rewardMultiplier = 45 }},
        { LevelType.CandyLand1.ToString() + "14", new LevelData { displayName = "Candy Land 1 - Level 14", type = LevelType.CandyLand1, order = 14, cost = 45000, star3Requirement = 25300, rewardMultiplier = 45 }},
        { LevelType.CandyLand1.ToString() + "15", new LevelData { displayName = "Candy Land 1 - Level 15", type = LevelType.CandyLand1, order = 15, cost = 45000, star3Requirement = 27000, rewardMultiplier = 45 }},

        { LevelType.CandyLand2.ToString() + "1", new LevelData { displayName = "Candy Land 2 - Level 1", type = LevelType.CandyLand2, order = 1, cost = 45000, star3Requirement = 13330, rewardMultiplier = 45 }},
        { LevelType.CandyLand2.ToString() + "2", new LevelData { displayName = "Candy Land 2 - Level 2", type = LevelType.CandyLand2, order = 2, cost = 45000, star3Requirement = 13920, rewardMultiplier = 45 }},
        { LevelType.CandyLand2.ToString() + "3", new LevelData { displayName = "Candy Land 2 - Level 3", type = LevelType.CandyLand2, order = 3, cost = 45000, star3Requirement = 14520, rewardMultiplier = 45 }},
        { LevelType.CandyLand2.ToString() + "4", new LevelData { displayName = "Candy Land 2 - Level 4", type = LevelType.CandyLand2, order = 4, cost = 45000, star3Requirement = 15130, rewardMultiplier = 45 }},
        { LevelType.CandyLand2.ToString() + "5", new LevelData { displayName = "Candy Land 2 - Level 5", type = LevelType.CandyLand2, order = 5, cost = 45000, star3Requirement = 15750, rewardMultiplier = 45 }},
        { LevelType.CandyLand2.ToString() + "6", new LevelData { displayName = "Candy Land 2 - Level 6", type = LevelType.CandyLand2, order = 6, cost = 45000, star3Requirement = 16380, rewardMultiplier = 45 }},
        { LevelType.CandyLand2.ToString() + "7", new LevelData { displayName = "Candy Land 2 - Level 7", type = LevelType.CandyLand2, order = 7, cost = 45000, star3Requirement = 17020, rewardMultiplier = 45 }},
        { LevelType.CandyLand2.ToString() + "8", new LevelData { displayName = "Candy Land 2 - Level 8", type = LevelType.CandyLand2, order = 8, cost = 45000, star3Requirement = 17670, rewardMultiplier = 45 }},
        { LevelType.CandyLand2.ToString() + "9", new LevelData { displayName = "Candy Land 2 - Level 9", type = LevelType.CandyLand2, order = 9, cost = 45000, star3Requirement = 18330, rewardMultiplier = 45 }},
        { LevelType.CandyLand2.ToString() + "10", new LevelData { displayName = "Candy Land 2 - Level 10", type = LevelType.CandyLand2, order = 10, cost = 45000, star3Requirement = 19000, rewardMultiplier = 45 }},
        { LevelType.CandyLand2.ToString() + "11", new LevelData { displayName = "Candy Land 2 - Level 11", type = LevelType.CandyLand2, order = 11, cost = 45000, star3Requirement = 20500, rewardMultiplier = 45 }},
        { LevelType.CandyLand2.ToString() + "12", new LevelData { displayName = "Candy Land 2 - Level 12", type = LevelType.CandyLand2, order = 12, cost = 45000, star3Requirement = 22050, rewardMultiplier = 45 }},
        { LevelType.CandyLand2.ToString() + "13", new LevelData { displayName = "Candy Land 2 - Level 13", type = LevelType.CandyLand2, order = 13, cost = 45000, star3Requirement = 23650, rewardMultiplier = 45 }},
        { LevelType.CandyLand2.ToString() + "14", new LevelData { displayName = "Candy Land 2 - Level 14", type = LevelType.CandyLand2, order = 14, cost = 45000, star3Requirement = 25300, rewardMultiplier = 45 }},
        { LevelType.CandyLand2.ToString() + "15", new LevelData { displayName = "Candy Land 2 - Level 15", type = LevelType.CandyLand2, order = 15, cost = 45000, star3Requirement = 27000, rewardMultiplier = 45 }},

        { LevelType.CandyLand3.ToString() + "1", new LevelData { displayName = "Candy Land 3 - Level 1", type = LevelType.CandyLand3, order = 1, cost = 45000, star3Requirement = 13330, rewardMultiplier = 45 }},
        { LevelType.CandyLand3.ToString() + "2", new LevelData { displayName = "Candy Land 3 - Level 2", type = LevelType.CandyLand3, order = 2, cost = 45000, star3Requirement = 13920, rewardMultiplier = 45 }},
        { LevelType.CandyLand3.ToString() + "3", new LevelData { displayName = "Candy Land 3 - Level 3", type = LevelType.CandyLand3, order = 3, cost = 45000, star3Requirement = 14520, rewardMultiplier = 45 }},
        { LevelType.CandyLand3.ToString() + "4", new LevelData { displayName = "Candy Land 3 - Level 4", type = LevelType.CandyLand3, order = 4, cost = 45000, star3Requirement = 15130, rewardMultiplier = 45 }},
        { LevelType.CandyLand3.ToString() + "5", new LevelData { displayName = "Candy Land 3 - Level 5", type = LevelType.CandyLand3, order = 5, cost = 45000, star3Requirement = 15750, rewardMultiplier = 45 }},
        { LevelType.CandyLand3.ToString() + "6", new LevelData { displayName = "Candy Land 3 - Level 6", type = LevelType.CandyLand3, order = 6, cost = 45000, star3Requirement = 16380, rewardMultiplier = 45 }},
        { LevelType.CandyLand3.ToString() + "7", new LevelData { displayName = "Candy Land 3 - Level 7", type = LevelType.CandyLand3, order = 7, cost = 45000, star3Requirement = 17020, rewardMultiplier = 45 }},
        { LevelType.CandyLand3.ToString() + "8", new LevelData { displayName = "Candy Land 3 - Level 8", type = LevelType.CandyLand3, order = 8, cost = 45000, star3Requirement = 17670, rewardMultiplier = 45 }},
        { LevelType.CandyLand3.ToString() + "9", new LevelData { displayName = "Candy Land 3 - Level 9", type = LevelType.CandyLand3, order = 9, cost = 45000, star3Requirement = 18330, rewardMultiplier = 45 }},
        { LevelType.CandyLand3.ToString() + "10", new LevelData { displayName = "Candy Land 3 - Level 10", type = LevelType.CandyLand3, order = 10, cost = 45000, star3Requirement = 19000, rewardMultiplier = 45 }},
        { LevelType.CandyLand3.ToString() + "11", new LevelData { displayName = "Candy Land 3 - Level 11", type = LevelType.CandyLand3, order = 11, cost = 45000, star3Requirement = 20500, rewardMultiplier = 45 }},
        { LevelType.CandyLand3.ToString() + "12", new LevelData { displayName = "Candy Land 3 - Level 12", type = LevelType.CandyLand3, order = 12, cost = 45000, star3Requirement = 22050, rewardMultiplier = 45 }},
        { LevelType.CandyLand3.ToString() + "13", new LevelData { displayName = "Candy Land 3 - Level 13", type = LevelType.CandyLand3, order = 13, cost = 45000, star3Requirement = 23650, rewardMultiplier = 45 }},
        { LevelType.CandyLand3.ToString() + "14", new LevelData { displayName = "Candy Land 3 - Level 14", type = LevelType.CandyLand3, order = 14, cost = 45000, star3Requirement = 25300, rewardMultiplier = 45 }},
        { LevelType.CandyLand3.ToString() + "15", new LevelData { displayName = "Candy Land 3 - Level 15", type = LevelType.CandyLand3, order = 15, cost = 45000, star3Requirement = 27000, rewardMultiplier = 45 }}
    };

    /// <summary>
    /// Set only after every startup step in Initialize has finished. If a step throws, the flag
    /// stays false and the next call runs all steps again, including LoadAll.
    /// </summary>
    private static bool initialized = false;

    /// <summary>
    /// Safe to call from any scene's startup. Only the first call that completes does any work, and
    /// later calls return at once.
    /// </summary>
    public static void Initialize()
    {
        if (initialized)
        {
            return;
        }

        // Runs before the volume calls, so the sfxVolume and musicVolume values passed on are read
        // after loading and not taken from the field defaults.
        StorageManager.LoadAll();

        SoundManager.SetVolumeSFX(GameManager.sfxVolume);
        SoundManager.SetVolumeMusic(GameManager.musicVolume);
        // A cross duration of 0 is passed so music changes with no overlap period.
        SoundManager.SetCrossDuration(0);

        // Disables the top and bottom navigation bars in android devices presented with
        // with soft navigation buttons
        SA_Singleton<ImmersiveMode>.instance.EnableImmersiveMode();

        // Analytics tracking starts before the ad and billing setup below.
        SA_Singleton<AndroidGoogleAnalytics>.instance.StartTracking();

        // The ad manager is set up before the interstitial is requested, so the request runs
        // against an initialized manager.
        AdMobManager.Initialize();
        AdMobManager.ShowInterstitialAd();

        // Billing setup runs once here. Purchases are checked against the flags and products above
        // elsewhere.
        IAPManager.Init();

        // Google Play Game Services Plugin
        if (GPGameServiceManager.IsDisconnected())
        {
            // When disconnected, the service connects and is told to load achievements once the
            // connection is made. It does not load them at once, because there is no session yet.
            GPGameServiceManager.ConnectToGooglePlay(PostConnectAction.LoadAchievements);
        }
        else if (GPGameServiceManager.IsConnected())
        {
            // Already connected, so achievements load directly. A state that is neither connected
            // nor disconnected takes neither branch and loads nothing here.
            GPGameServiceManager.LoadAchievements();
        }

        // Marked done last, so a failed run above can be retried.
        initialized = true;
    }

    /// <summary>
    /// Reloads the "Game" scene for the current levelType and levelNumber. Neither value is changed
    /// here, so set them first.
    /// </summary>
    public static void LoadLevel()
    {
        // The banner is hidden before the scene switch, so it is not left showing over the next
        // scene.
        AdMobManager.HideBannerAd();
        Application.LoadLevel("Game");
    }

    /// <summary>
    /// Same order as LoadLevel: hide the banner, then load by scene name. The name must match a
    /// scene included in the build.
    /// </summary>
    public static void LoadMenu()
    {
        AdMobManager.HideBannerAd();
        Application.LoadLevel("Menu");
    }

    /// <summary>
    /// Worked cases: Mars 15 gives true, because the type is not CandyLand3. CandyLand3 14 gives
    /// true. CandyLand3 15 gives false. Only that last pack's final level ends the chain.
    /// </summary>
    public static bool CanLoadNextLevel()
    {
        return levelType != LevelType.CandyLand3 || levelNumber < 15;
    }

    /// <summary>
    /// Moves to the next level, crossing into the next pack after level 15. Callers should check
    /// CanLoadNextLevel first, since this method does not stop at the final pack.
    /// </summary>
    public static void LoadNextLevel()
    {
        AdMobManager.HideBannerAd();

        // Fifteen matches the number of levels per pack in the levels table. Changing a pack's
        // size means changing this bound and the one in CanLoadNextLevel.
        if (levelNumber < 15)
        {
            levelNumber++;
        }
        else
        {
            // Wraps to the first level of the next pack. For example, Hills 15 becomes level 1 of
            // the LevelType whose value is one above Hills.
            levelNumber = 1;
            // Enum arithmetic picks the next underlying value, so pack order follows the order in
            // which LevelType declares its members. This field is not assigned directly here; the
            // change goes through StorageManager.
            StorageManager.SetLevelType(levelType + 1);
            // Saved at once, so the pack change persists even if the game exits during the scene
            // load below.
            StorageManager.Save();
        }

        // Within a pack, only levelNumber changes before the scene reload. It is not persisted
        // here.
        Application.LoadLevel("Game");
    }

    /// <summary>
    /// Logs a rate click to both analytics paths, then opens the app's store page through the
    /// market: URI scheme.
    /// </summary>
    public static void LinkToApp()
    {
        // The event name uses the colon-separated form Category:Action:Label. The call below sends
        // the same three parts as separate arguments.
        GA.API.Design.NewEvent("MenuStats:Click:Rate");

        // Android GA 
        SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("MenuStats", "Click", "Rate");

        Application.OpenURL("market://details?id=com.obumogames.offroadracing");
    }

    /// <summary>
    /// Same flow as LinkToApp, but it logs a more-games click and opens a publisher search in the
    /// store.
    /// </summary>
    public static void LinkToPublisher()
    {
        GA.API.Design.NewEvent("MenuStats:Click:MoreGames");

        // Android GA 
        SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("MenuStats", "Click", "Publisher");

        Application.OpenURL("market://search?q=pub:Syrador+Games");
    }

    /// <summary>
    /// Fills currentDateTime with a UTC time and returns it. It never throws: any failure falls
    /// back to the device's clock. The argument should be a request that has already completed.
    /// </summary>
    public static DateTime SaveCurrentDateTime(WWW www)
    {
        DateTime date;

        try
        {
            // A transport error goes straight to the fallback. The thrown message is swallowed by
            // the catch below and is never shown.
            if (!string.IsNullOrEmpty(www.error))
            {
                throw new Exception("Couldn't connect to Google.");
            }

            // A missing header or a null response throws here and is also caught, so every failure
            // mode ends in the same fallback.
            string dateStr = www.responseHeaders["DATE"];
            // Parsing with the invariant culture reads the English day and month names of the HTTP
            // date format on any device locale. ToUniversalTime then turns the parsed value back
            // into UTC.
            date = DateTime.Parse(dateStr, System.Globalization.CultureInfo.InvariantCulture).ToUniversalTime();
        }
        catch (Exception)
        {
            // Falls back to the device clock in UTC. This value can be changed by the user, unlike
            // a server's Date header.
            date = DateTime.UtcNow;
        }

        // Stored before returning, so other code can read currentDateTime without making the
        // request again.
        currentDateTime = date;

        return currentDateTime.Value;
    }

    /// <summary>
    /// Returns the pending multiplier once, then resets it. For example, with dailyBonus 1.3 the
    /// first call returns 1.3 and the next returns 1. With 0 or 1 it returns 1 and leaves the field
    /// unchanged.
    /// </summary>
    public static float GetDailyBonus()
    {
        float bonus = 1;

        // Values of 1 or less, including the default 0, count as no bonus, so the result is never
        // below 1.
        if (dailyBonus > 1)
        {
            bonus = dailyBonus;
            // Reset to 1, not to 0, so repeated calls keep returning a neutral multiplier until a
            // new bonus is stored.
            dailyBonus = 1;
        }

        return bonus;
    }
}
