/*
 * Reports this panel's level number to the MobileMenuManager on the GUI object whenever the panel
 * is pressed or released.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EGTouchPanel : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
	public int myLevel = 0;
	MobileMenuManager menuManager;
	
	void Start ()
	{
		menuManager = GameObject.Find ("GUI").GetComponent<MobileMenuManager> ();
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		menuManager.touchedLevel = myLevel;
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		menuManager.touchedLevel = myLevel;
	}
}
