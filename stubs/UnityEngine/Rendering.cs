// Stand-in for the Unity engine API (rendering: Camera, Light, Renderer and its kinds, Material, Mesh, LODGroup,
// ParticleSystem, RenderSettings, Rect): nothing is drawn. Each keeps the values set so that the code runs.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine {
	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public class Camera : Behaviour {
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public Rect pixelRect { get; set; } = new Rect(0f, 0f, Screen.width, Screen.height);
	}

	public class Light : Behaviour {
		public float intensity { get; set; } = 1f;
	}

	/// <summary>A material's named colours and textures, kept.</summary>
	public class Material : Object {
		private Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Color GetColor(string name) {
			return colors.TryGetValue(name, out Color color) ? color : new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string name, Color value) {
			colors[name] = value;
		}

		public void SetTexture(string name, Texture value) {
			textures[name] = value;
		}

		/// <summary>The main colour, "_Color".</summary>
		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		/// <summary>The main texture, "_MainTex".</summary>
		public Texture mainTexture {
			get { return textures.TryGetValue("_MainTex", out Texture texture) ? texture : null; }
			set { SetTexture("_MainTex", value); }
		}

		/// <summary>A copy with its own colours and textures, as Renderer.materials hands out.</summary>
		internal Material Copy() {
			var copy = (Material)MemberwiseClone();
			copy.colors = new Dictionary<string, Color>(colors);
			copy.textures = new Dictionary<string, Texture>(textures);
			copy.name = name + " (Instance)";
			return copy;
		}
	}

	public class Mesh : Object {
		public int blendShapeCount { get; set; }
	}

	public class Renderer : Component {
		private Material[] shared = { new Material() };
		private bool instanced;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial {
			get { return shared.Length > 0 ? shared[0] : null; }
		}

		public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;

		/// <summary>The renderer's own copy of its first material.</summary>
		public Material material {
			get {
				Material[] own = materials;
				return own.Length > 0 ? own[0] : null;
			}
		}

		/// <summary>The renderer's own copies of its materials, made on first use, as Unity does.</summary>
		public Material[] materials {
			get {
				if (!instanced) {
					shared = System.Array.ConvertAll(shared, m => m == null ? null : m.Copy());
					instanced = true;
				}
				return (Material[])shared.Clone();
			}
		}

		/// <summary>No mesh to measure: a box of the object's scale around its position.</summary>
		public Bounds bounds {
			get { return Bounds.Around(transform, Vector3.zero, Vector3.one); }
		}

		internal override void ResetEngineState(GameObject newOwner) {
			base.ResetEngineState(newOwner);
			instanced = false;
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class SkinnedMeshRenderer : Renderer {
		private Dictionary<int, float> blendShapeWeights = new Dictionary<int, float>();

		public Mesh sharedMesh { get; set; }

		/// <summary>Keeps the weight; nothing is deformed.</summary>
		public void SetBlendShapeWeight(int index, float value) {
			blendShapeWeights[index] = value;
		}

		internal override void ResetEngineState(GameObject newOwner) {
			base.ResetEngineState(newOwner);
			blendShapeWeights = new Dictionary<int, float>(blendShapeWeights);
		}
	}

	public class LODGroup : Component {
		private int forcedLevel = -1;

		public bool enabled { get; set; } = true;

		/// <summary>Keeps the level forced on (-1 for none); nothing is drawn either way.</summary>
		public void ForceLOD(int index) {
			forcedLevel = index;
		}
	}

	public class ParticleSystem : Component {
		public Color startColor { get; set; } = Color.white;
		public bool enableEmission { get; set; } = true;
	}

	public static class RenderSettings {
		public static float fogEndDistance { get; set; } = 300f;
	}
}
