/*
 * Drives the menu through host commands and checks which window names show in brackets on the
 * rendered screen, alongside NavigationManager's current window. Each test starts at the main menu
 * and runs a couple of frames after each click or key before reading the screen. AssertOnlyWindow
 * checks every menu window at once, so a window left visible by mistake also fails the test.
 */
using UnityEngine;
using Xunit;

public class NavigationTests : GameTest
{
    /// <summary>
    /// Order matters: the back test walks this array from the end and expects each GoBack to reveal
    /// the entry before it.
    /// </summary>
    static readonly string[] MenuWindows = { "WindowMenu", "WindowGameModes", "WindowLevels", "WindowGarage", "WindowShop" };

    [Fact]
    public void BackReturnsThroughTheStackInReverseOrder()
    {
        // The test expects the purchase tap on garage page 1 to open the shop on top of the four
        // earlier windows.
        Run("click WindowMenu OnPlayClick", "frames 2", "click WindowGameModes OnCampaignClick", "frames 2",
            "click WindowLevels OnLevelClick 1", "frames 2", "click WindowGarage OnPageIncremented 1",
            "click WindowGarage OnVehiclePurchase", "frames 2");
        AssertOnlyWindow("WindowShop");

        // i runs from 4 down to 1, so GoBack on WindowShop must show WindowGarage, and so on until
        // GoBack on WindowGameModes shows WindowMenu.
        for (int i = MenuWindows.Length - 1; i > 0; i--)
        {
            Run("click " + MenuWindows[i] + " GoBack", "frames 2");
            AssertOnlyWindow(MenuWindows[i - 1]);
        }
        // At the menu there is nothing to return to, and a GoBack click there leaves the menu as
        // the only window.
        Assert.False(Navigation().CanGoBack());
        Run("click WindowMenu GoBack", "frames 2");
        AssertOnlyWindow("WindowMenu");
    }

    /// <summary>
    /// In the game scene the pause window replaces the playing window instead of stacking on it, so
    /// CanGoBack is false and GoBack leaves the paused window current.
    /// </summary>
    [Fact]
    public void GameSceneShowsOneWindowAndHasNoBack()
    {
        StartCampaignLevel(1);
        NavigationManager navigation = Navigation();
        Run("click WindowPlaying OnPauseClick", "frames 2");

        Assert.False(navigation.CanGoBack());
        navigation.GoBack();
        Run("frames 2");
        Assert.Equal("WindowPausedFailed", navigation.GetCurrentWindow().name);
        Assert.Contains("[WindowPausedFailed]", Screen);
        Assert.DoesNotContain("[WindowPlaying]", Screen);
    }

    /// <summary>
    /// While one dialog is open, later ShowDialog calls are dropped, so the title stays "First" and
    /// no quit dialog appears until the first one is closed.
    /// </summary>
    [Fact]
    public void ShowDialogWhileOneIsOpenDoesNothing()
    {
        NavigationManager navigation = Navigation();
        navigation.ShowDialog(WindowInformation.Tag, "First", "kept");
        navigation.ShowDialog(WindowQuit.Tag);
        navigation.ShowDialog(WindowInformation.Tag, "Second", "ignored");
        Run("frames 2");

        Assert.Contains("Title: First", Screen);
        Assert.DoesNotContain("[WindowQuit]", Screen);

        navigation.CloseCurrentDialog();
        navigation.ShowDialog(WindowQuit.Tag);
        Run("frames 2");
        Assert.Contains("[WindowQuit]", Screen);
        Assert.DoesNotContain("[WindowInformation]", Screen);
    }

    /// <summary>
    /// The first Escape at the menu opens the quit dialog; the second only closes it and must not
    /// request a quit.
    /// </summary>
    [Fact]
    public void EscapeAtTheQuitDialogClosesItWithoutQuitting()
    {
        Run("key Escape", "frames 2");
        Assert.Contains("[WindowQuit]", Screen);

        Run("key Escape", "frames 2");
        Assert.DoesNotContain("[WindowQuit]", Screen);
        AssertOnlyWindow("WindowMenu");
        Assert.False(EngineHost.quitRequested);
    }

    /// <summary>
    /// After completion the rate dialog sits over the completed window, so the first Escape only
    /// closes it while the scene stays "Game"; the second Escape goes back to "Menu".
    /// </summary>
    [Fact]
    public void EscapeAfterCompletionClosesTheRateDialogBeforeLeaving()
    {
        StartCampaignLevel(1);
        ReachFlag();
        Assert.Contains("[WindowRate]", Screen);

        Run("key Escape", "frames 2");
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.DoesNotContain("[WindowRate]", Screen);
        Assert.Contains("[WindowCompleted]", Screen);

        Run("key Escape", "frames 2");
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    /// <summary>
    /// Looked up by name on each call, so it finds the manager of whichever scene is loaded.
    /// </summary>
    NavigationManager Navigation()
    {
        return GameObject.Find("NavigationManager").GetComponent<NavigationManager>();
    }

    void AssertOnlyWindow(string name)
    {
        string screen = Screen;
        foreach (string window in MenuWindows)
        {
            // Each menu window must be on screen exactly when it is the expected one.
            Assert.Equal(window == name, screen.Contains("[" + window + "]"));
        }
        Assert.Equal(name, Navigation().GetCurrentWindow().name);
    }
}
