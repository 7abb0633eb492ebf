// The "Game" scene: the Level (terrain editor, edge collider, body, mesh renderer; tag and layer
// "Terrain"), sky, containers, coin and flag prefabs, the finish Flag, the following camera, and a
// single-window NavigationManager with the HUD and the paused/failed, completed and rate windows.
// Also the prefabs Resources.Load is asked for: level configs, level generators and vehicles.
using System.Reflection;
using UnityEngine;

public static class GameScene
{
    /// <summary>
    /// Makes the prefabs first, one LevelConfig and one LevelGenerator for each LevelType value and
    /// one vehicle for each VehicleType value, then builds the scene objects, so every enum value
    /// added later needs the matching names and classes these builders look up.
    /// </summary>
    public static void Build()
    {
        foreach (LevelType pack in System.Enum.GetValues(typeof(LevelType)))
        {
            LevelConfig(pack);
            LevelGenerator(pack);
        }
        foreach (VehicleType type in System.Enum.GetValues(typeof(VehicleType)))
        {
            Vehicle(type);
        }

        GameObject terrain = new GameObject("Level");
        terrain.tag = "Terrain";
        terrain.layer = LayerMask.NameToLayer("Terrain");
        terrain.AddComponent<TerrainEditor2D>();
        terrain.AddComponent<MeshRenderer>();
        Level level = terrain.AddComponent<Level>();
        // GetComponent relies on one of the components added above having brought an
        // EdgeCollider2D along; with none, reading .enabled throws NullReferenceException. The
        // collider starts switched off.
        terrain.GetComponent<EdgeCollider2D>().enabled = false;

        level.sky = new GameObject("Sky").AddComponent<Sky>();
        level.sky.gameObject.AddComponent<BasicWeatherSimulater>();
        level.coinContainer = new GameObject("Coins").transform;
        level.surfaceObjectContainer = new GameObject("SurfaceObjects").transform;
        level.undergroundObjectContainer = new GameObject("UndergroundObjects").transform;
        level.dynamicObjectContainer = new GameObject("DynamicObjects").transform;

        GameObject coin = new GameObject("Coin");
        // A trigger collider lets Coin.OnTriggerEnter2D fire on contact without physically
        // blocking the vehicle.
        coin.AddComponent<CircleCollider2D>().isTrigger = true;
        coin.AddComponent<Coin>();
        level.prefabCoin = EngineHost.Prefab(coin);
        // The finish flag prefab is an empty object; the Flag placed in the scene below is a
        // separate object with its own trigger and Flag component.
        level.prefabFlag = EngineHost.Prefab(new GameObject("FinishFlag"));

        GameObject flag = new GameObject("Flag");
        // Placed at x = levelLength as that field stands on the fresh Level at this moment; a
        // length set later does not move the flag through this line.
        flag.transform.position = new Vector3(level.levelLength, 0, 0);
        flag.AddComponent<BoxCollider2D>().isTrigger = true;
        level.flag = flag.AddComponent<Flag>();

        GameObject view = new GameObject("Main Camera");
        view.tag = "MainCamera";
        view.transform.position = new Vector3(0, 0, -10);
        view.AddComponent<Camera>();
        // FollowCamera keeps its own z, so only x and y of the offset count: a target at (100, 3)
        // puts the camera at (108, 5, -10).
        view.AddComponent<FollowCamera>().offset = new Vector3(8, 2, 0);

        NavigationManager navigation = new GameObject("NavigationManager").AddComponent<NavigationManager>();
        navigation.type = NavigationType.Single;
        navigation.windowNameLanding = WindowPlaying.Tag;
        navigation.sfxNameNavigateBack = "NavigateBack";
        // Windows in order: HUD, paused/failed, completed, rate; each comes from SceneKit.Window
        // and so starts inactive, and the rate window gets no fields set here.
        navigation.navigationElements = new NavigationElement[] { Playing(level), PausedFailed(level), Completed(), SceneKit.Window<WindowRate>(WindowRate.Tag) };
        // The Level holds a reference back to the manager, while only the HUD and paused/failed
        // windows get the Level.
        level.navigationManager = navigation;
    }

    static WindowPlaying Playing(Level level)
    {
        WindowPlaying window = SceneKit.Window<WindowPlaying>(WindowPlaying.Tag);
        Transform t = window.transform;
        window.level = level;
        // Each HUD part is a named child of the window; the pedals, big-air and flip parts get an
        // Animator, and the big-air and flip texts are parented under those animated objects.
        window.animGasPedal = SceneKit.Child(t, "GasPedal").AddComponent<Animator>();
        window.animBreakPedal = SceneKit.Child(t, "BreakPedal").AddComponent<Animator>();
        window.animBigAir = SceneKit.Child(t, "BigAir").AddComponent<Animator>();
        window.textBigAir = SceneKit.NguiLabel(window.animBigAir.transform, "TextBigAir", string.Empty);
        window.animFlip = SceneKit.Child(t, "Flip").AddComponent<Animator>();
        window.textFlip = SceneKit.NguiLabel(window.animFlip.transform, "TextFlip", string.Empty);
        window.transformSpeedNeedle = SceneKit.Child(t, "SpeedNeedle").transform;
        window.transformRPMNeedle = SceneKit.Child(t, "RPMNeedle").transform;
        window.sliderProgress = SceneKit.Child(t, "Progress").AddComponent<UISlider>();
        // Progress, time, coins and level labels start empty.
        window.textProgress = SceneKit.NguiLabel(t, "TextProgress", string.Empty);
        window.textTime = SceneKit.NguiLabel(t, "TextTime", string.Empty);
        window.textCoins = SceneKit.NguiLabel(t, "TextCoins", string.Empty);
        window.textLevel = SceneKit.NguiLabel(t, "TextLevel", string.Empty);
        window.buttonPause = SceneKit.SpriteButton(t, "ButtonPause", "II");
        Host.Wire(window.buttonPause.gameObject, "WindowPlaying OnPauseClick");
        return window;
    }

    static WindowPausedFailed PausedFailed(Level level)
    {
        WindowPausedFailed window = SceneKit.Window<WindowPausedFailed>(WindowPausedFailed.Tag);
        window.level = level;
        window.textTitle = SceneKit.NguiLabel(window.transform, "TextTitle", string.Empty);
        window.buttonResume = SceneKit.SpriteButton(window.transform, "ButtonResume", "RESUME");
        Host.Wire(window.buttonResume.gameObject, "WindowPausedFailed OnResumeClick");
        return window;
    }

    static WindowCompleted Completed()
    {
        WindowCompleted window = SceneKit.Window<WindowCompleted>(WindowCompleted.Tag);
        Transform t = window.transform;
        window.textTime = SceneKit.NguiLabel(t, "TextTime", string.Empty);
        window.textCoins = SceneKit.NguiLabel(t, "TextCoins", string.Empty);
        // Three filled stars Star1 to Star3 ("*") and three placeholders NoStar1 to NoStar3 ("-")
        // share the Stars parent; index i in both arrays is star i + 1, so the loop counts must
        // match the array sizes.
        Transform stars = SceneKit.Child(t, "Stars").transform;
        window.starObjects = new GameObject[3];
        window.placeholderObjects = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            window.starObjects[i] = SceneKit.NguiLabel(stars, "Star" + (i + 1), "*").gameObject;
        }
        for (int i = 0; i < 3; i++)
        {
            window.placeholderObjects[i] = SceneKit.NguiLabel(stars, "NoStar" + (i + 1), "-").gameObject;
        }
        window.buttonNext = SceneKit.SpriteButton(t, "ButtonNext", "NEXT");
        Host.Wire(window.buttonNext.gameObject, "WindowCompleted OnNextClick");
        return window;
    }

    static void LevelConfig(LevelType pack)
    {
        LevelConfig config = new GameObject("LevelConfig" + pack).AddComponent<LevelConfig>();
        // The Mars pack gets Mars surface gravity, -3.71; every other pack gets Earth's -9.81.
        config.gravity = pack == LevelType.Mars ? -3.71f : -9.81f;
        // Time of day rises by 2 per enum index from 6: index 0 gives 6, index 3 gives 12.
        config.timeOfDay = 6f + 2f * (int)pack;
        config.mainMaterial = new Material(Shader.Find("Unlit/Texture"));
        config.capMaterial = new Material(Shader.Find("Unlit/Texture"));
        config.physicsMaterial = new PhysicsMaterial2D();
        config.dirtColor = new Color(0.4f, 0.3f, 0.2f);
        // Trees go on flat, uphill or sloped surface with minimum width 3; stones go underground 2
        // to 12 high; bridges go between hills 10 to 40 wide. Order matters, because the next line
        // reaches the bridge rule as element 2.
        config.objectPlacementRules = new ObjectPlacementRule[] {
            Rule("Tree", PlacementType.Surface, TerrainCharacteristic.Flat | TerrainCharacteristic.Uphill | TerrainCharacteristic.Slope, 0f, 0f, 3f, 0f),
            Rule("Stone", PlacementType.Underground, TerrainCharacteristic.Flat, 2f, 12f, 1f, 3f),
            Rule("Bridge", PlacementType.BetweenHills, TerrainCharacteristic.Flat, 0f, 0f, 10f, 40f)
        };
        // Bridge is added after Rule has already passed the prefab to EngineHost.Prefab, onto the
        // object Rule kept in rule.prefab.
        config.objectPlacementRules[2].prefab.AddComponent<Bridge>();
        // The resource path keeps the enum name: the Mars pack becomes
        // LevelConfigs/LevelConfigMars.
        EngineHost.Prefab(config.gameObject, "LevelConfigs/LevelConfig" + pack);
    }

    static ObjectPlacementRule Rule(string prefab, PlacementType placement, TerrainCharacteristic characteristic, float minHeight, float maxHeight, float minWidth, float maxWidth)
    {
        ObjectPlacementRule rule = new ObjectPlacementRule();
        rule.prefab = EngineHost.Prefab(new GameObject(prefab));
        rule.placementType = placement;
        rule.terrainCharacteristic = characteristic;
        // Only between-hills objects, here the bridge, are not static.
        rule.isStatic = placement != PlacementType.BetweenHills;
        rule.minHeight = minHeight;
        rule.maxHeight = maxHeight;
        rule.minWidth = minWidth;
        rule.maxWidth = maxWidth;
        // Every rule scales its objects between 0.8 and 1.2.
        rule.minScale = 0.8f;
        rule.maxScale = 1.2f;
        return rule;
    }

    // Generator classes differ by pack but share their field names; Mars and Candy Land 3 also clamp.
    static void LevelGenerator(LevelType pack)
    {
        // Generator class names spell Candyland with a lower-case l, so a pack named, say,
        // CandyLand3 would look up LevelGeneratorCandyland3, while the GameObject and resource
        // path keep the enum spelling. A class of exactly that name must exist in Level's assembly
        // and derive from LevelGeneratorBase for the cast below.
        string name = "LevelGenerator" + pack.ToString().Replace("CandyLand", "Candyland");
        GameObject go = new GameObject("LevelGenerator" + pack);
        LevelGeneratorBase generator = (LevelGeneratorBase)go.AddComponent(typeof(Level).Assembly.GetType(name));
        int index = (int)pack;
        // Height rises by one per pack index (6, 7, 8 and so on) and seeds start 1000 apart (index
        // 2 gives 3000). Set skips any field the class lacks, so the clamp values reach only the
        // generators that declare them.
        Set(generator, "height", 6f + index);
        Set(generator, "freqBase", 0.4f);
        Set(generator, "freqInc", 0.01f);
        Set(generator, "seedBase", 1000 * (index + 1));
        Set(generator, "seedInc", 17);
        Set(generator, "weightBase", 1f);
        Set(generator, "weightInc", 0.03f);
        Set(generator, "clampBase", 6f);
        Set(generator, "clampInc", 0.3f);
        // Saved under LevelGenerators/ with the enum spelling, for example
        // LevelGenerators/LevelGeneratorMars.
        EngineHost.Prefab(go, "LevelGenerators/LevelGenerator" + pack);
    }

    static void Set(object target, string field, object value)
    {
        // GetField(string) finds public fields only, so a non-public field of that name is skipped
        // just like a missing one.
        FieldInfo info = target.GetType().GetField(field);
        if (info != null)
        {
            info.SetValue(target, value);
        }
    }

    static void Vehicle(VehicleType type)
    {
        GameObject root = new GameObject("Vehicle" + type);
        Vehicle vehicle = root.AddComponent<Vehicle>();
        vehicle.tireMaterial = new PhysicsMaterial2D();
        vehicle.config = new VehicleConfig();
        vehicle.smokeEmitter = SceneKit.Child(root.transform, "Smoke").AddComponent<ParticleSystem>();
        vehicle.maxSmokeEmissionRate = 20f;
        // The back wheel comes first at x -1.5 and the front wheel at +1.5, both 1 below the root
        // (see Wheel), which gives a wheelbase of 3 units.
        vehicle.wheels = new Wheel[] { Wheel(root.transform, "WheelBack", -1.5f), Wheel(root.transform, "WheelFront", 1.5f) };
        GameObject detector = SceneKit.Child(root.transform, "CollisionDetector");
        // The collision detector sits 1 above the root and is pointed back at this Vehicle.
        detector.transform.localPosition = new Vector3(0, 1, 0);
        detector.AddComponent<VehicleCollisionDetector>().vehicle = vehicle;
        EngineHost.Prefab(root, "Vehicles/Vehicle" + type);
    }

    static Wheel Wheel(Transform vehicle, string name, float x)
    {
        GameObject go = SceneKit.Child(vehicle, name);
        go.transform.localPosition = new Vector3(x, -1, 0);
        Wheel wheel = go.AddComponent<Wheel>();
        // Each wheel owns two dirt emitters, front and back, as its children.
        wheel.emitterFront = SceneKit.Child(go.transform, "DirtFront").AddComponent<ParticleSystem>();
        wheel.emitterBack = SceneKit.Child(go.transform, "DirtBack").AddComponent<ParticleSystem>();
        return wheel;
    }
}
