// Stand-in for the Unity engine API (UnityStandardAssets.CrossPlatformInput): the game only imports the namespace,
// which must hold a type to exist; nothing of it is used.
namespace UnityStandardAssets.CrossPlatformInput {
	internal static class CrossPlatformInputManager {
	}
}
