using System;
using UnityEngine;

namespace EvacGameHost {
	public static partial class Assets {
		/// <summary>The levels' prefabs: the threats registry and the fire the error manager spawns on a death scene.</summary>
		private static UnityEngine.Object BuildLevelAsset(string path, Type type) {
			switch (path) {
				case "Prefabs/ThreatsManager":
					return Scenes.Make("ThreatsManager", null, true, typeof(ThreatsManager));
				case "Prefabs/GameOverFire":
					return BuildFire("GameOverFire");
			}
			return null;
		}

		/// <summary>A fire: Fire with its sound and the flame, sparks, cloud and light it finds under it.</summary>
		public static GameObject BuildFire(string name) {
			GameObject fire = Scenes.Make(name, null, false, typeof(AudioSource), typeof(BoxCollider));
			fire.GetComponent<AudioSource>().clip = new AudioClip();
			fire.GetComponent<BoxCollider>().isTrigger = true;
			foreach (string part in new[] { "Flame", "Sparks", "FireCloud" })
				Scenes.Make(part, fire.transform, true, typeof(ParticleSystem));
			Scenes.Make("Light", fire.transform, true, typeof(Light));
			fire.AddComponent<Fire>();
			fire.SetActive(true);
			return fire;
		}
	}
}
