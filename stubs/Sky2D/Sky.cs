// Stand-in for the Sky 2D asset's sky: holds the time of day.
using UnityEngine;

public class Sky : MonoBehaviour
{
    public float TimeOfDay;
}
