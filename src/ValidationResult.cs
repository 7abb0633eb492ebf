/// <summary>
/// A promo-code validation outcome; Type reads Success until it is set.
/// </summary>
public class ValidationResult
{
    public ValidationResultType Type { get; set; }
    public int Reward { get; set; }
    public bool IsPremium { get; set; }
    public string Error { get; set; }
}
