/*
 * A serializable UnityEvent carrying a MovieTexture, so listeners can be assigned in the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class MovieTextureChangedEvent : UnityEvent<MovieTexture>
{

}
