/*
 * On start, puts the particle renderer of this object and of each direct child on the configured
 * sorting layer and order.
 */
using UnityEngine;

public class SortingLayerRender : MonoBehaviour {
	
	public int SortingOrder;
	public string SortingLayer = "Default";
	
	// Use this for initialization
	void Start () 
	{
		this.particleSystem.renderer.sortingLayerName = SortingLayer;
		this.particleSystem.renderer.sortingOrder = SortingOrder;
		
		// Only direct children are visited, and each must have a particle system.
		foreach(Transform item in this.transform)
		{
			item.particleSystem.renderer.sortingLayerName = SortingLayer;
			item.particleSystem.renderer.sortingOrder = SortingOrder;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}
}
