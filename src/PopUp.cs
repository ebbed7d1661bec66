using UnityEngine;

/// <summary>
/// A pop-up that shows itself for a while.
/// </summary>
public class PopUp : MonoBehaviour
{
    public void ShowPopUpForSeconds(int seconds)
    {
        gameObject.SetActive(true);
        Invoke("Hide", seconds);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
