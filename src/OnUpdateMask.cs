/*
 * A serializable UnityEvent that passes two doubles and a Vector3 to its listeners.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class OnUpdateMask : UnityEvent<double, double, Vector3> {}
