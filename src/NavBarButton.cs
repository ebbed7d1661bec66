using UnityEngine;

/// <summary>
/// A tab of the nav bar and the panel it shows.
/// </summary>
public class NavBarButton : MonoBehaviour
{
    public NavBarController NavBar;
    public GameObject Panel;

    public void Click()
    {
        NavBar.Activate(this, true);
    }

    public void Show(bool on)
    {
        Panel.SetActive(on);
    }
}
