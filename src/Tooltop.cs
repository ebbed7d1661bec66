/*
 * Shows and hides this tooltip object and forwards pointer enter and exit to the Button above it,
 * so the button's hover state follows the tooltip.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class Tooltop : MonoBehaviour
{
	public void Hover(BaseEventData eventData)
	{
		// Hover does nothing while the parent's Button is not interactable, but Unhover always
		// hides the tooltip.
		if(this.gameObject.transform.parent.GetComponent<Button>().interactable){
			this.gameObject.GetComponentInParent<Button>().OnPointerEnter(new PointerEventData (EventSystem.current));
			this.gameObject.SetActive(true);
		}
	}

	public void Unhover(BaseEventData eventData)
	{
		this.gameObject.GetComponentInParent<Button>().OnPointerExit(new PointerEventData (EventSystem.current));
   		this.gameObject.SetActive(false);
	}
}
