/*
 * Initialize stores level and length before calling both hooks, so subclasses can read them.
 * GenerateTerrain samples the resulting layer at (x, 0, 0) and returns 0 before Initialize.
 */
using UnityEngine;


public abstract class LevelGeneratorBase : MonoBehaviour 
{
	protected int level, length;
	protected LayerModuleBase output;
	
	protected abstract void InitGeneratorProperties();
	protected abstract LayerModuleBase InitGeneratorOutput();
	
	public void Initialize(int level, int length)
	{
		this.level = level;
		this.length = length;
		
		InitGeneratorProperties();
		
		output = InitGeneratorOutput();
	}
	
	public float GenerateTerrain(int x)
	{ 
		return output != null ? output.GetInstant(x, 0, 0) : 0;
	}
}
