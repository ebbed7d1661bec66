/*
 * A serializable camera preset. SetCameraSettings applies clear flags and background colour, and
 * on request adds a new component of each listed type to the camera's object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class CameraSettings
{
    public CameraClearFlags ClearFlags = CameraClearFlags.SolidColor;
    public Color Background = Color.clear;

    public List<Component> CameraComponents = new List<Component>();

    public void SetCameraSettings(Camera camera, bool addComponents = false)
    {
        camera.clearFlags = ClearFlags;
        camera.backgroundColor = Background;

        if (addComponents)
        {
            foreach (Component component in CameraComponents)
                camera.gameObject.AddComponent(component.GetType());
        }
    }
}
