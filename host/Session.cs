using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace EvacGameHost {
	/// <summary>
	/// One run of the game as the Unity player runs it: builds the scenes and assets through Scenes and Assets,
	/// runs frames of 1/30 s and takes the player's commands. Prints each log line, scene load and
	/// PlayerPrefs change.
	/// </summary>
	public sealed class Session : IDisposable {
		public const string StartScene = "EvacGameStarterMobile";
		public const float FrameTime = 1f / 30f;

		private readonly Action<string> print;
		private readonly string previousDataPath = StandInPlayer.PersistentDataPath, previousDeviceModel = StandInPlayer.DeviceModel;

		public Session(Action<string> print, string dataPath = null, string deviceModel = null) {
			this.print = print;
			StandInPlayer.PersistentDataPath = dataPath ?? previousDataPath;
			StandInPlayer.DeviceModel = deviceModel ?? previousDeviceModel;
			StandInPlayer.Reset();
			StandInPlayer.SceneBuilder = Scenes.Find;
			StandInPlayer.AssetBuilder = Assets.Build;
			StandInPlayer.AssetNames = Assets.Names;
			Application.logMessageReceived += OnLog;
			SceneManager.sceneLoaded += OnSceneLoaded;
			StandInPlayer.PlayerPrefsChanged += OnPref;
		}

		public void Dispose() {
			Application.logMessageReceived -= OnLog;
			SceneManager.sceneLoaded -= OnSceneLoaded;
			StandInPlayer.PlayerPrefsChanged -= OnPref;
			StandInPlayer.Reset();
			StandInPlayer.PersistentDataPath = previousDataPath;
			StandInPlayer.DeviceModel = previousDeviceModel;
		}

		private void OnLog(string message, string stackTrace, LogType type) {
			print("[" + type.ToString().ToLowerInvariant() + "] " + message + (type == LogType.Exception ? "\n" + stackTrace : string.Empty));
		}

		private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
			print("[scene] " + scene.name);
		}

		private void OnPref(string key, object value) {
			print("[pref] " + key + " = " + Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		/// <summary>Loads the first scene and runs its first frame.</summary>
		public void Start(string scene) {
			StandInPlayer.LoadFirstScene(scene);
			Frame();
		}

		public void Frame() {
			StandInPlayer.Frame(FrameTime);
			WatchLevelScreen();
			// Gives the game's worker threads and requests the real time a frame would take.
			Thread.Sleep(1);
		}

		/// <summary>Runs frames for the given seconds of game time.</summary>
		public void Wait(float seconds) {
			for (float t = 0f; t < seconds && !StandInPlayer.QuitRequested; t += FrameTime)
				Frame();
		}

		/// <summary>
		/// Runs one command, then one frame: "tap Handler" clicks the button that calls that handler (or the button
		/// of that name or path end, e.g. "Question_3/Answer_B", or clicks the toggle of that name); "set Name value" types
		/// into the input field, drags the slider or picks the dropdown option of that name or path end; "key Escape"
		/// presses a key; "touch [Name]" puts a finger down and lifts it on the object of that name (its pointer handlers)
		/// or on the bare screen ("touch X Y" at that screen point, in pixels from the bottom left); "swipe DX [S]" drags a finger DX pixels across in S seconds (0.1 if left out);
		/// "show Name" prints whether the object of that name or path is on screen, and its text or sprite (no frame);
		/// "wait N" runs N seconds; "quit" ends. In a level:
		/// "behaviours" lists the behaviours the user is offered now; "do Name [Target]" chooses the first offered
		/// one of that name (and target) through UserControls.SelectBehavior; "where" tells where the user stands, faces
		/// and which aisles they are in; "hold Axis Value N" holds an input
		/// axis ("Vertical" walks, "Horizontal" turns the body, "Mouse X" / "Mouse Y" look) at the value for N
		/// seconds, then lets it go.
		/// Returns false when the game has quit.
		/// </summary>
		public bool Run(string line) {
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				return !StandInPlayer.QuitRequested;
			switch (words[0]) {
				case "tap":
					Tap(words[1]);
					Frame();
					break;
				case "touch":
					if (words.Length > 2)
						Touch(null, new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
					else
						Touch(words.Length > 1 ? words[1] : null);
					break;
				case "swipe":
					Swipe(float.Parse(words[1], CultureInfo.InvariantCulture), words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : 0.1f);
					break;
				case "show":
					Show(words[1]);
					break;
				case "key":
					StandInPlayer.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
					Frame();
					break;
				case "wait":
					Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "set":
					Set(words[1], string.Join(" ", words.Skip(2)));
					Frame();
					break;
				case "quit":
					Application.Quit();
					break;
				case "behaviours":
					print("[host] offered: " + string.Join(", ", Offered().Select(b => b.Name + (string.IsNullOrEmpty(b.Target) ? string.Empty : " " + b.Target))));
					Frame();
					break;
				case "where":
					Where();
					Frame();
					break;
				case "do":
					Choose(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null);
					Frame();
					break;
				case "hold":
					StandInPlayer.SetAxis(words[1] + (words.Length > 4 ? " " + words[2] : string.Empty), float.Parse(words[words.Length - 2], CultureInfo.InvariantCulture));
					Wait(float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture));
					StandInPlayer.SetAxis(words[1] + (words.Length > 4 ? " " + words[2] : string.Empty), 0f);
					break;
				default:
					print("[host] unknown command: " + line);
					break;
			}
			return !StandInPlayer.QuitRequested;
		}

		/// <summary>
		/// Clicks (and selects, as a click does) the first active, interactable button that calls the handler, or
		/// whose name or path ends with it, else the toggle of that name. Returns false when there is none.
		/// </summary>
		public bool Tap(string handler) {
			foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>()) {
				if (!button.interactable || !button.enabled)
					continue;
				bool calls = Enumerable.Range(0, button.onClick.GetPersistentEventCount()).Any(i => button.onClick.GetPersistentMethodName(i) == handler);
				if (calls || IsNamed(button, handler)) {
					EventSystem.current?.SetSelectedGameObject(button.gameObject);
					button.onClick.Invoke();
					return true;
				}
			}
			foreach (Toggle toggle in UnityEngine.Object.FindObjectsOfType<Toggle>()) {
				if (toggle.name == handler && toggle.interactable && toggle.enabled) {
					EventSystem.current?.SetSelectedGameObject(toggle.gameObject);
					toggle.isOn = !toggle.isOn;
					return true;
				}
			}
			print("[host] no button to tap: " + handler);
			return false;
		}

		/// <summary>Whether the component's object has that name, or a path ending with that one ("Base/Slider").</summary>
		private static bool IsNamed(Component component, string name) {
			string path = component.name;
			for (Transform t = component.transform.parent; t != null; t = t.parent)
				path = t.name + "/" + path;
			return ("/" + path).EndsWith("/" + name);
		}

		/// <summary>The first active object whose name or path ends with that one, or null.</summary>
		private static GameObject OnScreen(string name) {
			return UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => IsNamed(t, name))?.gameObject;
		}

		/// <summary>
		/// Prints whether the object of that name or path is on screen, and its text, its image's sprite, or a camera's
		/// screen rectangle, depth, position and heading.
		/// </summary>
		public void Show(string name) {
			GameObject shown = OnScreen(name);
			Camera camera = shown?.GetComponent<Camera>();
			string text = shown?.GetComponent<Text>()?.text ?? shown?.GetComponent<Image>()?.sprite?.name ?? (camera == null ? null : FormattableString.Invariant(
				$"rect {camera.pixelRect.x:0},{camera.pixelRect.y:0} {camera.pixelRect.width:0}x{camera.pixelRect.height:0}, depth {camera.depth}, at {camera.transform.position}, heading {camera.transform.eulerAngles.y:0}"));
			print("[show] " + name + (shown == null ? " not on screen" : " on screen" + (text == null ? string.Empty : ": " + text)));
		}

		/// <summary>
		/// A finger put down and lifted on the spot, one frame each: the active pointer handlers on the object of that
		/// name or path (and its children) get the press and the release; with none, the finger touches the bare
		/// screen at the given point. Returns false when nothing there takes pointers.
		/// </summary>
		public bool Touch(string target, Vector2 at = default(Vector2)) {
			GameObject hit = target == null ? null : OnScreen(target);
			var data = new PointerEventData(EventSystem.current);
			IPointerDownHandler[] downs = hit == null ? new IPointerDownHandler[0] : hit.GetComponentsInChildren<IPointerDownHandler>();
			foreach (IPointerDownHandler handler in downs)
				handler.OnPointerDown(data);
			Finger(TouchPhase.Began, at);
			if (hit != null)
				foreach (IPointerUpHandler handler in hit.GetComponentsInChildren<IPointerUpHandler>())
					handler.OnPointerUp(data);
			Finger(TouchPhase.Ended, at);
			StandInPlayer.SetTouches();
			if (target != null && downs.Length == 0)
				print("[host] nothing to touch at " + target + ": the finger touched the screen");
			return downs.Length > 0;
		}

		/// <summary>A finger put down, dragged dx pixels across in the given seconds, then lifted.</summary>
		public void Swipe(float dx, float seconds) {
			Finger(TouchPhase.Began, Vector2.zero);
			int steps = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 1; i <= steps; i++)
				Finger(TouchPhase.Moved, new Vector2(dx * i / steps, 0f));
			Finger(TouchPhase.Ended, new Vector2(dx, 0f));
			StandInPlayer.SetTouches();
		}

		/// <summary>One finger at the screen point, in the given phase, for one frame.</summary>
		private void Finger(TouchPhase phase, Vector2 at) {
			StandInPlayer.SetTouches(new Touch { phase = phase, position = at });
			Frame();
		}

		/// <summary>
		/// Types the value into the active input field of that name or path end, drags the slider to the value,
		/// or picks the dropdown option with that text, selecting it as a touch does. Returns false when there is none.
		/// </summary>
		public bool Set(string name, string value) {
			Selectable widget = UnityEngine.Object.FindObjectsOfType<Selectable>().FirstOrDefault(w => w.interactable && IsNamed(w, name));
			if (widget == null) {
				print("[host] nothing to set: " + name);
				return false;
			}
			EventSystem.current?.SetSelectedGameObject(widget.gameObject);
			if (widget is InputField field)
				field.text = value;
			else if (widget is Slider slider)
				slider.value = float.Parse(value, CultureInfo.InvariantCulture);
			else if (widget is Dropdown dropdown)
				dropdown.value = dropdown.options.FindIndex(option => option.text == value);
			return true;
		}

			/// <summary>The behaviours the user's controls offer now; none outside a level.</summary>
		private System.Collections.Generic.List<Schemas.PersonBehaviorType> Offered() {
			UserControls controls = UnityEngine.Object.FindObjectOfType<UserControls>();
			return controls != null ? controls.GetOfferedBehaviors() : new System.Collections.Generic.List<Schemas.PersonBehaviorType>();
		}

		/// <summary>Prints the user's position, heading (degrees, 0 towards the front, 90 to the right) and aisles.</summary>
		private void Where() {
			UserPassenger user = UnityEngine.Object.FindObjectOfType<UserPassenger>();
			if (user == null)
				return;
			Vector3 p = user.transform.position;
			print(string.Format(CultureInfo.InvariantCulture, "[host] user at ({0:0.0}, {1:0.0}, {2:0.0}) facing {3:0}, aisles: {4}", p.x, p.y, p.z, user.transform.eulerAngles.y,
				string.Join(", ", user.currentAisles.Select(a => a.aisleName.ToString()))));
		}

		/// <summary>Chooses the first offered behaviour of that name (and target), as its on-screen button does.</summary>
		public bool Choose(string name, string target = null) {
			var offered = Offered();
			int index = offered.FindIndex(b => b.Name == name && (target == null || b.Target == target));
			if (index < 0) {
				print("[host] not offered: " + name + (target == null ? string.Empty : " " + target));
				return false;
			}
			UnityEngine.Object.FindObjectOfType<UserControls>().SelectBehavior(index);
			return true;
		}

		private readonly System.Collections.Generic.Dictionary<Text, string> shownTexts = new System.Collections.Generic.Dictionary<Text, string>();
		private readonly System.Collections.Generic.Dictionary<AudioSource, AudioClip> heardClips = new System.Collections.Generic.Dictionary<AudioSource, AudioClip>();
		private bool screenDark;

		/// <summary>
		/// In a level, the debriefing or the scenario editor, prints what the player sees and hears: each text that appears or changes (the subtitles, the
		/// tip after a fatal error), the screen fading to black and back, and each clip a source starts playing.
		/// </summary>
		private void WatchLevelScreen() {
			if (SimulationManager.simulationManagerInstance == null && ElevgenUI.instance == null && UnityEngine.Object.FindObjectOfType<EvacGameDebriefingMobile>() == null)
				return;
			foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>()) {
				string shown = text.enabled && text.color.a > 0f ? text.text ?? string.Empty : string.Empty;
				if (shownTexts.TryGetValue(text, out string before) ? before != shown : shown != string.Empty) {
					shownTexts[text] = shown;
					if (shown != string.Empty)
						print("[screen] " + text.name + ": " + shown.Replace("\n", " / "));
				}
			}
			foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>()) {
				AudioClip playing = source.isPlaying ? source.clip : null;
				if (heardClips.TryGetValue(source, out AudioClip before) ? before != playing : playing != null) {
					heardClips[source] = playing;
					if (playing != null)
						print("[sound] " + source.name + ": " + playing.name);
				}
			}
			if (FadeInOut.instance != null && FadeInOut.instance.GetComponent<Image>() is Image fade && (fade.color.a >= 1f) != screenDark) {
				screenDark = !screenDark;
				print(screenDark ? "[screen] black" : "[screen] fading in");
			}
		}
	}
}
