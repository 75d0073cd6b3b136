// Stand-in for the Unity engine API (UnityEngine.EventSystems): the scene's event system, which keeps the selected
// UI object, and the pointer handler interfaces. No pointer moves by itself: the host selects what it taps.
namespace UnityEngine.EventSystems {
	/// <summary>The scene's event system; the one enabled last is current.</summary>
	public class EventSystem : MonoBehaviour {
		private GameObject selected;

		public static EventSystem current { get; set; }

		/// <summary>The UI object last selected (clicked), or null.</summary>
		public GameObject currentSelectedGameObject {
			get { return selected; }
		}

		public void SetSelectedGameObject(GameObject selected) {
			this.selected = selected;
		}

		private void OnEnable() {
			current = this;
		}

		private void OnDisable() {
			if (current == this)
				current = null;
		}
	}

	/// <summary>A press or release of the pointer; the handlers here don't read it.</summary>
	public class PointerEventData {
		public PointerEventData(EventSystem eventSystem) {
		}
	}

	public interface IPointerDownHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler {
		void OnPointerUp(PointerEventData eventData);
	}
}
