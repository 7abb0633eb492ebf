/*
 * Sums a level-tuned Perlin layer and a fixed one at frequency 0.1 and weight 0.95, then passes
 * the sum through a LayerClamp whose bounds grow with level.
 */
using UnityEngine;

public class LevelGeneratorCandyland3 : LevelGeneratorBase
{
	public float height;
	
	public float freqBase;
	public float freqInc;
	public int seedBase;
	public int seedInc;
	public float weightBase;
	public float weightInc;
	public float clampBase;
	public float clampInc;
	
	protected float freq;
	protected int seed;
	protected float weight;
	protected float clamp;
	
	protected override void InitGeneratorProperties()
	{
		freq = freqBase - level * freqInc;
		seed = seedBase + level * seedInc;
		weight = Mathf.Clamp(weightBase - level * weightInc, 0f, 1f);
		clamp = clampBase + level * clampInc;
	}
	
	protected override LayerModuleBase InitGeneratorOutput()
	{
		LayerModuleBase perlin = new PerlinLayer(0, length, freq, seed, height, 0, true);
		LayerModuleBase weightedPerlin = new LayerWeight(perlin, weight, 1f);
		
		LayerModuleBase weirdLayer = new PerlinLayer(0, length, 0.1f, seed, height, 0, true);
		LayerModuleBase weightedWeirdLayer = new LayerWeight(weirdLayer, 0.95f, 1f);
		
		LayerModuleBase combinedLayer = new LayerAdd(weightedPerlin, weightedWeirdLayer);
		
		// The bounds are -clamp × 0.6666 and clamp; with clampBase 3 and clampInc 0.5, level 4
		// gives clamp 5, so about -3.33 and 5.
		LayerModuleBase clampedLayer = new LayerClamp(-clamp * 0.6666f, clamp, combinedLayer); 
		return clampedLayer;
	}
}
