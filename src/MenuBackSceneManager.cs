using UnityEngine;

/// <summary>
/// The 3D scene behind the main menu ("Scene"): its objects are the children of this object. Hide
/// switches them off while a full-screen menu covers them and Show brings them back; this object
/// stays active so that it can still be found.
/// </summary>
public class MenuBackSceneManager : MonoBehaviour {

	/// <summary>
	/// Shows the background scene.
	/// </summary>
	public void Show () {
		SetChildrenActive(true);
	}

	/// <summary>
	/// Hides the background scene.
	/// </summary>
	public void Hide () {
		SetChildrenActive(false);
	}

	private void SetChildrenActive (bool active) {
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.SetActive(active);
		}
	}
}
