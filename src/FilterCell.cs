/*
 * Binds one filter's data to a list row. Init sets the name and hooks the toggle, whose changes
 * install or remove the filter by name through CameraFilterController and, when the panel allows
 * it, record the change with ActionsController. Clicking the row asks the panel to show the
 * filter's settings.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One filter in the panel: its toggle installs or removes the filter, recording the change.
/// </summary>
public class FilterCell : MonoBehaviour
{
    public Text NameText;
    public Toggle installedToggle;
    public FilterData Data;
    private FilterPanelController panel;

    public void Init(FilterData data, FilterPanelController panel)
    {
        Data = data;
        this.panel = panel;
        NameText.text = data.displayName;
        // The listener is added after the name is set, and only once per Init.
        installedToggle.onValueChanged.AddListener(OnInstalledChanged);
    }

    void OnInstalledChanged(bool installed)
    {
        if (installed)
        {
            CameraFilterController.sharedInstance.installFilter(Data.name);
            // With IsNeedAddAction false the filter still changes; only no undo entry is made.
            if (panel.IsNeedAddAction)
                ActionsController.Instance.InstalFilter(Data.name);
        }
        else
        {
            CameraFilterController.sharedInstance.deinstallFilter(Data.name);
            if (panel.IsNeedAddAction)
                ActionsController.Instance.DeinstalFilter(Data);
        }
    }

    public void Select()
    {
        panel.SelectCell(this);
    }
}
