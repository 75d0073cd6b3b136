// Stand-in for the Unity engine API (UnityEngine.GameObject): named objects in a hierarchy holding components,
// activation with the Awake/OnEnable/OnDisable calls it brings, Find by name or path, tags and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal int sceneHandle;
		internal bool isAsset;
		private bool active;
		private Transform ownTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) : this(name, true) {
		}

		public GameObject(string name, params Type[] components) : this(name, true) {
			foreach (Type type in components)
				AddComponent(type);
		}

		internal GameObject(string name, bool active) {
			this.name = name;
			this.active = active;
			ownTransform = new Transform();
			ownTransform.gameObject = this;
			components.Add(ownTransform);
			StandInPlayer.Register(this);
		}

		public Transform transform {
			get { return ownTransform; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && !destroyed && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if (value == active)
				return;
			List<GameObject> subtree = Subtree().ToList();
			Dictionary<GameObject, bool> before = subtree.ToDictionary(go => go, go => go.activeInHierarchy);
			active = value;
			StandInPlayer.SuspendActivation();
			try {
				foreach (GameObject go in subtree) {
					bool now = go.activeInHierarchy;
					if (now == before[go])
						continue;
					foreach (Component component in go.components.ToList()) {
						if (now)
							StandInPlayer.Activate(component);
						else
							StandInPlayer.Deactivate(component);
					}
				}
			} finally {
				StandInPlayer.ResumeActivation();
			}
		}

		internal IEnumerable<GameObject> Subtree() {
			yield return this;
			foreach (Transform child in ownTransform.children.ToList())
				foreach (GameObject go in child.gameObject.Subtree())
					yield return go;
		}

		/// <summary>
		/// Any string is compared as it is in this stub, while Unity reports an error for a tag
		/// that is not defined.
		/// </summary>
		public bool CompareTag(string tag) {
			return this.tag == tag;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType) {
			if (componentType == typeof(RectTransform))
				return UseRectTransform();
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.ResetEngineState(this);
			AttachComponent(component);
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type type in new[] { required.m_Type0, required.m_Type1, required.m_Type2 })
					if (type != null && GetComponent(type) == null)
						AddComponent(type);
			if (activeInHierarchy)
				StandInPlayer.Activate(component);
			return component;
		}

		/// <summary>Puts a RectTransform in the Transform's place, in the same place in the hierarchy, as a UI object has.</summary>
		internal RectTransform UseRectTransform() {
			if (ownTransform is RectTransform existing)
				return existing;
			var rectTransform = new RectTransform();
			rectTransform.gameObject = this;
			rectTransform.TakePlaceOf(ownTransform);
			components[components.IndexOf(ownTransform)] = rectTransform;
			ownTransform.destroyed = true;
			ownTransform = rectTransform;
			return rectTransform;
		}

		internal void AttachComponent(Component component) {
			components.Add(component);
		}

		public T GetComponent<T>() {
			return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
		}

		public Component GetComponent(Type type) {
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public Component GetComponent(string type) {
			return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
		}

		public T[] GetComponents<T>() {
			return components.Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>() {
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive) {
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() {
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			return Subtree().Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToArray();
		}

		/// <summary>
		/// Inactive objects are searched too in this stub, while Unity's GetComponentInParent only
		/// returns components on active objects.
		/// </summary>
		public T GetComponentInParent<T>() {
			for (Transform t = ownTransform; t != null; t = t.parent) {
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		public void SendMessage(string methodName) {
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value) {
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			bool received = false;
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
				received |= StandInPlayer.CallMessage(behaviour, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>Finds an active object by name, or by a path of names separated by '/'.</summary>
		public static GameObject Find(string name) {
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject root in StandInPlayer.LiveObjects.Where(go => go.transform.parent == null && go.activeInHierarchy)) {
				if (parts.Length > 1) {
					if (root.name == parts[0]) {
						Transform found = root.transform.Find(string.Join("/", parts.Skip(1)));
						if (found != null && found.gameObject.activeInHierarchy)
							return found.gameObject;
					}
					continue;
				}
				GameObject match = root.Subtree().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
				if (match != null)
					return match;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject FindWithTag(string tag) {
			return FindGameObjectWithTag(tag);
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, and null from
		/// FindGameObjectWithTag, unlike Unity, which throws a UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return StandInPlayer.LiveObjects.Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}
}
