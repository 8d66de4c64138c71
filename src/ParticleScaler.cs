/*
 * Scales a particle system by a factor, along with its direct children's start size, speed and
 * rotation and the root's local scale.
 */
using UnityEngine;

public class ParticleScaler : MonoBehaviour {
	
	public float scale = 1f;
	/// <summary>
	/// Holds the last applied factor so that each call can undo it first; the call from Start
	/// therefore begins from 1.
	/// </summary>
	private float oldScale = 1f;
	
	void Start() 
	{
		UpdateScale(scale);
	}
	
	public void UpdateScale(float scale)
	{
		// Dividing by oldScale and then multiplying by the new factor keeps calls from
		// compounding. Example: startSize 4 at old scale 2, set to 3, becomes 4 / 2 * 3 = 6.
		particleSystem.startSize /= oldScale;
		particleSystem.startSize *= scale;
		
		particleSystem.startSpeed /= oldScale;
		particleSystem.startSpeed *= scale;
		
		particleSystem.startRotation /= oldScale;
		particleSystem.startRotation *= scale;
		
		particleSystem.transform.localScale /= oldScale;
		particleSystem.transform.localScale *= scale;
		
		// Only direct children are visited, and each must have a particle system; their transforms
		// are left unscaled.
		foreach (Transform child in transform) {
			child.particleSystem.startSize /= oldScale;
			child.particleSystem.startSize *= scale;
			
			child.particleSystem.startSpeed /= oldScale;
			child.particleSystem.startSpeed *= scale;
			
			child.particleSystem.startRotation /= oldScale;
			child.particleSystem.startRotation *= scale;
		}
		oldScale = scale;
	}
}
