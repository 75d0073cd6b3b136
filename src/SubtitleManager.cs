using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one subtitle at a time in the UI Text on this object (or under it). A new subtitle
/// replaces the one on screen and stays long enough to be read; an empty one clears the screen at
/// once. Callers pass an empty subtitle when subtitles are off, so nothing is shown then.
/// </summary>
public class SubtitleManager : MonoBehaviour {

	/// <summary>
	/// The manager of the scene, set in Awake.
	/// </summary>
	public static SubtitleManager subtitleManagerInstance;

	/// <summary>
	/// The shortest time a subtitle stays on screen, in seconds.
	/// </summary>
	private const float minimumSeconds = 3f;

	/// <summary>
	/// Reading time added for each character, in seconds.
	/// </summary>
	private const float secondsPerCharacter = 0.07f;

	private Text subtitleText;
	private float hideTime;

	void Awake () {
		subtitleManagerInstance = this;
		subtitleText = GetComponent<Text>();
		if (subtitleText == null) {
			subtitleText = GetComponentInChildren<Text>(true);
		}
		Hide();
	}

	/// <summary>
	/// Shows the text in place of the current subtitle. The two characters backslash and n mark a
	/// line break. A null or empty text hides the subtitle.
	/// </summary>
	public void StartNewSubtitle(string text) {
		if (string.IsNullOrEmpty(text)) {
			Hide();
			return;
		}
		string lines = text.Replace("\\n", "\n");
		// Longer lines stay longer: 40 characters stay 3 seconds, 100 stay 7.
		hideTime = Time.time + Mathf.Max(minimumSeconds, lines.Length * secondsPerCharacter);
		if (subtitleText) {
			subtitleText.text = lines;
			subtitleText.enabled = true;
		}
	}

	void Update () {
		if (subtitleText && subtitleText.enabled && Time.time >= hideTime) {
			Hide();
		}
	}

	private void Hide () {
		if (subtitleText) {
			subtitleText.text = string.Empty;
			subtitleText.enabled = false;
		}
	}
}
