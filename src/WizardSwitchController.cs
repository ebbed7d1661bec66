/*
 * Steps through a list of canvases as wizard pages. It brings the current page to the front and
 * shows Previous, Next, the filter settings and the final preview according to the page index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WizardSwitchController : MonoBehaviour {

	public GameObject FinalePreview;
    public GameObject FilterSettingsRect;

	public Button Next;
	public Button Previous;

	public List<GameObject> Canvases;

    private int _current;

	void Start () {
	    _current = 0;
	    Open(_current);
	}
	
	public void Open(int number)
	{
		// Making the canvas the last sibling draws it above the others. The toggles below read
		// _current, which NextEvent and PreviousEvent change before calling Open.
		Canvases[number].transform.SetAsLastSibling();

	    if (_current == 0)
	    {
	        Previous.gameObject.SetActive(false);
	    }
	    else
	    {
	        Previous.gameObject.SetActive(true);
	    }

        // The filter settings are shown on page 1 alone.
        if (_current == 1)
        {
            FilterSettingsRect.SetActive(true);
        }
        else
        {
            FilterSettingsRect.SetActive(false);
        }

        if (_current == Canvases.Count - 1)
	    {
            // next button don't need
	        Next.gameObject.SetActive(false);

			FinalePreview.SetActive(true);
	    }
	    else
	    {
	        Next.gameObject.SetActive(true);
			FinalePreview.SetActive(false);
		}
	}

	public void NextEvent()
	{
		Open(_current += 1);
	}

	public void PreviousEvent()
	{
		Open(_current -= 1);
	}
}
