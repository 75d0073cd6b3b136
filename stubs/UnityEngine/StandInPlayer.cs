// Stand-in for the Unity player's engine loop (not a Unity API): the host program drives it. It keeps the live
// objects, calls the Unity messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) through
// reflection, steps the collider overlaps (trigger and collision messages, before Update) and the navigation agents
// (after Update and the coroutines), steps coroutines and Invoke timers, loads scenes through the host's scene
// builder and builds the Resources prefabs through the host's prefab builder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class StandInPlayer {
		internal const int DontDestroyOnLoadScene = -1;

		private static readonly List<GameObject> live = new List<GameObject>();
		private static readonly Stack<List<Component>> pendingActivation = new Stack<List<Component>>();
		private static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		private static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
		private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		private static int assetDepth;
		private static int sceneCounter;
		internal static Scene activeScene;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keysPressedNext = new HashSet<KeyCode>();

		/// <summary>Gives what builds the named scene's objects, or null for a scene the player doesn't have.</summary>
		public static Func<string, Action> SceneBuilder;
		/// <summary>Builds the asset at a Resources path (a prefab, or placeholder art); null when there is none.</summary>
		public static Func<string, Type, Object> AssetBuilder;
		/// <summary>The animator controllers' transitions the names don't give: parameter or state → the state it leads to (see Animator).</summary>
		public static readonly Dictionary<string, string> AnimatorStates = new Dictionary<string, string>();
		/// <summary>Gives the names of the assets the asset builder has in a Resources folder, which LoadAll lists with its files.</summary>
		public static Func<string, string[]> AssetNames;
		/// <summary>Called with each PlayerPrefs key and its new value.</summary>
		public static event Action<string, object> PlayerPrefsChanged;

		public static string PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EvacGame");
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		public static string DeviceModel = "StandIn Device";
		public static bool QuitRequested;

		internal static IEnumerable<GameObject> LiveObjects {
			get { return live.Where(go => !go.destroyed).ToList(); }
		}

		internal static void Register(GameObject go) {
			if (assetDepth > 0) {
				go.isAsset = true;
				return;
			}
			go.sceneHandle = activeScene.handle;
			live.Add(go);
		}

		internal static void NotifyPref(string key, object value) {
			PlayerPrefsChanged?.Invoke(key, value);
		}

		/// <summary>Presses a key: Input.GetKeyDown sees it during the next frame.</summary>
		public static void PressKey(KeyCode key) {
			keysPressedNext.Add(key);
		}

		/// <summary>Sets the value Input.GetAxis gives for the axis until it is set again.</summary>
		public static void SetAxis(string axisName, float value) {
			Input.axes[axisName] = value;
		}

		/// <summary>Sets the fingers Input.touches gives until they are set again.</summary>
		public static void SetTouches(params Touch[] touches) {
			Input.fingers = touches;
		}

		/// <summary>Ends the running game: destroys every object and clears the engine's state, as a closed app.</summary>
		public static void Reset() {
			foreach (GameObject go in live.ToList())
				if (go.transform.parent == null)
					DestroyNow(go);
			live.Clear();
			pendingActivation.Clear();
			pendingDestroy.Clear();
			pendingLoads.Clear();
			keysDown.Clear();
			keysPressedNext.Clear();
			Input.axes.Clear();
			Input.fingers = new Touch[0];
			Input.lastMouse = Vector3.zero;
			activeScene = default(Scene);
			QuitRequested = false;
			Physics.Reset();
			Time.ResetClock();
			PlayerPrefs.Reload();
			Resources.ClearCache();
			Social.SignOut();
		}

		internal static void RequestSceneLoad(string name, AsyncOperation operation) {
			pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, operation));
		}

		/// <summary>Loads a scene right away (the player's first scene).</summary>
		public static void LoadFirstScene(string name) {
			LoadScene(name, null);
		}

		private static void LoadScene(string name, AsyncOperation operation) {
			Action build = SceneBuilder?.Invoke(name);
			if (build == null) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			foreach (GameObject go in live.ToList())
				if (!go.destroyed && go.transform.parent == null && go.sceneHandle != DontDestroyOnLoadScene)
					DestroyNow(go);
			live.RemoveAll(go => go.destroyed);
			activeScene = new Scene(name, ++sceneCounter);
			Time.timeSinceLevelLoad = 0f;
			SuspendActivation();
			try {
				build();
			} finally {
				ResumeActivation();
			}
			if (operation != null) {
				operation.progress = 1f;
				operation.done = true;
			}
			SceneManager.RaiseSceneLoaded(activeScene);
		}

		internal static Object LoadAsset(string path, Type type) {
			if (AssetBuilder == null)
				return null;
			assetDepth++;
			try {
				return AssetBuilder(path, type);
			} finally {
				assetDepth--;
			}
		}

		/// <summary>Runs one frame of deltaTime seconds of real time.</summary>
		public static void Frame(float deltaTime) {
			Time.Advance(deltaTime);
			keysDown.Clear();
			keysDown.UnionWith(keysPressedNext);
			keysPressedNext.Clear();

			foreach (KeyValuePair<string, AsyncOperation> load in pendingLoads.ToList()) {
				if (load.Value != null && !load.Value.allowSceneActivation) {
					load.Value.progress = 0.9f;
					continue;
				}
				pendingLoads.Remove(load);
				LoadScene(load.Key, load.Value);
			}

			List<MonoBehaviour> behaviours = Running().ToList();
			foreach (MonoBehaviour behaviour in behaviours) {
				if (!behaviour.started && IsRunning(behaviour)) {
					behaviour.started = true;
					if (InvokeMethod(behaviour, "Start", null, out bool _) is IEnumerator routine)
						behaviour.StartCoroutine(routine);
				}
			}
			Physics.Step();
			foreach (MonoBehaviour behaviour in behaviours)
				if (behaviour.started && IsRunning(behaviour))
					CallMessage(behaviour, "Update", null);
			foreach (MonoBehaviour behaviour in Running().ToList()) {
				foreach (InvokeTimer timer in behaviour.invokes.ToList()) {
					if (Time.time < timer.dueTime || !behaviour.gameObject.activeInHierarchy || behaviour.destroyed)
						continue;
					if (timer.repeatRate >= 0f)
						timer.dueTime += Math.Max(timer.repeatRate, 0.0001f);
					else
						behaviour.invokes.Remove(timer);
					CallMessage(behaviour, timer.methodName, null);
				}
				foreach (CoroutineRunner runner in behaviour.coroutines.ToList())
					if (runner.Ready && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
						runner.Step();
			}
			AI.NavMeshAgent.Step(LiveObjects, deltaTime);
			foreach (MonoBehaviour behaviour in behaviours)
				if (behaviour.started && IsRunning(behaviour) && behaviour.GetComponent<Animator>() is Animator animator && animator.enabled)
					CallMessage(behaviour, "OnAnimatorMove", null);
			foreach (MonoBehaviour behaviour in behaviours)
				if (behaviour.started && IsRunning(behaviour))
					CallMessage(behaviour, "LateUpdate", null);

			foreach (KeyValuePair<Object, float> entry in pendingDestroy.ToList()) {
				if (entry.Value <= Time.time) {
					pendingDestroy.Remove(entry);
					DestroyNow(entry.Key);
				}
			}
			live.RemoveAll(go => go.destroyed);
		}

		private static IEnumerable<MonoBehaviour> Running() {
			foreach (GameObject go in live.ToList())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component component in go.components.ToList())
						if (component is MonoBehaviour behaviour && !behaviour.destroyed)
							yield return behaviour;
		}

		private static bool IsRunning(MonoBehaviour behaviour) {
			return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		/// <summary>Holds back Awake/OnEnable until the matching ResumeActivation, as while a scene or a clone is built.</summary>
		internal static void SuspendActivation() {
			pendingActivation.Push(new List<Component>());
		}

		internal static void ResumeActivation() {
			foreach (Component component in pendingActivation.Pop())
				Activate(component);
		}

		/// <summary>Calls Awake (once) and OnEnable on a behaviour whose object has become active.</summary>
		internal static void Activate(Component component) {
			if (!(component is MonoBehaviour behaviour) || behaviour.gameObject.isAsset)
				return;
			if (pendingActivation.Count > 0) {
				pendingActivation.Peek().Add(component);
				return;
			}
			if (behaviour.destroyed || !behaviour.gameObject.activeInHierarchy)
				return;
			if (!behaviour.awoken) {
				behaviour.awoken = true;
				CallMessage(behaviour, "Awake", null);
			}
			if (behaviour.enabled && !behaviour.enableCalled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy) {
				behaviour.enableCalled = true;
				CallMessage(behaviour, "OnEnable", null);
			}
		}

		/// <summary>Calls OnDisable; an object going inactive also stops its behaviours' coroutines.</summary>
		internal static void Deactivate(Component component) {
			if (!(component is MonoBehaviour behaviour))
				return;
			if (!behaviour.gameObject.activeInHierarchy)
				behaviour.StopAllCoroutines();
			if (behaviour.enableCalled) {
				behaviour.enableCalled = false;
				CallMessage(behaviour, "OnDisable", null);
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay) {
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj) {
			if (obj.destroyed)
				return;
			if (obj is GameObject go) {
				foreach (GameObject member in go.Subtree().ToList())
					foreach (Component component in member.components.ToList())
						DestroyComponent(component);
				foreach (GameObject member in go.Subtree().ToList())
					member.destroyed = true;
				go.transform.Detach();
			} else if (obj is Component component) {
				DestroyComponent(component);
				component.gameObject.components.Remove(component);
			} else {
				obj.destroyed = true;
			}
		}

		private static void DestroyComponent(Component component) {
			if (component is MonoBehaviour behaviour) {
				behaviour.StopAllCoroutines();
				behaviour.CancelInvoke();
				if (behaviour.enableCalled) {
					behaviour.enableCalled = false;
					CallMessage(behaviour, "OnDisable", null);
				}
				if (behaviour.awoken)
					CallMessage(behaviour, "OnDestroy", null);
			}
			component.destroyed = true;
		}

		/// <summary>Calls a Unity message by name, as the engine does; exceptions are logged, not thrown.</summary>
		internal static bool CallMessage(MonoBehaviour target, string methodName, object value) {
			InvokeMethod(target, methodName, value, out bool found);
			return found;
		}

		internal static object InvokeMethod(MonoBehaviour target, string methodName, object value, out bool found) {
			MethodInfo method = FindMethod(target.GetType(), methodName, value != null);
			found = method != null;
			if (method == null)
				return null;
			try {
				object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
				return method.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		private static MethodInfo FindMethod(Type type, string methodName, bool withArgument) {
			string key = type.FullName + "." + methodName + (withArgument ? "(1)" : "()");
			if (methodCache.TryGetValue(key, out MethodInfo cached))
				return cached;
			MethodInfo found = null;
			for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo[] candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == methodName && m.GetParameters().Length <= 1).ToArray();
				found = candidates.FirstOrDefault(m => m.GetParameters().Length == (withArgument ? 1 : 0)) ?? candidates.FirstOrDefault();
			}
			methodCache[key] = found;
			return found;
		}
	}
}
