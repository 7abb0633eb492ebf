using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartLoadsSavedProgressAndShowsTheMenuWithCoins()
    {
        StorageManager.SetCoins(12345);
        StorageManager.Save();
        Application.LoadLevel("Menu");
        Run("frames 2");

        Assert.Contains("[WindowMenu]", Screen);
        Assert.Contains("Header: 12,345", Screen);
        Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
    }
}
