using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Restarts the program by reloading the main scene.
/// </summary>
public class LogoutController : MonoBehaviour
{
    public void ResetScene()
    {
        SceneManager.LoadScene(0);
    }
}
