/*
 * Keeps the first instance as a shared entry point and adds each notification as a new prefab copy
 * under List, filling its Title and Text children.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adds notifications (a title and a text) to the notification list.
/// </summary>
public class PushNotificationsController : MonoBehaviour
{
    public static PushNotificationsController Instance;

    public Transform List;
    public GameObject NotificationPrefab;

    void Awake()
    {
        // A later instance leaves Instance pointing at the first one.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void AddNotification(string title, string text)
    {
        Transform notification = Instantiate(NotificationPrefab, List, false).transform;
        notification.Find("Title").GetComponent<Text>().text = title;
        notification.Find("Text").GetComponent<Text>().text = text;
    }
}
