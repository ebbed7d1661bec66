/*
 * Shows or hides a timeline panel object; on Awake it marks the list as empty and starts hidden.
 */
using UnityEngine;

public class TimeLinePanelController : MonoBehaviour {

    [SerializeField] GameObject panel;
    [SerializeField] TimeLineListController listController;

	void Awake () {
        listController.ShowOrHideEmptyListTextHolder(true);
        Hide();
	}

    public void Show () {
        panel.SetActive(true);
    }
    public void Hide () {
        panel.SetActive(false);
    }
}
