/*
 * Per-level component settings: gravity defaulting to -9.81, time of day, materials, placement
 * rules and dirt colour.
 */
using UnityEngine;

public class LevelConfig : MonoBehaviour
{
    public float gravity = -9.81f;
    public float timeOfDay;

    public Material mainMaterial;
    public Material capMaterial;
    public PhysicsMaterial2D physicsMaterial;

    public ObjectPlacementRule[] objectPlacementRules;

    public Color dirtColor;
}
