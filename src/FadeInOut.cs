using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The full-screen fade of the scene: a UI Image (or a CanvasGroup) on this object whose opacity
/// goes to 0 on FadeIn, showing the scene, and to 1 on FadeOut, covering it. It starts with the
/// opacity the scene gives it, so a scene that starts dark waits for its FadeIn.
/// </summary>
public class FadeInOut : MonoBehaviour {

	/// <summary>
	/// The fade of the scene, set in Awake.
	/// </summary>
	public static FadeInOut instance;

	private CanvasGroup canvasGroup;
	private Image image;
	/// <summary>
	/// The opacity of the cover: 1 hides the scene, 0 shows it.
	/// </summary>
	private Utility.Fader opacity;

	void Awake () {
		instance = this;
		canvasGroup = GetComponent<CanvasGroup>();
		image = GetComponent<Image>();
		float startOpacity = 1f;
		if (canvasGroup) {
			startOpacity = canvasGroup.alpha;
		} else if (image) {
			startOpacity = image.color.a;
		}
		opacity = new Utility.Fader(startOpacity, Utility.Fader.Directions.down, 1f);
		Apply();
	}

	/// <summary>
	/// Uncovers the scene; a full fade takes the given seconds.
	/// </summary>
	public void FadeIn (float seconds) {
		opacity = new Utility.Fader(opacity.GetValue(), Utility.Fader.Directions.down, seconds);
		opacity.StartFadeDown(1);
	}

	/// <summary>
	/// Covers the scene; a full fade takes the given seconds.
	/// </summary>
	public void FadeOut (float seconds) {
		opacity = new Utility.Fader(opacity.GetValue(), Utility.Fader.Directions.up, seconds);
		opacity.StartFadeUp(1);
	}

	void Update () {
		Apply();
	}

	/// <summary>
	/// Writes the opacity to the cover. A fully clear cover is switched off so that it does not
	/// take the touches meant for the buttons under it.
	/// </summary>
	private void Apply () {
		float value = opacity.GetValue();
		if (canvasGroup) {
			canvasGroup.alpha = value;
			canvasGroup.blocksRaycasts = value > 0f;
		} else if (image) {
			Color color = image.color;
			color.a = value;
			image.color = color;
			image.enabled = value > 0f;
		}
	}
}
