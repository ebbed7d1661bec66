using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of tab buttons; only the current button's panel shows.
/// </summary>
public class NavBarController : MonoBehaviour
{
    public List<NavBarButton> Buttons = new List<NavBarButton>();
    public NavBarButton Current;

    void Start()
    {
        Activate(Current != null ? Current : Buttons[0], false);
    }

    public void Activate(NavBarButton button, bool addAction)
    {
        if (addAction && button != Current)
            ActionsController.Instance.ChangeNavBarButton(this, Current, button);
        Current = button;
        foreach (NavBarButton b in Buttons)
            b.Show(b == Current);
    }
}
