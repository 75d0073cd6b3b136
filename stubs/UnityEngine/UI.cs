// Stand-in for the Unity engine API (UnityEngine.UI, UnityEngine.Events): the widgets' state and their events;
// nothing is drawn. A click is the host's tap on an active, interactable button.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction();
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
}

namespace UnityEngine.UI {
	public class Selectable : MonoBehaviour {
		public bool interactable = true;
	}

	public class Button : Selectable {
		public UnityEvent onClick = new UnityEvent();
	}
}
