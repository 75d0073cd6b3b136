// Stand-in for the Unity engine API (UnityEngine.UI, UnityEngine.Events, RectTransform): the widgets' state and
// their events; nothing is drawn. A click is the host's tap on an active, interactable button. UI components bring
// a RectTransform, which takes the Transform's place on their object.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent {
		private readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) {
			calls.Add(call);
		}

		public int GetPersistentEventCount() {
			return calls.Count;
		}

		/// <summary>The name of the method the listener calls (what the inspector shows).</summary>
		public string GetPersistentMethodName(int index) {
			return calls[index].Method.Name;
		}

		public void Invoke() {
			foreach (UnityAction call in calls.ToList())
				call();
		}
	}

	public class UnityEvent<T0> {
		private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) {
			calls.Add(call);
		}

		public int GetPersistentEventCount() {
			return calls.Count;
		}

		/// <summary>The name of the method the listener calls (what the inspector shows).</summary>
		public string GetPersistentMethodName(int index) {
			return calls[index].Method.Name;
		}

		public void Invoke(T0 arg0) {
			foreach (UnityAction<T0> call in calls.ToList())
				call(arg0);
		}
	}
}

namespace UnityEngine {
	/// <summary>
	/// A UI object's transform. Its anchored position is the local position's x and y (anchors at the parent's
	/// centre, pivot at its own centre).
	/// </summary>
	public sealed class RectTransform : Transform {
		private Vector2 size;

		public Vector2 anchoredPosition {
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector2 sizeDelta {
			get { return size; }
			set { size = value; }
		}

		/// <summary>The lower left corner's offset; setting it moves that corner and keeps the upper right one.</summary>
		public Vector2 offsetMin {
			get { return anchoredPosition - size * 0.5f; }
			set {
				Vector2 shift = value - offsetMin;
				size = size - shift;
				anchoredPosition = anchoredPosition + shift * 0.5f;
			}
		}

		internal void CopyLayout(RectTransform from) {
			size = from.size;
		}
	}

	public sealed class CanvasGroup : Behaviour {
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.UI {
	/// <summary>Base of the drawn widgets: they keep a colour.</summary>
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : MonoBehaviour {
		public Color color = Color.white;

		public RectTransform rectTransform {
			get { return transform as RectTransform; }
		}
	}

	public class Text : Graphic {
		public string text = string.Empty;
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : MonoBehaviour {
		public bool interactable = true;
	}

	public class Button : Selectable {
		public UnityEvent onClick = new UnityEvent();
	}

	/// <summary>Setting isOn to a new value calls onValueChanged, as a click on the toggle does.</summary>
	public class Toggle : Selectable {
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
		private bool on = true;

		public bool isOn {
			get { return on; }
			set {
				if (value == on)
					return;
				on = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	/// <summary>Keeps the value set; a new value calls onValueChanged, as dragging the slider does.</summary>
	public class Slider : Selectable {
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		private float current;

		public float value {
			get { return current; }
			set {
				if (value == current)
					return;
				current = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Scrollbar : Selectable {
		public float value;
	}

	public class InputField : Selectable {
		public string text = string.Empty;
	}

	/// <summary>A list of text options; the caption shows the chosen one's text.</summary>
	public class Dropdown : Selectable {
		public class OptionData {
			public string text;

			public OptionData(string text) {
				this.text = text;
			}
		}

		/// <summary>The Text that shows the chosen option (an inspector field).</summary>
		public Text captionText;
		private List<OptionData> optionList = new List<OptionData>();
		private int chosen;

		public List<OptionData> options {
			get { return optionList; }
			set { optionList = value; RefreshCaption(); }
		}

		public int value {
			get { return chosen; }
			set {
				chosen = Mathf.Clamp(value, 0, Mathf.Max(optionList.Count - 1, 0));
				RefreshCaption();
			}
		}

		public void ClearOptions() {
			optionList.Clear();
			chosen = 0;
			RefreshCaption();
		}

		public void AddOptions(List<string> options) {
			optionList.AddRange(options.Select(o => new OptionData(o)));
			RefreshCaption();
		}

		private void RefreshCaption() {
			if (captionText != null)
				captionText.text = chosen < optionList.Count ? optionList[chosen].text : string.Empty;
		}
	}
}
