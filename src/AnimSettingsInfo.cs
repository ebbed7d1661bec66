/*
 * Holds a snapshot of slider, logo, camera and background settings as public fields. In the code
 * here, AnimationSettingsController.GetCurrentAnimSettings creates an instance with new and fills
 * only the three background fields, so every other field keeps its default.
 */
using UnityEngine;

#region AnimSettingsInfo
public class AnimSettingsInfo : MonoBehaviour
{
    public SliderInfo SpeedSlider;
    public SliderInfo CameraRotationSlider;
   
    //Real-time Animation settings:
    public float LogoSizeX;
    public float LogoSizeY;
    public float LogoSizeZ;
    
    public SliderInfo LogoRotationSliderX;
    public SliderInfo LogoRotationSliderY;
    public SliderInfo LogoRotationSliderZ;
    public Vector3 LogoRotationDisplacement;

    public SliderInfo CameraZoomSlider;
    public SliderInfo IntervalBefore;
    public SliderInfo IntervalAfter;
    public SliderInfo Logo3Dim;
    public Color Logo3DimColor;
    public float Logo3DimRotationX;
    public float Logo3DimRotationY;
    public float Logo3DimRotationZ;

    //parameters of background
    public Vector3 CameraPosition;
    public Vector3 CameraRotation;
    public Color CameraColor;

    //3Dlogo 2.4 additional parameters
    public Color LogoCurrentColor;
    
}
#endregion AnimSettingsInfo
