using UnityEngine;

public class MobileMenu : MonoBehaviour {

	private CanvasGroup canvasGroup;
	private bool opened;

	public bool IsOpen{
		get {
			return this.opened;
		}
		// Setting this also activates or deactivates the whole GameObject, so Update stops running
		// while the menu is closed.
		set {
			if (value) {
				gameObject.SetActive (true);
			} else {
				gameObject.SetActive (false);
			}
			this.opened = value;
		}
	}

	void Awake(){
		canvasGroup = GetComponent<CanvasGroup> ();
	}

	void Update () {
		bool s = opened;
		// Each frame, input and raycast blocking follow the open flag; this needs a CanvasGroup on
		// the same object.
		canvasGroup.interactable =  s;
		canvasGroup.blocksRaycasts = s;
	}
}
