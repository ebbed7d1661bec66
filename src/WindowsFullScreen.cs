/*
 * Offers a SetFullScreen call that only logs a message.
 */
using UnityEngine;

public class WindowsFullScreen : MonoBehaviour {

      public void SetFullScreen()
        {
              Debug.Log("Function SetFullScreen Can Be Used Only For Windows Standalone");
        }
}
