// Stand-in for the Unity engine API (Application, SystemInfo, Screen, QualitySettings, Time, Debug): the player's
// settings and clock, the device description and the log, which Application.logMessageReceived hands on.
using System;
using System.Runtime.InteropServices;
using UnityEngine.Rendering;

namespace UnityEngine {
	public enum SystemLanguage { Chinese = 6, English = 10, Italian = 21, Unknown = 42 }

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static bool runInBackground { get; set; }

		public static SystemLanguage systemLanguage {
			get { return StandInPlayer.SystemLanguage; }
		}

		/// <summary>The app's data folder, made if it is not there yet, as the player does.</summary>
		public static string persistentDataPath {
			get {
				System.IO.Directory.CreateDirectory(StandInPlayer.PersistentDataPath);
				return StandInPlayer.PersistentDataPath;
			}
		}

		/// <summary>The stand-in opens nothing: it logs the address.</summary>
		public static void OpenURL(string url) {
			Debug.Log("OpenURL " + url);
		}

		public static void Quit() {
			// Only a flag is set in this stub, while a built Unity player closes.
			StandInPlayer.QuitRequested = true;
		}

		internal static void Log(string condition, string stackTrace, LogType type) {
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Application.Log(message == null ? "Null" : message.ToString(), string.Empty, LogType.Log);
		}

		public static void LogError(object message) {
			Application.Log(message == null ? "Null" : message.ToString(), string.Empty, LogType.Error);
		}

		public static void LogException(Exception exception) {
			Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
		}

		/// <summary>Draws nothing: there is no renderer.</summary>
		public static void DrawRay(Vector3 start, Vector3 dir) {
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) {
		}
	}

	public static class Time {
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float realDelta) {
			frameCount++;
			unscaledDeltaTime = realDelta;
			realtimeSinceStartup += realDelta;
			// Unity caps deltaTime at Time.maximumDeltaTime, but this stub scales the real delta
			// with no cap, so one long frame gives one equally long step of game time.
			deltaTime = realDelta * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}

		internal static void ResetClock() {
			deltaTime = unscaledDeltaTime = time = timeSinceLevelLoad = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public struct Resolution {
		public int width;
		public int height;
	}

	public static class Screen {
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static float dpi { get; } = 420f;

		public static Resolution currentResolution {
			get { return new Resolution { width = 1920, height = 1080 }; }
		}

		/// <summary>
		/// The fullscreen flag is ignored in this stub, while Unity also switches the window mode.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class QualitySettings {
		private static int level;

		public static float lodBias { get; set; } = 1f;

		/// <summary>
		/// Only the index is kept in this stub, while Unity also applies that level's settings,
		/// lodBias among them.
		/// </summary>
		public static void SetQualityLevel(int index) {
			level = index;
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) {
			level = index;
		}
	}

	public static class SystemInfo {
		public static string deviceModel {
			get { return StandInPlayer.DeviceModel; }
		}

		/// <summary>Stable for this machine and user, as the device's identifier is.</summary>
		public static string deviceUniqueIdentifier {
			get {
				byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}

		public static string operatingSystem {
			get { return RuntimeInformation.OSDescription; }
		}

		public static string processorType {
			get { return RuntimeInformation.ProcessArchitecture.ToString(); }
		}

		public static int systemMemorySize {
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}

		public static string graphicsDeviceName {
			get { return "Null Device"; }
		}

		public static int graphicsMemorySize {
			get { return 0; }
		}

		public static GraphicsDeviceType graphicsDeviceType {
			get { return GraphicsDeviceType.Null; }
		}
	}
}

namespace UnityEngine.Rendering {
	public enum GraphicsDeviceType { Null = 4 }

	public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1, BlendProbesAndSkybox = 2, Simple = 3 }
}
