using UnityEngine;

/// <summary>
/// Describes a passenger model (gender, age, quality), which the simulation manager reads to pick
/// models for the scenario's passengers, and holds the switches for the hurt look shown after the
/// impact. HighPassengerPersonalizationManager adds the random garments and the hurt textures.
/// </summary>
public class PassengerPersonalizationManager : MonoBehaviour {

	/// <summary>
	/// Turned on by the scenario at the impact and off when the scenario is left; every passenger
	/// then shows its hurt look once.
	/// </summary>
	public static bool globalEnableHurt = false;

	public bool female;
	public bool child;

	/// <summary>
	/// True for the detailed models (set by HighPassengerPersonalizationManager).
	/// </summary>
	public bool highQuality;

	/// <summary>
	/// This passenger's own switch: when off, the hurt textures are not applied to it.
	/// </summary>
	public bool localEnableHurt = true;

	/// <summary>
	/// Textures one of which is laid on the head when the hurt look is shown.
	/// </summary>
	public Texture2D[] hurtTextures;

	/// <summary>
	/// Latched once the hurt look has been applied.
	/// </summary>
	protected bool hurtEnabled;

	protected virtual void Awake() {
		hurtEnabled = false;
	}

	/// <summary>
	/// A colour from 0-255 components.
	/// </summary>
	protected Color FloatColor(int red, int green, int blue) {
		return new Color(red / 255.0f, green / 255.0f, blue / 255.0f);
	}
}
