/*
 * SelectNewLight moves the selection and updates every bulb's Selected flag; for user clicks it
 * also records the old and new bulb for undo.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one of the light cube's bulbs selected.
/// </summary>
public class LightCubeMovement : MonoBehaviour
{
    public List<BulbController> Bulbs = new List<BulbController>();
    public BulbController ActiveLight;

    void Start()
    {
        // The first selection records no action. With no preset light, Bulbs must not be empty.
        SelectNewLight(ActiveLight != null ? ActiveLight : Bulbs[0], false);
    }

    public void SelectNewLight(BulbController bulb, bool addAction)
    {
        if (addAction && bulb != ActiveLight)
            ActionsController.Instance.ChangeActiveLight(this, ActiveLight, bulb);
        ActiveLight = bulb;
        // Exactly the chosen bulb ends up selected, provided it is in Bulbs.
        foreach (BulbController b in Bulbs)
            b.Selected = b == bulb;
    }
}
