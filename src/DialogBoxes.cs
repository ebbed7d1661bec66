/*
 * Keeps the last-woken instance in a static field, so that static calls can fill a box's Title and
 * Message texts and then show it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the error and info message boxes.
/// </summary>
public class DialogBoxes : MonoBehaviour
{
    /// <summary>
    /// Null until Awake runs, so CallErrorBox and CallInfoBox need an awake DialogBoxes first.
    /// </summary>
    static DialogBoxes instance;

    public GameObject ErrorBox;
    public GameObject InfoBox;

    void Awake()
    {
        instance = this;
    }

    public static void CallErrorBox(string title, string message)
    {
        Show(instance.ErrorBox, title, message);
    }

    public static void CallInfoBox(string title, string message)
    {
        Show(instance.InfoBox, title, message);
    }

    static void Show(GameObject box, string title, string message)
    {
        box.transform.Find("Title").GetComponent<Text>().text = title;
        box.transform.Find("Message").GetComponent<Text>().text = message;
        box.SetActive(true);
    }
}
