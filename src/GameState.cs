/// <summary>
/// States of a run; Flag reacts only while Playing.
/// </summary>
public enum GameState
{
    Playing,
    Paused,
    Completed,
    Failed
}
