// Stand-in for the Unity engine API (UnityEngine.Component, Behaviour, MonoBehaviour): components on a GameObject,
// the enabled flag with OnEnable/OnDisable, coroutines and Invoke timers run by StandInPlayer's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Component : Object {
		private GameObject owner;

		public GameObject gameObject {
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform {
			get { return owner.transform; }
		}

		public override string name {
			get { return owner.name; }
			set { owner.name = value; }
		}

		public string tag {
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		/// <summary>Sets the owner and clears the engine's bookkeeping (used on AddComponent and on Instantiate's copies).</summary>
		internal virtual void ResetEngineState(GameObject newOwner) {
			owner = newOwner;
			destroyed = false;
		}

		public bool CompareTag(string tag) {
			return owner.CompareTag(tag);
		}

		public T GetComponent<T>() {
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type) {
			return owner.GetComponent(type);
		}

		public Component GetComponent(string type) {
			return owner.GetComponent(type);
		}

		public T[] GetComponents<T>() {
			return owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() {
			return owner.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive) {
			return owner.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>() {
			return owner.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>() {
			return owner.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName) {
			owner.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value) {
			owner.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			owner.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component {
		private bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (value == isEnabled)
					return;
				isEnabled = value;
				if (gameObject != null && gameObject.activeInHierarchy && !gameObject.isAsset) {
					if (value)
						StandInPlayer.Activate(this);
					else
						StandInPlayer.Deactivate(this);
				}
			}
		}

		public bool isActiveAndEnabled {
			get { return isEnabled && gameObject != null && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, enableCalled;
		internal List<CoroutineRunner> coroutines = new List<CoroutineRunner>();
		internal List<InvokeTimer> invokes = new List<InvokeTimer>();

		internal override void ResetEngineState(GameObject newOwner) {
			base.ResetEngineState(newOwner);
			awoken = started = enableCalled = false;
			coroutines = new List<CoroutineRunner>();
			invokes = new List<InvokeTimer>();
		}

		public static void print(object message) {
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var runner = new CoroutineRunner(this, routine);
			coroutines.Add(runner);
			runner.Step();
			return runner.handle;
		}

		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value) {
			IEnumerator routine = StandInPlayer.InvokeMethod(this, methodName, value, out bool found) as IEnumerator;
			if (!found || routine == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			Coroutine handle = StartCoroutine(routine);
			if (handle != null)
				handle.methodName = methodName;
			return handle;
		}

		public void StopCoroutine(IEnumerator routine) {
			foreach (CoroutineRunner runner in coroutines.Where(r => r.routine == routine).ToList())
				runner.Stop();
		}

		public void StopCoroutine(Coroutine routine) {
			if (routine != null)
				routine.runner.Stop();
		}

		public void StopCoroutine(string methodName) {
			foreach (CoroutineRunner runner in coroutines.Where(r => r.handle.methodName == methodName).ToList())
				runner.Stop();
		}

		public void StopAllCoroutines() {
			foreach (CoroutineRunner runner in coroutines.ToList())
				runner.Stop();
		}

		public void Invoke(string methodName, float time) {
			invokes.Add(new InvokeTimer(methodName, Time.time + time, -1f));
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			invokes.Add(new InvokeTimer(methodName, Time.time + time, repeatRate));
		}

		public void CancelInvoke() {
			invokes.Clear();
		}

		public void CancelInvoke(string methodName) {
			invokes.RemoveAll(i => i.methodName == methodName);
		}

		public bool IsInvoking() {
			return invokes.Count > 0;
		}

		public bool IsInvoking(string methodName) {
			return invokes.Any(i => i.methodName == methodName);
		}
	}

	internal sealed class InvokeTimer {
		public readonly string methodName;
		public float dueTime;
		public readonly float repeatRate;

		public InvokeTimer(string methodName, float dueTime, float repeatRate) {
			this.methodName = methodName;
			this.dueTime = dueTime;
			this.repeatRate = repeatRate;
		}
	}
}
