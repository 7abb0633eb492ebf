/*
 * Sets GameManager's mode, pack and level, loads the Game scene directly and reads terrain heights
 * from the y values of the Level's EdgeCollider2D points. Heights from repeated loads are compared
 * for repeatability, and clamp bounds are checked against the generator prefab's fields. Hill size
 * is checked against the vehicle levels, and the flip and big air counters against the spawned
 * vehicle.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TerrainTests : GameTest
{
    [Fact]
    public void SameCampaignLevelGivesTheSameTerrain()
    {
        float[] first = CampaignTerrain(LevelType.Desert, 4);
        float[] second = CampaignTerrain(LevelType.Desert, 4);

        Assert.Equal(first, second);
    }

    [Theory]
    [InlineData(LevelType.Hills, 2)]
    [InlineData(LevelType.Arctic, 1)]
    public void AnotherLevelOrPackGivesOtherTerrain(LevelType pack, int number)
    {
        float[] first = CampaignTerrain(LevelType.Hills, 1);
        float[] other = CampaignTerrain(pack, number);

        Assert.NotEqual(first, other);
    }

    [Theory]
    [InlineData(LevelType.Mars, 1)]
    [InlineData(LevelType.CandyLand3, 2)]
    public void ClampedPacksStayWithinTheirClamp(LevelType pack, int number)
    {
        float[] heights = CampaignTerrain(pack, number);
        // The prefab path is built from the pack name, for example
        // "LevelGenerators/LevelGeneratorMars", and its clampBase + number * clampInc is the
        // expected clamp.
        LevelGeneratorBase generator = ((GameObject)Resources.Load("LevelGenerators/LevelGenerator" + pack)).GetComponent<LevelGeneratorBase>();
        LevelGeneratorMars mars = generator as LevelGeneratorMars;
        LevelGeneratorCandyland3 candy = generator as LevelGeneratorCandyland3;
        float clamp = mars != null ? mars.clampBase + number * mars.clampInc : candy.clampBase + number * candy.clampInc;
        float middle = Editor().Height / 2f;

        // Above the middle, the heights reach exactly middle + clamp to three decimals; below it,
        // they stay within two thirds of the clamp, with 0.001 slack.
        Assert.InRange(heights.Min(), middle - clamp * 0.6666f - 0.001f, middle);
        Assert.Equal(middle + clamp, heights.Max(), 3);
    }

    [Fact]
    public void QuickMatchHillsGrowWithTheVehicleScore()
    {
        // At level 0 in all four stats, the amplitude is 3 with 100 hills and the spread is at
        // most 3; at level 15 it is 7 with 75 hills and a spread between 3 and 7.
        float low = QuickMatchSpread(0);
        TerrainEditor2D editor = Editor();
        Assert.Equal(3f, editor.RndAmplitude);
        Assert.Equal(100, editor.RndHillsCount);

        float high = QuickMatchSpread(15);
        editor = Editor();
        Assert.Equal(7f, editor.RndAmplitude);
        Assert.Equal(75, editor.RndHillsCount);
        Assert.InRange(low, 0f, 3f);
        Assert.InRange(high, 3f, 7f);
    }

    [Theory]
    [InlineData(1, 1, 0)]
    [InlineData(-1, 0, 1)]
    public void RotationPastThreeHundredInTheAirIsAFlip(int axis, int backflips, int frontflips)
    {
        StartCampaignLevel(1);
        Vehicle vehicle = SpawnedVehicle();
        Rigidbody2D body = vehicle.GetComponent<Rigidbody2D>();
        Air(true);
        Run("axis " + axis);
        // The loop stops once |rotation| reaches 300, or after 1000 frames, and no flip may be
        // counted before that. Axis 1 must count a backflip and -1 a frontflip.
        for (int frame = 0; Mathf.Abs(body.rotation) < 300 && frame < 1000; frame++)
        {
            Assert.Equal(0, vehicle.GetBackflips() + vehicle.GetFrontflips());
            Run("frames 1");
        }

        Assert.Equal(backflips, vehicle.GetBackflips());
        Assert.Equal(frontflips, vehicle.GetFrontflips());
    }

    [Fact]
    public void NoFlipOnTheGround()
    {
        StartCampaignLevel(1);
        Vehicle vehicle = SpawnedVehicle();
        // On the ground, holding the axis for 300 frames must leave the rotation at 0 and count no
        // flip.
        Run("axis 1", "frames 300");

        Assert.Equal(0f, vehicle.GetComponent<Rigidbody2D>().rotation);
        Assert.Equal(0, vehicle.GetBackflips() + vehicle.GetFrontflips());
    }

    [Fact]
    public void BigAirCountsOnlyAfterOneSecondInTheAir()
    {
        StartCampaignLevel(1);
        Vehicle vehicle = SpawnedVehicle();
        // Two 25-frame stretches split by a landing count no big air. After 35 more frames, 60 in
        // a row, the count is expected to be close to one second.
        Air(true);
        Run("frames 25");
        Air(false);
        Run("frames 1");
        Air(true);
        Run("frames 25");
        Assert.Equal(0f, vehicle.GetBigAirTime());

        Run("frames 35");
        Assert.InRange(vehicle.GetBigAirTime(), 0.95f, 1.04f);
    }

    float[] CampaignTerrain(LevelType pack, int number)
    {
        GameManager.gameMode = GameMode.Campaign;
        StorageManager.SetLevelType(pack);
        GameManager.levelNumber = number;
        return Terrain();
    }

    float QuickMatchSpread(int level)
    {
        VehicleData pickup = GameManager.vehicles["Pickup"];
        pickup.engineLevel = pickup.suspensionLevel = pickup.tiresLevel = pickup.controlLevel = level;
        GameManager.gameMode = GameMode.QuickMatch;
        GameManager.vehicleType = VehicleType.Pickup;
        float[] heights = Terrain();
        float middle = Editor().Height / 2f;
        // The spread is the farthest height from the middle in either direction.
        return Math.Max(heights.Max() - middle, middle - heights.Min());
    }

    float[] Terrain()
    {
        Application.LoadLevel("Game");
        Run("frames 2");
        // Only the y of each collider point is kept, as the height.
        Vector2[] points = GameObject.Find("Level").GetComponent<EdgeCollider2D>().points;
        float[] heights = new float[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            heights[i] = points[i].y;
        }
        return heights;
    }

    TerrainEditor2D Editor()
    {
        return GameObject.Find("Level").GetComponent<TerrainEditor2D>();
    }

    Vehicle SpawnedVehicle()
    {
        return GameObject.Find("Level").GetComponent<Level>().GetVehicle();
    }
}
