/*
 * Shifts this object's material render queue by AddQueue on start, or a Projector's material after
 * 0.1 seconds when no Renderer exists.
 */
using UnityEngine;

public class ExplosionsShaderQueue : MonoBehaviour {
	
	Renderer rend;
	public int AddQueue = 1;

	// Use this for initialization
	void Start ()
	{
		rend = GetComponent<Renderer>();
		if (rend != null)
		{
			// shift renderQueue by AddQueue
			rend.sharedMaterial.renderQueue += AddQueue;
		}
		else
		{
				Invoke ("SetProjectorQueue", 0.1f);
		}
	}
		
	void SetProjectorQueue()
	{
		GetComponent<Projector>().material.renderQueue += AddQueue;
	}

	void OnDisable ()
	{
		if (rend != null)
		{
			// A queue of -1 makes Unity use the shader's own queue.
			rend.sharedMaterial.renderQueue = -1;
		}
	}
}
