// Stand-in for the Unity engine API (UnityEngine.Transform): the object hierarchy and its position, rotation and
// scale, local and world, with the maths the game relies on.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Keeps each object's parent, children and local position, rotation and scale; world values
	/// are worked out on every read by walking up the parents, and setting them converts back
	/// through the parent's inverse. Reparenting tells the player to activate or deactivate the
	/// components of each object whose active-in-hierarchy state changed.
	/// </summary>
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		/// <summary>
		/// These three are plain public fields here, unlike Unity's properties, so one axis can be
		/// assigned on its own (transform.localPosition.x = 1), which doesn't compile against
		/// Unity.
		/// </summary>
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root {
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		public IEnumerator GetEnumerator() {
			return children.ToList().GetEnumerator();
		}

		public void SetParent(Transform newParent) {
			SetParent(newParent, true);
		}

		public void SetParent(Transform newParent, bool worldPositionStays) {
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			List<GameObject> subtree = gameObject.Subtree().ToList();
			Dictionary<GameObject, bool> before = subtree.ToDictionary(go => go, go => go.activeInHierarchy);
			Detach();
			parentTransform = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
				gameObject.sceneHandle = newParent.gameObject.sceneHandle;
			}
			// Only position and rotation are kept: localScale is left as it was, unlike Unity,
			// which also changes the local scale so that the world scale stays the same.
			if (worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
			}
			foreach (GameObject go in subtree) {
				if (go.activeInHierarchy == before[go])
					continue;
				foreach (Component component in go.components.ToList()) {
					if (go.activeInHierarchy)
						StandInPlayer.Activate(component);
					else
						StandInPlayer.Deactivate(component);
				}
			}
		}

		/// <summary>Takes another transform's values, parent and children (when a RectTransform replaces a Transform).</summary>
		internal void TakePlaceOf(Transform old) {
			localPosition = old.localPosition;
			localRotation = old.localRotation;
			localScale = old.localScale;
			parentTransform = old.parentTransform;
			if (parentTransform != null)
				parentTransform.children[parentTransform.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (Transform child in children)
				child.parentTransform = this;
			old.children.Clear();
			old.parentTransform = null;
		}

		internal void Detach() {
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = null;
		}

		/// <summary>Finds a child by name, or a descendant by a path of names separated by '/'.</summary>
		public Transform Find(string name) {
			Transform current = this;
			foreach (string part in name.Split('/')) {
				current = current.children.FirstOrDefault(c => c.gameObject.name == part && !c.destroyed);
				if (current == null)
					return null;
			}
			return current;
		}

		/// <summary>The older name of Find, still called by the game.</summary>
		public Transform FindChild(string name) {
			return Find(name);
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right {
			get { return rotation * Vector3.right; }
		}

		public Vector3 up {
			get { return rotation * Vector3.up; }
		}

		public Vector3 TransformPoint(Vector3 point) {
			Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			Vector3 unrotated = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(Divide(unrotated.x, localScale.x), Divide(unrotated.y, localScale.y), Divide(unrotated.z, localScale.z));
		}

		private static float Divide(float value, float scale) {
			return scale == 0f ? 0f : value / scale;
		}

		public Vector3 TransformDirection(Vector3 direction) {
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction) {
			return Quaternion.Inverse(rotation) * direction;
		}

		public void LookAt(Transform target) {
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition) {
			Vector3 direction = worldPosition - position;
			if (direction != Vector3.zero)
				rotation = Quaternion.LookRotation(direction);
		}

		public void Rotate(Vector3 eulers) {
			Rotate(eulers, Space.Self);
		}

		public void Rotate(Vector3 eulers, Space relativeTo) {
			ApplyRotation(Quaternion.Euler(eulers), relativeTo);
		}

		private void ApplyRotation(Quaternion delta, Space relativeTo) {
			if (relativeTo == Space.Self)
				localRotation = localRotation * delta;
			else
				rotation = delta * rotation;
		}

		public void Rotate(float x, float y, float z) {
			Rotate(new Vector3(x, y, z), Space.Self);
		}

		public void Rotate(float x, float y, float z, Space relativeTo) {
			Rotate(new Vector3(x, y, z), relativeTo);
		}

		public void Rotate(Vector3 axis, float angle) {
			Rotate(axis, angle, Space.Self);
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo) {
			ApplyRotation(Quaternion.AngleAxis(angle, axis), relativeTo);
		}

		public void Translate(Vector3 translation) {
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo) {
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}

		public void Translate(float x, float y, float z) {
			Translate(new Vector3(x, y, z), Space.Self);
		}

		public void Translate(float x, float y, float z, Space relativeTo) {
			Translate(new Vector3(x, y, z), relativeTo);
		}
	}
}
