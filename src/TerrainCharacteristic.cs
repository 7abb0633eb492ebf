/*
 * Bit flags, so rules can combine shapes: Flat | Uphill | Slope = 7.
 */
using System;

[Flags]
public enum TerrainCharacteristic
{
    Flat = 1,
    Uphill = 2,
    Slope = 4,
    SteepUphill = 8,
    SteepSlope = 16
}
