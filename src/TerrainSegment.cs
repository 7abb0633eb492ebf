/*
 * Collects one segment's terrain points in order. Width is the last x minus the first x, so points
 * are expected left to right, and an empty segment throws ArgumentOutOfRangeException.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainSegment
{
    public TerrainCharacteristic terrainCharacteristic;

    private List<Vector3> points = new List<Vector3>();

    public void AddPoint(Vector3 point)
    {
        points.Add(point);
    }

    public Vector3 GetFirstPoint()
    {
        return points[0];
    }

    public Vector3 GetLastPoint()
    {
        return points[points.Count - 1];
    }

    public float GetWidth()
    {
        return GetLastPoint().x - GetFirstPoint().x;
    }
}
