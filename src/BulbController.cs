using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A light bulb of the light cube; a click selects it.
/// </summary>
public class BulbController : MonoBehaviour, IPointerClickHandler
{
    public LightCubeMovement LightCube;
    public bool Selected;

    public void OnPointerClick(PointerEventData eventData)
    {
        LightCube.SelectNewLight(this, true);
    }
}
