// Stand-in for the Unity engine API (UnityEngine.Object): engine objects with Unity's "destroyed equals null" rule,
// Instantiate (clones objects with their components), Destroy, DontDestroyOnLoad and FindObject(s)OfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		private string objectName = string.Empty;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return !IsNull(o);
		}

		private static bool IsNull(Object o) {
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public override bool Equals(object other) {
			if (other is Object o)
				return this == o;
			return other == null && destroyed;
		}

		public override int GetHashCode() {
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		public static Object Instantiate(Object original) {
			return CloneObject(original, null, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return CloneObject(original, position, rotation, null);
		}

		public static Object Instantiate(Object original, Transform parent) {
			return CloneObject(original, null, null, parent);
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)CloneObject(original, null, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)CloneObject(original, position, rotation, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			return (T)CloneObject(original, null, null, parent);
		}

		private static Object CloneObject(Object original, Vector3? position, Quaternion? rotation, Transform parent) {
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceObject = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceObject == null) {
				// Any object that is neither a GameObject nor a Component gets a shallow
				// field-by-field copy, so its reference fields stay shared with the original;
				// Unity instead copies the object's serialized data.
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			StandInPlayer.SuspendActivation();
			GameObject clone;
			try {
				clone = CloneHierarchy(sourceObject, parent, map);
				clone.name = sourceObject.name + "(Clone)";
				foreach (Object copied in map.Values.ToList())
					if (copied is Component component && !(component is Transform))
						RemapReferences(component, map);
				if (position.HasValue)
					clone.transform.position = position.Value;
				if (rotation.HasValue)
					clone.transform.rotation = rotation.Value;
			} finally {
				StandInPlayer.ResumeActivation();
			}
			return original is Component ? map[original] : clone;
		}

		private static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name, source.activeSelf);
			map[source] = copy;
			copy.tag = source.tag;
			copy.layer = source.layer;
			if (source.transform is RectTransform sourceRect)
				copy.UseRectTransform().CopyLayout(sourceRect);
			Transform from = source.transform, to = copy.transform;
			map[from] = to;
			to.SetParent(parent, false);
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			foreach (Component component in source.components) {
				if (component is Transform)
					continue;
				// Every field is copied as it stands, so lists and other reference fields stay
				// shared with the original; RemapReferences later replaces only engine objects and
				// arrays of them. Unity instead copies only serialized fields and gives the clone
				// its own collections.
				Component componentCopy = (Component)component.MemberwiseClone();
				componentCopy.ResetEngineState(copy);
				copy.AttachComponent(componentCopy);
				map[component] = componentCopy;
				if (copy.activeInHierarchy)
					StandInPlayer.Activate(componentCopy);
			}
			foreach (Transform child in from.children.ToList())
				CloneHierarchy(child.gameObject, to, map);
			return copy;
		}

		/// <summary>Points the clone's references to objects of the copied hierarchy at their copies, as Unity does.</summary>
		private static void RemapReferences(Component component, Dictionary<Object, Object> map) {
			for (Type type = component.GetType(); type != null && type != typeof(Component); type = type.BaseType) {
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = field.GetValue(component);
					if (value is Object reference && map.TryGetValue(reference, out Object copy)) {
						field.SetValue(component, copy);
					} else if (value is Array array && typeof(Object).IsAssignableFrom(field.FieldType.GetElementType())) {
						Array arrayCopy = (Array)array.Clone();
						for (int i = 0; i < arrayCopy.Length; i++)
							if (arrayCopy.GetValue(i) is Object item && map.TryGetValue(item, out Object itemCopy))
								arrayCopy.SetValue(itemCopy, i);
						field.SetValue(component, arrayCopy);
					}
				}
			}
		}

		public static void Destroy(Object obj) {
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t) {
			if (obj == null)
				return;
			StandInPlayer.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) {
			if (obj == null)
				return;
			StandInPlayer.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// An object below a parent moves its whole root hierarchy into the kept scene, while
			// Unity only does this for root objects and logs a warning for others.
			if (go != null)
				go.transform.root.gameObject.sceneHandle = StandInPlayer.DontDestroyOnLoadScene;
		}

		public static T FindObjectOfType<T>() where T : Object {
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type) {
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach (GameObject go in StandInPlayer.LiveObjects) {
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component component in go.components)
					if (type.IsInstanceOfType(component))
						found.Add(component);
			}
			// As the engine: an array of the type asked for, which callers cast to that type's array.
			Object[] result = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
			found.CopyTo(result);
			return result;
		}
	}
}
