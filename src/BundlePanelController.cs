/*
 * Holds a bundle panel's toggle, bundle object and background image behind plain getters and
 * setters; SetToggleValue writes straight to the toggle's isOn, so toggleButton must be assigned
 * before it is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class BundlePanelController : MonoBehaviour
{
    public Toggle toggleButton;
    public GameObject BundleObject;
    public Image backgroundImage;

    public Image GetImageProperty()
    {
        return backgroundImage;
    }

    public GameObject GetBundleObject()
    {
        return BundleObject;
    }

    public Toggle GetToggleButton()
    {
        return toggleButton;
    }

    public void SetToggleValue(bool isChecked)
    {
        toggleButton.isOn = isChecked;
    }

    public void SetBundleObject(GameObject obj)
    {
        BundleObject = obj;
    }

    public void SetBackgroundImage(Image inp)
    {
        backgroundImage = inp;
    }
}
