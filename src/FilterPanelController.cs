/*
 * Start makes one cell per filter from FilterDataContainer and keeps the cells for lookup by
 * filter name; each cell shares the container's FilterData object. Selecting a cell hands its data
 * to the settings view. Every cell reads IsNeedAddAction to decide whether toggling records an
 * undo step.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists a cell per filter and opens the selected filter's settings.
/// </summary>
public class FilterPanelController : MonoBehaviour
{
    public static FilterPanelController Instance;
    public bool IsNeedAddAction = true;
    public FilterSettingsController settingsController;
    public Transform CellsParent;
    public GameObject CellPrefab;
    private List<FilterCell> cells = new List<FilterCell>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Needs FilterSettingsContainer.Awake to have loaded the list first. The getter returns a
        // fresh list on each call, but it holds the same objects.
        foreach (FilterData data in FilterDataContainer.sharedInstance.fullFilterList)
        {
            GameObject cellObject = Instantiate(CellPrefab, CellsParent, false);
            cellObject.name = data.name;
            FilterCell cell = cellObject.GetComponent<FilterCell>();
            cell.Init(data, this);
            cells.Add(cell);
        }
    }

    public FilterCell GetCellWithFilter(string filterName)
    {
        // Returns null when no cell has that filter name.
        return cells.Find(cell => cell.Data.name == filterName);
    }

    public void SelectCell(FilterCell cell)
    {
        settingsController.Show(cell.Data);
    }
}
