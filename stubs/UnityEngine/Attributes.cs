// Stand-in for the Unity engine API (inspector attributes): markers only, nothing reads them but RequireComponent.
using System;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)]
	public sealed class SerializeField : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0, m_Type1, m_Type2;

		public RequireComponent(Type requiredComponent) {
			m_Type0 = requiredComponent;
		}
	}
}
