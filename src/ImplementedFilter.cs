/*
 * Switches a script and a blend camera's GameObject on or off together, skipping whichever is
 * unset.
 */
using UnityEngine;
public class ImplementedFilter {
	public MonoBehaviour script;
	public Camera blendCamera;
	public ImplementedFilter() {}
	public void Enable (bool isEnable){
		if(script!=null){
			script.enabled = isEnable;
		}
		if(blendCamera!=null){
			blendCamera.gameObject.SetActive(isEnable);
		}
	}
}
