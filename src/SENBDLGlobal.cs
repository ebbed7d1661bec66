/*
 * Holds shared rotation, main cube and time scale values in static fields.
 */
using UnityEngine;

public static class SENBDLGlobal {
	public static Quaternion sphereOfCubesRotation;
	public static SENBDLMainCube mainCube;
	public static float timeScale;
}
