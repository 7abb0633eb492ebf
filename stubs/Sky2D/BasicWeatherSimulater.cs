// Stand-in for the Sky 2D asset's weather simulator: holds that it was initialised.
using UnityEngine;

public class BasicWeatherSimulater : MonoBehaviour
{
    public bool Initialized { get; private set; }

    public void Initialize()
    {
        Initialized = true;
    }
}
