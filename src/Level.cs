/*
 * Builds and runs one playable level. Start loads a LevelConfig prefab for the current level type
 * and sets gravity, sky, materials and terrain shape: a generator in Campaign mode, or randomized
 * hills scaled by vehicle score otherwise. It then rebuilds the edge collider and places the flag,
 * bridges, underground and surface objects, coins and the vehicle, most of them by raycasting down
 * onto that collider. The vehicle's Crashed event and the flag's Reached event lead to LevelFailed
 * or LevelCompleted. These save progress, report achievements, leaderboards and analytics, then
 * freeze time and open a result window after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Awake reads both required components with GetComponent. TerrainEditor2D, and the MeshRenderer
/// used in Campaign mode, are also fetched from this object but are not enforced by these
/// attributes.
/// </summary>
[RequireComponent(typeof(EdgeCollider2D))]
[RequireComponent(typeof(Rigidbody2D))]
public class Level : MonoBehaviour
{
    public NavigationManager navigationManager;

    /// <summary>
    /// World x at which CreateFlag raycasts for the finish flag. SpawnCoins also spreads the coin
    /// groups evenly over this distance.
    /// </summary>
    public float levelLength = 1000;
    public Sky sky;

    public Transform coinContainer;

    public Transform surfaceObjectContainer;
    public Transform undergroundObjectContainer;

    public Transform dynamicObjectContainer;

    public GameObject prefabCoin;
    public GameObject prefabFlag;

    /// <summary>
    /// SpawnCoins divides this by coinsPerGroup to get the number of groups. LevelCompleted
    /// compares the collected count against this value to award the 50-point perfect bonus.
    /// </summary>
    public int coinsToSpawn = 100;
    public int coinsPerGroup = 5;
    public float distanceBetweenCoins = 2;
    public float coinHeight = 2;
    /// <summary>
    /// Multiplied by a coin's index within its group, so five coins get spin offsets 0, 0.4, 0.8,
    /// 1.2 and 1.6.
    /// </summary>
    public float coinSpinPhase = 0.4f;

    /// <summary>
    /// Width in x left empty at each end of the terrain for segment analysis and underground
    /// objects; SpawnBridges keeps four times this distance from either end.
    /// </summary>
    public float terrainMargin = 25;
    /// <summary>
    /// Average spacing in world units: SpawnSurfaceObjects fits one object per this much segment
    /// width, and SpawnUndergroundObjects scales each rule's width range by it to get its step.
    /// </summary>
    public float objectDensity = 6f;

    public Flag flag;

    private TerrainEditor2D terrainEditor;
    private EdgeCollider2D edgeCollider;

    private BasicWeatherSimulater weatherSimulator;

    private Vehicle vehicle;

    private Transform selfTransform;
    private Rigidbody2D terrainBody;

    /// <summary>
    /// Bit mask holding only the "Terrain" layer, used so that flag, underground and surface
    /// raycasts ignore other colliders.
    /// </summary>
    private int layerMaskTerrain;

    /// <summary>
    /// Reset in Start and incremented through AddCollectedCoin; feeds the coin reward and the
    /// perfect-bonus check.
    /// </summary>
    private int collectedCoins;
    private float startTime;

    /// <summary>
    /// Cap ids passed to SoundManager.PlayCappedSFX, one per sound effect.
    /// </summary>
    private readonly string cappedIdFinishApplaud = "cappedIdFinishApplaud";
    private readonly string cappedIdVehicleCrash = "cappedIdVehicleCrash";

    private void Awake()
    {
        terrainEditor = GetComponent<TerrainEditor2D>();
        edgeCollider = GetComponent<EdgeCollider2D>();
        terrainBody = GetComponent<Rigidbody2D>();

        // sky must be assigned in the inspector before Awake runs, and it must carry a
        // BasicWeatherSimulater component.
        weatherSimulator = sky.GetComponent<BasicWeatherSimulater>();

        selfTransform = transform;

        // NameToLayer returns a layer index that is shifted into a single-bit mask; for example,
        // layer 8 becomes 256.
        layerMaskTerrain = (1 << LayerMask.NameToLayer("Terrain"));
    }

    // Use this for initialization
    private void Start()
    {
        if (GameManager.gameMode == GameMode.QuickMatch)
        {
            // Random.Range with int arguments excludes the maximum, so QuickMatch picks one of the
            // level types 0 through 6.
            GameManager.levelType = (LevelType)Random.Range(0, 7);
        }

        // Time.timeScale is global and survives scene loads, and the delayed result coroutines set
        // it to 0, so it is reset here before anything moves.
        Time.timeScale = 1;
        Input.simulateMouseWithTouches = false;

        string config = GameManager.levelType.ToString();
        // Both the config and, in Campaign mode, the generator prefab are found by the level
        // type's enum name, so a prefab must exist under that exact name.
        GameObject go = Resources.Load(string.Format("LevelConfigs/LevelConfig{0}", config)) as GameObject;
        LevelConfig levelConfig = go.GetComponent<LevelConfig>();

        // GRAVITY ---------------------------
        Physics2D.gravity = new Vector2(0, levelConfig.gravity);

        // WEATHER --------------
        sky.TimeOfDay = levelConfig.timeOfDay;
        // Initialized after TimeOfDay is set, so the simulator starts from this level's time of
        // day.
        weatherSimulator.Initialize();

        // TERRAIN ----------------
        terrainEditor.MainMaterial = levelConfig.mainMaterial;
        terrainEditor.CapMaterial = levelConfig.capMaterial;
        edgeCollider.sharedMaterial = levelConfig.physicsMaterial;

        //Generate terrain
        if (GameManager.gameMode == GameMode.Campaign)
        {
            //Setup points
            GameObject generatorGO = Resources.Load(string.Format("LevelGenerators/LevelGenerator{0}", config)) as GameObject;
            LevelGeneratorBase levelGenerator = generatorGO.GetComponent<LevelGeneratorBase>();

            // Each terrain column has a top vertex and a bottom vertex, with Resolution columns
            // per unit. For example, Width 500 and Resolution 2 give 2000 vertices.
            int verCount = terrainEditor.Width * 2 * terrainEditor.Resolution;
            levelGenerator.Initialize(GameManager.levelNumber, verCount);

            // The loop steps i by 2 up to verCount, so it writes verCount/2 + 1 column pairs whose
            // x runs from 0 to exactly Width.
            Vector3[] verts = new Vector3[verCount + 2]; //+2 to close the shape

            for (int i = 0; i < verts.Length; i = i + 2)
            {
                // Pair index divided by Resolution gives the column's x; for example, i = 6 with
                // Resolution 2 gives x = 1.5.
                float xPos = (i / 2f) / terrainEditor.Resolution;
                // The even slot holds the surface point at half the editor height plus the
                // generator's offset for index i. The odd slot is the bottom edge at y = 0, which
                // CreateTerrainSegments later filters out by requiring y > 0.
                verts[i] = new Vector3(xPos, terrainEditor.Height / 2f + levelGenerator.GenerateTerrain(i), 0);
                verts[i + 1] = new Vector3(xPos, 0, 0);
            }

            // When sides are fixed, the first and last surface vertices are pinned to the editor's
            // fixed heights, overriding the generated values.
            if (terrainEditor.FixSides)
            {
                verts[0].y = terrainEditor.LeftFixedPoint;
                verts[verts.Length - 2].y = terrainEditor.RightFixedPoint;
            }
            //Generate mesh
            terrainEditor.EditMesh(verts);

            gameObject.GetComponent<MeshRenderer>().material = terrainEditor.MainMaterial;
        }
        else
        {
            VehicleData vehicleData = GameManager.vehicles[GameManager.vehicleType.ToString()];
            // Higher vehicle score makes rougher terrain; for example, score 60 gives delta 1,
            // amplitude 7 and 75 hills, while score 0 gives amplitude 3 and 100 hills.
            float delta = (vehicleData.GetScore() / 60f);
            float amplitude = 3 + (4 * delta);
            int hillsCount = Mathf.RoundToInt(100 - 25 * delta);
            terrainEditor.RndAmplitude = amplitude;
            terrainEditor.RndHillsCount = hillsCount;
            terrainEditor.RandomizeTerrain();
        }

        // The collider must match the new mesh before any of the raycasts below, since every
        // placement step reads heights from it.
        terrainEditor.UpdateCollider();

        edgeCollider.enabled = true;

        // CreateFlag raycasts with the terrain mask, and it also subscribes LevelCompleted to the
        // flag's Reached event.
        CreateFlag(levelLength);

        // Each rule group is spawned only if it has at least one rule. This keeps the random rule
        // pick in SpawnUndergroundObjects from indexing an empty array.
        if (levelConfig.objectPlacementRules != null)
        {
            // Built once and shared by bridge and surface placement, so both read the same slope
            // classification.
            var terrainSegments = CreateTerrainSegments();

            var betweenHillsRules = from r in levelConfig.objectPlacementRules where r.placementType == PlacementType.BetweenHills select r;
            if (betweenHillsRules != null && betweenHillsRules.Count() > 0)
            {
                SpawnBridges(betweenHillsRules, terrainSegments);
            }

            var undergroundRules = from r in levelConfig.objectPlacementRules where r.placementType == PlacementType.Underground select r;
            if (undergroundRules != null && undergroundRules.Count() > 0)
            {
                SpawnUndergroundObjects(undergroundRules);
            }

            var surfaceRules = from r in levelConfig.objectPlacementRules where r.placementType == PlacementType.Surface select r;
            if (surfaceRules != null && surfaceRules.Count() > 0)
            {
                SpawnSurfaceObjects(surfaceRules, terrainSegments);
            }
        }

        SpawnCoins();
        PositionObjectLayers();

        // Spawned last, after all terrain objects, and its Crashed event is wired to LevelFailed
        // inside SpawnVehicle.
        SpawnVehicle(GameManager.vehicleType, levelConfig.dirtColor);

        collectedCoins = 0;
        // The run's clock starts only after all setup, so played time excludes level generation.
        startTime = Time.time;
        GameManager.gameState = GameState.Playing;
    }

    // Update is called once per frame
    private void Update()
    {
        // This method only navigates. It does not change gameState itself; Pause, Resume and the
        // completed and failed handlers do.
        if (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameManager.gameState == GameState.Playing)
            {
                navigationManager.Navigate(WindowPausedFailed.Tag, "Paused");
            }
            else if (GameManager.gameState == GameState.Paused)
            {
                navigationManager.Navigate(WindowPlaying.Tag);
            }
            else if (GameManager.gameState == GameState.Failed || (GameManager.gameState == GameState.Completed && !navigationManager.IsDialogOpen()))
            {
                GameManager.LoadMenu();
            }
        }
    }

    public void AddCollectedCoin()
    {
        collectedCoins = collectedCoins + 1;
    }

    public int GetCollectedCoins()
    {
        return collectedCoins;
    }

    public float GetStartTime()
    {
        return startTime;
    }

    public Vehicle GetVehicle()
    {
        return vehicle;
    }

    public void Pause()
    {
        // A timeScale of 0 stops physics and also stalls the scaled-time WaitForSeconds in the
        // delayed result coroutines.
        Time.timeScale = 0;
        GameManager.gameState = GameState.Paused;
    }

    public void Resume()
    {
        Time.timeScale = 1;
        GameManager.gameState = GameState.Playing;
    }

    #region Level Completed/Failed

    /// <summary>
    /// The base reward is two per coin, plus 20 per flip, plus 5 per second of big air, plus 50 if
    /// every coin was collected. For example, 40 coins, 3 flips and 4 seconds of air give 80 + 60 +
    /// 20 = 160 before the mode-specific bonuses and multipliers.
    /// </summary>
    private void LevelCompleted()
    {
        SoundManager.PlayCappedSFX(SoundManager.Load("FinishApplaud"), cappedIdFinishApplaud);

        GameManager.gameState = GameState.Completed;

        // get played time in seconds
        float playedTime = Time.time - startTime;
        // get total backflips
        int totalBackflips = vehicle.GetBackflips() + vehicle.GetFrontflips();
        // get big air time
        float bigAirTime = vehicle.GetBigAirTime();

        // compute reward
        float rewardFromCoins = collectedCoins * 2.0f;
        float rewardFromAchievements = totalBackflips * 20.0f + bigAirTime * 5.0f;
        float perfectBonus = collectedCoins == coinsToSpawn ? 50 : 0;

        int reward = 0;
        int stars = 0;

        if (GameManager.gameMode == GameMode.Campaign)
        {
            // The level key is the level type's enum name followed by the level number, matching
            // the keys used in GameManager.levels.
            string key = GameManager.levelType.ToString() + GameManager.levelNumber;
            LevelData currentLevelData = GameManager.levels[key];

            // time bonus: check for record
            bool recordPlayedTimeSuccessed = currentLevelData.time == 0 || playedTime < currentLevelData.time;
            float timeBonus = recordPlayedTimeSuccessed ? 50.0f : 0;

            // new record bonus
            float newRecordBonus = currentLevelData.reward > 0 ? 0 : 50;

            // sum rewards with multipler
            float totalRewards = (rewardFromCoins + rewardFromAchievements + timeBonus + newRecordBonus + perfectBonus) * currentLevelData.rewardMultiplier;

            // round
            reward = Mathf.RoundToInt(totalRewards * GameManager.GetDailyBonus());

            //Handle the "Double Coins" purchase
            if (GameManager.productDoubleCoinsPurchased)
            {
                reward *= 2;
            }

            // save if record
            if (recordPlayedTimeSuccessed)
            {
                currentLevelData.time = playedTime;
            }

            // Only the best reward is kept, and stars are computed from that stored best, not from
            // this run.
            if (reward > currentLevelData.reward)
            {
                currentLevelData.reward = reward;
            }

            // save level data
            StorageManager.SaveLevel(key);

            // compute stars
            stars = currentLevelData.GetStars(currentLevelData.reward);

            // unlock next level
            if (GameManager.CanLoadNextLevel())
            {
                string nextKey;
                // Each type has levels up to 15. After level 15, the next key is level 1 of the
                // following LevelType enum value.
                if (GameManager.levelNumber < 15)
                {
                    nextKey = GameManager.levelType.ToString() + (GameManager.levelNumber + 1);
                }
                else
                {
                    nextKey = (GameManager.levelType + 1).ToString() + "1";
                }

                LevelData nextLevelData = GameManager.levels[nextKey];
                // The unlock is saved only when it changes the stored state.
                if (!nextLevelData.unlocked)
                {
                    nextLevelData.unlocked = true;
                    // save level data
                    StorageManager.SaveLevel(nextKey);
                }
            }
        }
        else
        {
            VehicleData vehicleData = GameManager.vehicles[GameManager.vehicleType.ToString()];
            // In QuickMatch there is no time or first-clear bonus; vehicle score plus one acts as
            // the multiplier and also sets the star thresholds.
            int multiplier = vehicleData.GetScore() + 1;

            float totalRewards = (rewardFromCoins + rewardFromAchievements + perfectBonus) * multiplier;

            // round
            reward = Mathf.RoundToInt(totalRewards * GameManager.GetDailyBonus());

            // For example, score 2 gives multiplier 3, a three-star threshold of 900 and a
            // two-star threshold of 630. A reward of 700 earns 2 stars, and a reward of 0 earns
            // none.
            int baseReward = 300 * multiplier;
            int twoStarsReward = Mathf.RoundToInt(baseReward * 0.7f);

            stars = 0;
            if (reward >= baseReward)
            {
                stars = 3;
            }
            else if (reward >= twoStarsReward)
            {
                stars = 2;
            }
            else if (reward > 0 && reward < twoStarsReward)
            {
                stars = 1;
            }
        }

        // save coins
        StorageManager.AddCoins(reward);

        // save time
        StorageManager.AddTime(Mathf.RoundToInt(playedTime));

        // save meters
        StorageManager.AddMeters(1000);

        // save levels completed
        StorageManager.SetLevelsCompleted(GameManager.levelsCompleted + 1);

        // save to web
        StorageManager.Save();

        // achievements update

        // player
        {
            if (playedTime >= 60)
            {
                // Only runs of at least a minute count; minutes are rounded, so 100 seconds (1.67
                // minutes) adds 2.
                int addMinutes = Mathf.RoundToInt(playedTime / 60);

                GPGameServiceManager.IncrementAchievement(GameManager.achievementPlayer1, addMinutes);
                GPGameServiceManager.IncrementAchievement(GameManager.achievementPlayer2, addMinutes);
                GPGameServiceManager.IncrementAchievement(GameManager.achievementPlayer3, addMinutes);
            }
        }

        // coin collector
        {
            if (reward >= 1000)
            {
                // Counted in rounded thousands of reward; for example, 2600 adds 3.
                int count = Mathf.RoundToInt(reward / 1000f);

                GPGameServiceManager.IncrementAchievement(GameManager.achievementCoinCollector1, count);
                GPGameServiceManager.IncrementAchievement(GameManager.achievementCoinCollector2, count);
                GPGameServiceManager.IncrementAchievement(GameManager.achievementCoinCollector3, count);
            }
        }

        // marathon runner
        {
            GPGameServiceManager.IncrementAchievement(GameManager.achievementMarathon1, 1);
            GPGameServiceManager.IncrementAchievement(GameManager.achievementMarathon2, 1);
            GPGameServiceManager.IncrementAchievement(GameManager.achievementMarathon3, 1);
        }

        // stuntman
        {
            if (totalBackflips > 0)
            {
                GPGameServiceManager.IncrementAchievement(GameManager.achievementStuntman1, totalBackflips);
                GPGameServiceManager.IncrementAchievement(GameManager.achievementStuntman2, totalBackflips);
                GPGameServiceManager.IncrementAchievement(GameManager.achievementStuntman3, totalBackflips);
            }
        }

        // air acrobat
        {
            // Big air is rounded to whole seconds, so under 0.5 seconds adds nothing.
            int count = Mathf.RoundToInt(bigAirTime);
            if (count > 0)
            {
                GPGameServiceManager.IncrementAchievement(GameManager.achievementAirAcrobat1, count);
                GPGameServiceManager.IncrementAchievement(GameManager.achievementAirAcrobat2, count);
                GPGameServiceManager.IncrementAchievement(GameManager.achievementAirAcrobat3, count);
            }
        }

        // offroader
        {
            GPGameServiceManager.IncrementAchievement(GameManager.achievementOffroader1, 1);
            GPGameServiceManager.IncrementAchievement(GameManager.achievementOffroader2, 1);
            GPGameServiceManager.IncrementAchievement(GameManager.achievementOffroader3, 1);
        }

        // leaderboards update
        GPGameServiceManager.SubmitScore(GameManager.leaderboardCollectedCoins, GameManager.coins);
        GPGameServiceManager.SubmitScore(GameManager.leaderboardPlayedTime, GameManager.playedTime);
        GPGameServiceManager.SubmitScore(GameManager.leaderboardTravelledMeters, GameManager.travelledMeters);

        // GA EVENTS

        // completed
        GA.API.Design.NewEvent(string.Format("LevelStats:Completed:GameMode:{0}", GameManager.gameMode));
        GA.API.Design.NewEvent(string.Format("LevelStats:Completed:Vehicle:{0}", GameManager.vehicleType.ToString()));

        if (GameManager.gameMode == GameMode.Campaign)
        {
            string key = GameManager.levelType.ToString() + GameManager.levelNumber;
            GA.API.Design.NewEvent(string.Format("LevelStats:Completed:Level:{0}", key));
        }
        else
        {
            GA.API.Design.NewEvent(string.Format("LevelStats:Completed:Level:{0}", GameManager.levelType.ToString()));
        }

        GA.API.Design.NewEvent("LevelStats:Completed:CollectedCoins", collectedCoins);
        GA.API.Design.NewEvent("LevelStats:Completed:Backflips", vehicle.GetBackflips());
        GA.API.Design.NewEvent("LevelStats:Completed:Frontflips", vehicle.GetFrontflips());
        GA.API.Design.NewEvent("LevelStats:Completed:BigAirTime", bigAirTime);
        GA.API.Design.NewEvent("LevelStats:Completed:LevelTime", playedTime);
        GA.API.Design.NewEvent("LevelStats:Completed:CoinReward", reward);

        // delay
        StartCoroutine(DelayedLevelComplete(3, reward, stars, playedTime));
    }

    /// <summary>
    /// A failure gives no coin reward and no completion count. It records only the crash
    /// achievements, time and distance travelled, then shows the failed window after the same
    /// 3-second delay.
    /// </summary>
    private void LevelFailed()
    {
        SoundManager.PlayCappedSFX(SoundManager.Load("VehicleCrash"), cappedIdVehicleCrash);

        GameManager.gameState = GameState.Failed;

        // save crash master
        GPGameServiceManager.IncrementAchievement(GameManager.achievementCrashMaster1, 1);
        GPGameServiceManager.IncrementAchievement(GameManager.achievementCrashMaster2, 1);
        GPGameServiceManager.IncrementAchievement(GameManager.achievementCrashMaster3, 1);

        // get played time in seconds
        float playedTime = Time.time - startTime;

        // save time
        StorageManager.AddTime(Mathf.RoundToInt(playedTime));

        // save meters
        StorageManager.AddMeters(Mathf.RoundToInt(vehicle.GetDistance()));

        // save to web
        StorageManager.Save();

        // leaderboards update
        GPGameServiceManager.SubmitScore(GameManager.leaderboardPlayedTime, GameManager.playedTime);
        GPGameServiceManager.SubmitScore(GameManager.leaderboardTravelledMeters, GameManager.travelledMeters);


        // GA EVENTS

        // failed
        GA.API.Design.NewEvent(string.Format("LevelStats:Failed:GameMode:{0}", GameManager.gameMode));
        GA.API.Design.NewEvent(string.Format("LevelStats:Failed:Vehicle:{0}", GameManager.vehicleType.ToString()));

        if (GameManager.gameMode == GameMode.Campaign)
        {
            string key = GameManager.levelType.ToString() + GameManager.levelNumber;
            GA.API.Design.NewEvent(string.Format("LevelStats:Failed:Level:{0}", key));
        }
        else
        {
            GA.API.Design.NewEvent(string.Format("LevelStats:Failed:Level:{0}", GameManager.levelType.ToString()));
        }
        GA.API.Design.NewEvent("LevelStats:Failed:LevelTime", playedTime);
        GA.API.Design.NewEvent("LevelStats:Failed:CrashPosition", vehicle.transform.position);

        // delay
        StartCoroutine(DelayedLevelFailed(3));
    }

    /// <summary>
    /// After the scaled-time delay, the game is frozen before the completed window opens; Start's
    /// reset of timeScale undoes this on the next level.
    /// </summary>
    private IEnumerator DelayedLevelComplete(float delay, int coinReward, int stars, float levelTime)
    {
        yield return new WaitForSeconds(delay);
        Time.timeScale = 0;

        //Open completed window
        navigationManager.Navigate(WindowCompleted.Tag, coinReward, stars, levelTime);
    }

    private IEnumerator DelayedLevelFailed(float delay)
    {
        yield return new WaitForSeconds(delay);
        Time.timeScale = 0;

        //Show failed window
        navigationManager.Navigate(WindowPausedFailed.Tag, "Failed");
    }
    #endregion

    #region Placing spawning and creating elements

    /// <summary>
    /// Splits the visible surface into runs of similar slope. Only surface vertices inside the
    /// margins are kept, each adjacent pair is classified by its angle, and consecutive pairs with
    /// the same class are merged. A segment is closed at the vertex where the class changes, and
    /// that same point opens the next segment, so neighbours share an endpoint. With fewer than two
    /// vertices the loop never runs and an empty list is returned.
    /// </summary>
    private List<TerrainSegment> CreateTerrainSegments()
    {
        Vector3[] verts = terrainEditor.GetVertsPos().Where(p => p.x > terrainMargin && p.x < terrainEditor.Width - terrainMargin && p.y > 0).ToArray();

        TerrainSegment currentSegment = null;
        List<TerrainSegment> terrainSegments = new List<TerrainSegment>();

        // analyze the segments into charictaristics
        for (int i = 0; i < verts.Length - 1; i++)
        {
            // Vertices are local to the terrain; adding the object's position converts them to
            // world points, which the bridge and surface spawners compare with world raycasts.
            var firstPoint = verts[i] + selfTransform.position;
            var secondPoint = verts[i + 1] + selfTransform.position;

            // For example, a rise of 1 over a run of 0.5 gives about 63 degrees, which is classed
            // as SteepUphill.
            float angleInRadians = Mathf.Atan2(secondPoint.y - firstPoint.y, secondPoint.x - firstPoint.x);
            float angleInDegrees = angleInRadians * Mathf.Rad2Deg;

            // determine terrain characteristic
            TerrainCharacteristic characteristic = DetermineTerrainCharacteristic(angleInDegrees);

            if (currentSegment == null)
            {
                currentSegment = CreateTerrainSegment(characteristic, firstPoint);
            }
            else if (currentSegment.terrainCharacteristic != characteristic)
            {
                currentSegment.AddPoint(firstPoint);
                terrainSegments.Add(currentSegment);
                currentSegment = CreateTerrainSegment(characteristic, firstPoint);
            }
        }
        // The last open segment is closed with the final kept vertex, since the loop only closes a
        // segment when the class changes.
        if (currentSegment != null)
        {
            currentSegment.AddPoint(verts[verts.Length - 1] + selfTransform.position);
            terrainSegments.Add(currentSegment);
        }
        return terrainSegments;
    }

    /// <summary>
    /// Looks for valleys by sliding a five-segment window over the segments. It needs a steep
    /// descent, a descent, a flat stretch, a climb and a steep climb, in that order. Because only
    /// the first position in that pattern is SteepSlope, two matching windows can never overlap.
    /// The straight-line gap from the valley's first point to its last picks the first rule whose
    /// [minWidth, maxWidth) range contains it.
    /// </summary>
    private void SpawnBridges(IEnumerable<ObjectPlacementRule> betweenHillsRules, List<TerrainSegment> terrainSegments)
    {
        Vector2 offset = new Vector2(Mathf.Abs(selfTransform.position.x), 0);
        // For example, a margin of 25 keeps bridges at least 100 units from either end of the
        // terrain.
        float distanceFromEdge = terrainMargin * 4;
        ObjectPlacementRule[] betweenHills = betweenHillsRules.ToArray();

        // Stopping at Count - 4 keeps i + 4 inside the list.
        for (int i = 0; i < terrainSegments.Count - 4; i++)
        {

            var a = terrainSegments[i];
            var b = terrainSegments[i + 1];
            var c = terrainSegments[i + 2];
            var d = terrainSegments[i + 3];
            var e = terrainSegments[i + 4];

            Vector3 firstPoint = a.GetFirstPoint();
            Vector3 lastPoint = e.GetLastPoint();

            // do not place too close to the beginning
            if (firstPoint.x > selfTransform.position.x + distanceFromEdge)
            {
                // do not place to close to the end
                if (lastPoint.x < terrainEditor.Width + selfTransform.position.x - distanceFromEdge)
                {
                    if (a.terrainCharacteristic == TerrainCharacteristic.SteepSlope &&
                        b.terrainCharacteristic == TerrainCharacteristic.Slope &&
                        c.terrainCharacteristic == TerrainCharacteristic.Flat &&
                        d.terrainCharacteristic == TerrainCharacteristic.Uphill &&
                        e.terrainCharacteristic == TerrainCharacteristic.SteepUphill)
                    {
                        float gap = Vector2.Distance(firstPoint, lastPoint);

                        foreach (var r in betweenHills)
                        {
                            if (gap >= r.minWidth && gap < r.maxWidth)
                            {
                                CreateBridge(firstPoint, lastPoint, r, offset);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks from the left margin to the right margin. At each step it places an object with a
    /// randomly chosen rule, then advances by a random distance taken from that rule's width range
    /// scaled by objectDensity. For example, density 6 and widths 1 to 3 give steps of 6 to 18
    /// units. Rules need a positive width for the walk to advance.
    /// </summary>
    private void SpawnUndergroundObjects(IEnumerable<ObjectPlacementRule> undergroundRules)
    {
        ObjectPlacementRule[] undergroundRuleArray = undergroundRules.ToArray();

        float posX = selfTransform.position.x + terrainMargin;
        while (posX < terrainEditor.Width + selfTransform.position.x - terrainMargin)
        {
            ObjectPlacementRule rnd_rule = undergroundRuleArray[Random.Range(0, undergroundRuleArray.Length)];

            CreateUndergroundObject(posX, rnd_rule);
            posX += Random.Range(objectDensity * rnd_rule.minWidth, objectDensity * rnd_rule.maxWidth);
        }
    }

    /// <summary>
    /// For each segment, keeps the rules that accept its slope class and are narrower than the
    /// segment, then places max(1, floor(width / density)) objects. Each object gets its own band
    /// of x so they stay spread out. For example, a segment from x 100 to 120 with density 6 gives
    /// 3 objects in the ranges [101, 107], [107, 113] and [113, 119].
    /// </summary>
    private void SpawnSurfaceObjects(IEnumerable<ObjectPlacementRule> surfaceRules, List<TerrainSegment> terrainSegments)
    {
        foreach (TerrainSegment segment in terrainSegments)
        {
            float width = segment.GetWidth();

            // find all the rules applicable to this segment
            ObjectPlacementRule[] applicableRules = (from r in surfaceRules
                                                     where r.CanPlace(segment.terrainCharacteristic) && width > r.minWidth
                                                     select r).ToArray();

            if (applicableRules == null || applicableRules.Length == 0)
            {
                continue;
            }

            int newObjectCount = Mathf.Max(1, Mathf.FloorToInt(width / objectDensity));

            // place an object in the segment
            for (int i = 0; i < newObjectCount; i++)
            {
                ObjectPlacementRule rnd_rule = applicableRules[Random.Range(0, applicableRules.Length)];
                float posX = Random.Range(segment.GetFirstPoint().x + 1f + (i * objectDensity), segment.GetLastPoint().x - 1f - ((newObjectCount - 1 - i) * objectDensity));

                CreateSurfaceObject(posX, rnd_rule);
            }
        }
    }

    /// <summary>
    /// The group count uses integer division, so the rounding sees a whole number; coinsPerGroup
    /// must be non-zero or the division throws. Groups sit at multiples of levelLength / (groups +
    /// 1), so none lands at 0 or at the flag. For example, 100 coins in groups of 5 give 20 groups
    /// about 47.6 units apart, with coins 2 units apart inside each group.
    /// </summary>
    private void SpawnCoins()
    {
        int coinGroupCount = Mathf.RoundToInt(coinsToSpawn / coinsPerGroup);
        float distanceStep = levelLength / (coinGroupCount + 1);
        float distance = 0;
        for (int i = 0; i < coinGroupCount; i++)
        {
            distance += distanceStep;
            float distanceOffset = 0;
            for (int j = 0; j < coinsPerGroup; j++)
            {
                float distanceFinal = distance + distanceOffset;
                CreateCoin(distanceFinal, j);
                distanceOffset += distanceBetweenCoins;
            }
        }
    }

    private void SpawnVehicle(VehicleType vehicleType, Color dirtColor)
    {
        // This raycast has no layer mask, and it starts at x = 0. The spawn is 10 units above the
        // hit point when the hit is higher than 10. Otherwise it is 40 units up, which also covers
        // a miss, because a miss reports a point of (0, 0).
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(0, terrainEditor.Height), -Vector2.up, terrainEditor.Height);
        float height = (hit.point.y > 10 ? hit.point.y : 30) + 10;
        GameObject go = Resources.Load(string.Format("Vehicles/Vehicle{0}", vehicleType.ToString())) as GameObject;
        GameObject v = Instantiate(go) as GameObject;

        vehicle = v.GetComponent<Vehicle>();
        vehicle.Crashed += LevelFailed;

        VehicleData vehicleData = GameManager.vehicles[vehicleType.ToString()];

        // Upgrade levels come from the saved VehicleData, and the vehicle starts at z = 1.
        vehicle.Initialize(vehicleData.engineLevel, vehicleData.suspensionLevel, vehicleData.tiresLevel, vehicleData.controlLevel, dirtColor, new Vector3(0, height, 1));

        FollowCamera followCamera = Camera.main.GetComponent<FollowCamera>();

        followCamera.SetTarget(v.transform);
    }

    /// <summary>
    /// Each container is moved to x = 0, y = 0: underground objects sit at z = -1, while surface
    /// and dynamic objects sit at z = +1.
    /// </summary>
    private void PositionObjectLayers()
    {
        undergroundObjectContainer.transform.position = -Vector3.forward;
        surfaceObjectContainer.transform.position = Vector3.forward;
        dynamicObjectContainer.transform.position = Vector3.forward;
    }

    #endregion

    #region Level element creation

    /// <summary>
    /// Atan2 with a positive x step returns angles between -90 and 90 degrees. Flat covers (-10,
    /// 10), Uphill covers [10, 30), Slope covers (-30, -10], SteepUphill covers 30 and above, and
    /// everything else (-30 and below) is SteepSlope.
    /// </summary>
    private TerrainCharacteristic DetermineTerrainCharacteristic(float angle)
    {
        if (angle < 10 && angle > -10)
        {
            return TerrainCharacteristic.Flat;
        }
        if (angle >= 10 && angle < 30)
        {
            return TerrainCharacteristic.Uphill;
        }
        if (angle <= -10 && angle > -30)
        {
            return TerrainCharacteristic.Slope;
        }
        if (angle >= 30)
        {
            return TerrainCharacteristic.SteepUphill;
        }
        else
        {
            return TerrainCharacteristic.SteepSlope;
        }
    }

    private TerrainSegment CreateTerrainSegment(TerrainCharacteristic terrainCharacteristic, Vector3 startPoint)
    {
        TerrainSegment currentSegment = new TerrainSegment();
        currentSegment.terrainCharacteristic = terrainCharacteristic;
        currentSegment.AddPoint(startPoint);
        return currentSegment;
    }

    /// <summary>
    /// Vector2.Angle is unsigned, so the sign is set from which anchor is higher. For example,
    /// anchors (0, 4) and (10, 0) give about 21.8 degrees, and the bridge is rotated by -21.8. It
    /// spawns one unit above the midpoint and is then attached to the terrain body at both anchors.
    /// </summary>
    private void CreateBridge(Vector2 leftAnchor, Vector2 rightAnchor, ObjectPlacementRule rule, Vector2 offset)
    {
        Vector2 pos = leftAnchor + ((rightAnchor - leftAnchor) / 2);
        float slopeAngle = Vector2.Angle(Vector2.right, rightAnchor - leftAnchor);
        float angle = slopeAngle * (leftAnchor.y > rightAnchor.y ? -1 : 1);

        GameObject o = Instantiate(rule.prefab, pos + new Vector2(0, 1), Quaternion.Euler(new Vector3(0, 0, angle))) as GameObject;
        o.transform.parent = dynamicObjectContainer;
        Bridge bridge = o.GetComponent<Bridge>();
        bridge.Attach(terrainBody, leftAnchor, rightAnchor, offset);
    }

    private void CreateUndergroundObject(float posX, ObjectPlacementRule rule)
    {
        // Uses the terrain mask, so the depth is measured from the ground surface rather than from
        // any other collider; a miss reports y = 0.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(posX, terrainEditor.Height), -Vector2.up, terrainEditor.Height, layerMaskTerrain);

        float height = hit.point.y - Random.Range(rule.minHeight, rule.maxHeight);

        GameObject o = Instantiate(rule.prefab, new Vector2(posX, height), Quaternion.identity) as GameObject;
        o.transform.parent = undergroundObjectContainer;

        float scale = Random.Range(rule.minScale, rule.maxScale);
        // Replaces the prefab's scale with a uniform x/y scale and keeps z at 1, unlike surface
        // objects, which multiply the prefab's own scale.
        o.transform.localScale = new Vector3(scale, scale, 1);
    }

    private void CreateSurfaceObject(float posX, ObjectPlacementRule rule)
    {
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(posX, terrainEditor.Height), -Vector2.up, terrainEditor.Height, layerMaskTerrain);

        // Objects are tilted by half the slope angle. For a surface climbing to the right, the
        // normal leans left, so the dot product with left is positive and a 20-degree slope gives
        // +10 degrees.
        float normalAngle = Vector2.Angle(Vector2.up, hit.normal);
        float dot = Mathf.Sign(Vector2.Dot(hit.normal, -Vector2.right));
        float rotation = (dot * normalAngle) / 2.0f;

        GameObject o = Instantiate(rule.prefab, hit.point + new Vector2(0, rule.minHeight), Quaternion.Euler(new Vector3(0, 0, rotation))) as GameObject;
        // Static objects go under the surface container and non-static ones under the dynamic
        // container; the spawn height is raised by the rule's minHeight.
        o.transform.parent = rule.isStatic ? surfaceObjectContainer : dynamicObjectContainer;

        float scale = Random.Range(rule.minScale, rule.maxScale);
        o.transform.localScale = rule.prefab.transform.localScale * scale;
    }

    private void CreateCoin(float distance, int index)
    {
        // This raycast has no layer mask, so a coin sits coinHeight above whichever collider the
        // ray hits first.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(distance, terrainEditor.Height), -Vector2.up, terrainEditor.Height);
        float height = hit.point.y + coinHeight;

        GameObject o = Instantiate(prefabCoin) as GameObject;
        o.transform.parent = coinContainer;
        Coin coin = o.GetComponent<Coin>();
        // The prefab is instantiated at its default pose; the ground position and the spin offset
        // are passed to Coin.Initialize instead.
        coin.Initialize(this, new Vector2(distance, height), index * coinSpinPhase);
    }

    private void CreateFlag(float distance)
    {
        Vector3 pos;
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(distance, terrainEditor.Height), -Vector2.up, terrainEditor.Height, layerMaskTerrain);
        pos = hit.point;

        // if raycast failed to hit terrain, use terrain end vertex position
        if (Mathf.Approximately(pos.x, 0) && Mathf.Approximately(pos.y, 0))
        {
            Vector3[] verts = terrainEditor.GetVertsPos();

            foreach (Vector3 v in verts)
            {
                if (v.y > 0 && Mathf.Approximately(v.x, distance))
                {
                    pos = v;
                    break;
                }
            }
        }

        GameObject o = Instantiate(prefabFlag, pos, Quaternion.identity) as GameObject;
        o.transform.parent = surfaceObjectContainer;

        // LevelCompleted is wired to the Reached event of the flag field, not to the flag object
        // instantiated above.
        flag.Init();
        flag.Reached += LevelCompleted;
    }

    #endregion
}
