/*
 * Holds inspector-set options for placing a prefab on terrain. CanPlace treats
 * TerrainCharacteristic as flags: it passes only when every flag in the argument is also set on
 * the rule, so an argument with no bits set always passes.
 */
using UnityEngine;
using System;

[Serializable]
public class ObjectPlacementRule
{
	public GameObject prefab;
	public PlacementType placementType;
	public TerrainCharacteristic terrainCharacteristic = TerrainCharacteristic.Flat;
	public TerrainHeight terrainHeight = TerrainHeight.All;
	public bool isStatic;
	public float minHeight, maxHeight;
	public float minWidth, maxWidth;
	public float minScale = 1f, maxScale = 1f;
	
	public bool CanPlace(TerrainCharacteristic characteristic)
	{
		return (terrainCharacteristic & characteristic) == characteristic;
	}
}
