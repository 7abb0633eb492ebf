/// <summary>
/// Success or Error; Success is 0 and therefore the default.
/// </summary>
public enum ValidationResultType
{
    Success,
    Error
}
