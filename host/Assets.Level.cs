using System;
using UnityEngine;

namespace EvacGameHost {
	public static partial class Assets {
		/// <summary>
		/// The levels' prefabs: the threats registry, the fire the error managers spawn on a death scene and the
		/// debris that falls in front of a door or off a broken wing.
		/// </summary>
		private static UnityEngine.Object BuildLevelAsset(string path, Type type) {
			switch (path) {
				case "Prefabs/ThreatsManager":
					return Scenes.Make("ThreatsManager", null, true, typeof(ThreatsManager));
				case "Prefabs/GameOverFire":
					return BuildFire("GameOverFire");
				case "Prefabs/Debris":
					return Scenes.Make("Debris", null, true, typeof(Animator), typeof(BoxCollider));
			}
			return null;
		}

		/// <summary>A fire: Fire with its sound and the flame, sparks, cloud and light it finds under it.</summary>
		private static GameObject BuildFire(string name) {
			GameObject fire = Scenes.Make(name, null, true, typeof(AudioSource), typeof(BoxCollider));
			fire.GetComponent<AudioSource>().clip = new AudioClip { name = name };
			fire.GetComponent<BoxCollider>().isTrigger = true;
			foreach (string part in new[] { "Flame", "Sparks", "FireCloud" })
				Scenes.Make(part, fire.transform, true, typeof(ParticleSystem));
			Scenes.Make("Light", fire.transform, true, typeof(Light));
			fire.AddComponent<Fire>();
			return fire;
		}
	}
}
