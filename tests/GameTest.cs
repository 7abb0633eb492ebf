using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts at the main menu from clean saved progress, with the daily bonus dialog
// (shown on a first start) closed, and reads what the game printed.
public abstract class GameTest : IDisposable
{
    static bool started;
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "offroad-tests-" + Environment.ProcessId + ".txt");
        StorageManager.Reset();
        GameManager.dailyBonus = 1;
        EngineHost.HoldAxis("Horizontal", 0);
        AndroidInAppPurchaseManager.instance.answerPaid = false;
        EngineHost.quitRequested = false;
        Console.SetOut(output);
        if (started)
        {
            Application.LoadLevel("Menu");
            EngineHost.Frame(Host.FrameStep);
        }
        else
        {
            Host.Start();
            started = true;
        }
        Run("frames 40", "key Escape", "frames 2");
        GameManager.dailyBonus = 1;
        output.GetStringBuilder().Clear();
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Run(command);
        }
    }

    protected string Screen
    {
        get { return Host.Show(); }
    }

    protected string Printed
    {
        get { return output.ToString(); }
    }

    // From the main menu: campaign, the given level of the current pack, the garage, the level.
    protected void StartCampaignLevel(int levelNumber)
    {
        Run("click WindowMenu OnPlayClick", "frames 2", "click WindowGameModes OnCampaignClick", "frames 2",
            "click WindowLevels OnLevelClick " + levelNumber, "frames 2", "click WindowGarage OnStartClick", "frames 3");
    }

    // Reaches the flag and waits for the completed window.
    protected void ReachFlag()
    {
        Run("move VehiclePickup(Clone) 1000 60", "send Flag OnTriggerEnter2D VehiclePickup(Clone)", "frames 100");
    }
}
