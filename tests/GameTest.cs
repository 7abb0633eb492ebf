using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts at the main menu from clean saved progress, with the daily bonus dialog
// (shown on a first start) closed, and reads what the game printed.
public abstract class GameTest : IDisposable
{
    protected const string PromoSecretKey = "test-promo-secret";
    /// <summary>
    /// Static across tests: Host starts once per process, and later tests reload the Menu level
    /// instead.
    /// </summary>
    static bool started;
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();
    HttpListener server;

    protected GameTest()
    {
        // One prefs file per test process.
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "offroad-tests-" + Environment.ProcessId + ".txt");
        StorageManager.Reset();
        GameManager.dailyBonus = 1;
        EngineHost.HoldAxis("Horizontal", 0);
        AndroidInAppPurchaseManager.instance.answerPaid = false;
        EngineHost.quitRequested = false;
        Console.SetOut(output);
        // The promo-code check and Hash must use the same key.
        Environment.SetEnvironmentVariable("PROMO_SECRET_KEY", PromoSecretKey);
        if (started)
        {
            Application.LoadLevel("Menu");
            // One frame, because the level is loaded at the end of a frame.
            EngineHost.Frame(Host.FrameStep);
        }
        else
        {
            Host.Start();
            started = true;
        }
        // 40 frames bring up the menu and its daily bonus dialog, which Escape then closes.
        Run("frames 40", "key Escape", "frames 2");
        // Set again because the first start's dialog changes it.
        GameManager.dailyBonus = 1;
        // Only what the test itself causes is left in Printed.
        output.GetStringBuilder().Clear();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        if (server != null)
        {
            server.Close();
        }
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

    // Both wheels leave the ground, or touch it again.
    protected void Air(bool inAir)
    {
        string message = inAir ? "OnCollisionExit2D" : "OnCollisionEnter2D";
        Run("send WheelBack " + message + " Level", "send WheelFront " + message + " Level");
    }

    // The screen's line for an object, trimmed.
    protected string Line(string name)
    {
        foreach (string line in Screen.Split('\n'))
        {
            if (line.Trim().StartsWith(name + ":"))
            {
                return line.Trim();
            }
        }
        return null;
    }

    // A port on this machine that nothing listens on.
    protected static int FreePort()
    {
        // Port 0 lets the system choose a free port, which is released again for the caller.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // The promo-code server's integrity hash of an answer.
    protected static string Hash(string content, string secretKey)
    {
        // Base64 of the SHA-1 of the UTF-8 answer followed by the key.
        return Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(content + secretKey)));
    }

    // Answers the next request to the port with the text.
    protected void ServeOnce(int port, string answer)
    {
        server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        // Copied so that the worker keeps this listener even if server is later replaced.
        HttpListener listener = server;
        // Serves one request only; Dispose closes the listener.
        ThreadPool.QueueUserWorkItem(delegate
        {
            HttpListenerContext context = listener.GetContext();
            byte[] body = Encoding.UTF8.GetBytes(answer);
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        });
    }
}
