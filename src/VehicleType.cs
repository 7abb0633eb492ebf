/// <summary>
/// Six vehicle kinds; Pickup is the default value, 0.
/// </summary>
public enum VehicleType
{
    Pickup,
    SantaScooter,
    Police,
    Jeep,
    Armored,
    Racer
}
