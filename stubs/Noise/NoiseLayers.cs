// Stand-in for the noise-layer library the level generators use: seeded 1-D Perlin
// noise, and layers that weight, add and clamp other layers.
using System;

public abstract class LayerModuleBase
{
    public abstract float GetInstant(float x, float y, float z);
}

public class PerlinLayer : LayerModuleBase
{
    private readonly float start;
    private readonly float frequency;
    private readonly float amplitude;
    private readonly float offset;
    private readonly bool signed;
    private readonly int[] perm = new int[256];
    private readonly float[] gradients = new float[256];

    public PerlinLayer(float start, int length, float frequency, int seed, float amplitude, float offset, bool signed)
    {
        this.start = start;
        this.frequency = frequency;
        this.amplitude = amplitude;
        this.offset = offset;
        this.signed = signed;

        System.Random rnd = new System.Random(seed);
        for (int i = 0; i < 256; i++)
        {
            perm[i] = i;
            gradients[i] = (float)(rnd.NextDouble() * 2.0 - 1.0);
        }
        for (int i = 255; i > 0; i--)
        {
            int j = rnd.Next(i + 1);
            int tmp = perm[i];
            perm[i] = perm[j];
            perm[j] = tmp;
        }
    }

    public override float GetInstant(float x, float y, float z)
    {
        double u = (x - start) * frequency / 10.0;
        double cell = Math.Floor(u);
        float t = (float)(u - cell);
        int i0 = (int)((long)cell & 255);
        float g0 = gradients[perm[i0]];
        float g1 = gradients[perm[(i0 + 1) & 255]];
        float fade = t * t * t * (t * (t * 6f - 15f) + 10f);
        float a = g0 * t;
        float b = g1 * (t - 1f);
        float n = Math.Max(-1f, Math.Min(1f, 2f * (a + fade * (b - a))));
        if (!signed)
        {
            n = (n + 1f) / 2f;
        }
        return offset + amplitude * n;
    }
}

public class LayerWeight : LayerModuleBase
{
    private readonly LayerModuleBase input;
    private readonly float weight;
    private readonly float total;

    public LayerWeight(LayerModuleBase input, float weight, float total)
    {
        this.input = input;
        this.weight = weight;
        this.total = total;
    }

    public override float GetInstant(float x, float y, float z)
    {
        return input.GetInstant(x, y, z) * weight / total;
    }
}

public class LayerAdd : LayerModuleBase
{
    private readonly LayerModuleBase a;
    private readonly LayerModuleBase b;

    public LayerAdd(LayerModuleBase a, LayerModuleBase b)
    {
        this.a = a;
        this.b = b;
    }

    public override float GetInstant(float x, float y, float z)
    {
        return a.GetInstant(x, y, z) + b.GetInstant(x, y, z);
    }
}

public class LayerClamp : LayerModuleBase
{
    private readonly float min;
    private readonly float max;
    private readonly LayerModuleBase input;

    public LayerClamp(float min, float max, LayerModuleBase input)
    {
        this.min = min;
        this.max = max;
        this.input = input;
    }

    public override float GetInstant(float x, float y, float z)
    {
        return Math.Max(min, Math.Min(max, input.GetInstant(x, y, z)));
    }
}
