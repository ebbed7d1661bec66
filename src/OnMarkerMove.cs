/*
 * A serializable UnityEvent that passes a MovableMarker and a Vector2 to its listeners.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class OnMarkerMove : UnityEvent<MovableMarker, Vector2>
{}
