/// <summary>
/// Holds a vehicle's upgrade levels and unlock flag. The save string is five ';'-separated fields
/// in the order engine, suspension, tires, control, unlocked, for example "2;1;0;3;true", and
/// LoadFromString reads them back in the same order. GetScore sums the four levels, which gives 6
/// for that example.
/// </summary>
public class VehicleData {
    public string displayName;
    public string description;
    public int cost;
    public VehicleType type;
    public int engineLevel;
    public int suspensionLevel;
    public int tiresLevel;
    public int controlLevel;
    public bool unlocked;

    public void LoadFromString(string value) {
        string[] segments = value.Split(';');
        engineLevel = int.Parse(segments[0]);
        suspensionLevel = int.Parse(segments[1]);
        tiresLevel = int.Parse(segments[2]);
        controlLevel = int.Parse(segments[3]);
        unlocked = bool.Parse(segments[4]);
    }

    public string SaveAsString() {
        return string.Join(";", new string[] {
            engineLevel.ToString(),
            suspensionLevel.ToString(),
            tiresLevel.ToString(),
            controlLevel.ToString(),
            unlocked ? "true" : "false"
        });
    }

    public int GetScore() {
        return engineLevel + suspensionLevel + tiresLevel + controlLevel;
    }
}
