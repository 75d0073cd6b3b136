// Stand-in for the Unity engine API (Resources, TextAsset and the art assets): text assets are read from the
// resources folder; prefabs come from the host's asset builder, which also names what LoadAll lists besides the files;
// missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public class TextAsset : Object {
		public string text { get; internal set; }
	}

	/// <summary>Blank placeholder: no sound data.</summary>
	public class AudioClip : Object {
		public float length { get; internal set; }
	}

	/// <summary>Blank placeholder: no pixels.</summary>
	public class Texture : Object {
	}

	public class Texture2D : Texture {
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	/// <summary>Blank placeholder: no pixels.</summary>
	public class Sprite : Object {
		/// <summary>A sprite of the texture's rect: blank, as the texture is.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { name = texture == null ? string.Empty : texture.name };
		}
	}

	public static class Resources {
		private static readonly string[] textExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv" };
		private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void ClearCache() {
			cache.Clear();
		}

		public static Object Load(string path) {
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object {
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance) {
			string key = systemTypeInstance.Name + ":" + path;
			if (cache.TryGetValue(key, out Object cached))
				return cached;
			Object asset = ReadTextAsset(path, systemTypeInstance) ?? StandInPlayer.LoadAsset(path, systemTypeInstance) ?? Placeholder(path, systemTypeInstance);
			if (asset != null) {
				if (asset.name.Length == 0)
					asset.name = Path.GetFileName(path);
				cache[key] = asset;
			}
			return asset;
		}

		public static T[] LoadAll<T>(string path) where T : Object {
			return LoadAll(path, typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] LoadAll(string path) {
			return LoadAll(path, typeof(Object));
		}

		private static Object[] LoadAll(string path, Type type) {
			string folder = Path.Combine(StandInPlayer.ResourcesPath, path);
			string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
			return files.Select(f => Path.GetFileNameWithoutExtension(f)).Concat(StandInPlayer.AssetNames?.Invoke(path) ?? new string[0]).Distinct().OrderBy(n => n, StringComparer.Ordinal)
				.Select(n => Load(path + "/" + n, type)).Where(a => a != null).ToArray();
		}

		private static Object ReadTextAsset(string path, Type type) {
			if (!type.IsAssignableFrom(typeof(TextAsset)))
				return null;
			string folder = Path.Combine(StandInPlayer.ResourcesPath, Path.GetDirectoryName(path) ?? string.Empty);
			string file = textExtensions.Select(e => Path.Combine(folder, Path.GetFileName(path) + e)).FirstOrDefault(File.Exists);
			return file == null ? null : new TextAsset { text = File.ReadAllText(file), name = Path.GetFileName(path) };
		}

		private static Object Placeholder(string path, Type type) {
			if (type == typeof(AudioClip) || type == typeof(Sprite) || type == typeof(Texture2D))
				return (Object)Activator.CreateInstance(type);
			return null;
		}
	}
}
