/// <summary>
/// MenuScene picks Stack; Single is the enum's default value, 0.
/// </summary>
public enum NavigationType
{
    Single,
    Stack
}
