// Stand-in for the 2D Terrain Editor asset: vertices as top/bottom pairs along the
// width (2k top at x = k / Resolution, 2k+1 bottom at y = 0), random hills, and the
// top line put into the object's EdgeCollider2D. No mesh is drawn.
using UnityEngine;

public class TerrainEditor2D : MonoBehaviour
{
    public int Width = 1000;
    public float Height = 100;
    public int Resolution = 1;
    public bool FixSides;
    public float LeftFixedPoint;
    public float RightFixedPoint;
    public Material MainMaterial;
    public Material CapMaterial;
    public float RndAmplitude = 5;
    public int RndHillsCount = 10;

    private Vector3[] verts;

    public void EditMesh(Vector3[] newVerts)
    {
        verts = (Vector3[])newVerts.Clone();
    }

    public Vector3[] GetVertsPos()
    {
        return (Vector3[])verts.Clone();
    }

    public void RandomizeTerrain()
    {
        float[] offsets = new float[Mathf.Max(2, RndHillsCount)];
        for (int i = 0; i < offsets.Length; i++)
        {
            offsets[i] = Random.Range(-RndAmplitude, RndAmplitude);
        }
        verts = BuildVerts(offsets);
    }

    public void UpdateCollider()
    {
        Vector3[] v = GetVertsPos();
        Vector2[] top = new Vector2[v.Length / 2];
        for (int k = 0; k < top.Length; k++)
        {
            top[k] = new Vector2(v[2 * k].x, v[2 * k].y);
        }
        GetComponent<EdgeCollider2D>().points = top;
    }

    // Top y = Height / 2 + the offsets at evenly spaced control points, cosine-interpolated.
    private Vector3[] BuildVerts(float[] offsets)
    {
        int pairs = Width * Resolution + 1;
        int spans = offsets.Length - 1;
        Vector3[] v = new Vector3[pairs * 2];
        for (int k = 0; k < pairs; k++)
        {
            float x = (float)k / Resolution;
            float t = Width > 0 ? x / Width * spans : 0f;
            int i = Mathf.Min(Mathf.FloorToInt(t), spans - 1);
            float w = (1f - Mathf.Cos((t - i) * Mathf.PI)) / 2f;
            v[2 * k] = new Vector3(x, Height / 2f + Mathf.Lerp(offsets[i], offsets[i + 1], w), 0);
            v[2 * k + 1] = new Vector3(x, 0, 0);
        }
        if (FixSides)
        {
            v[0].y = LeftFixedPoint;
            v[v.Length - 2].y = RightFixedPoint;
        }
        return v;
    }
}
