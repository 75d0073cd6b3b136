// Stand-in for the HSBColor utility (outside code that can't be had): a colour as hue, saturation and brightness,
// each in [0, 1], with alpha, turned into a Unity Color by the usual hexcone (HSB/HSV) conversion.
using UnityEngine;

/// <summary>A colour as hue, saturation, brightness and alpha, each in [0, 1].</summary>
public struct HSBColor {
	public float h;
	public float s;
	public float b;
	public float a;

	/// <summary>An opaque colour.</summary>
	public HSBColor(float h, float s, float b) {
		this.h = h;
		this.s = s;
		this.b = b;
		a = 1f;
	}

	/// <summary>
	/// The RGB colour: the hue picks one of six sectors of the colour wheel, between a primary and a secondary
	/// colour; saturation blends towards grey and brightness scales the result.
	/// </summary>
	public Color ToColor() {
		float value = Mathf.Clamp01(b), saturation = Mathf.Clamp01(s);
		if (saturation <= 0f)
			return new Color(value, value, value, a);
		float hue = h - (float)System.Math.Floor(h);
		float scaled = hue * 6f;
		int sector = (int)scaled % 6;
		float within = scaled - (int)scaled;
		float lowest = value * (1f - saturation);
		float falling = value * (1f - saturation * within);
		float rising = value * (1f - saturation * (1f - within));
		switch (sector) {
			case 0: return new Color(value, rising, lowest, a);
			case 1: return new Color(falling, value, lowest, a);
			case 2: return new Color(lowest, value, rising, a);
			case 3: return new Color(lowest, falling, value, a);
			case 4: return new Color(rising, lowest, value, a);
			default: return new Color(value, lowest, falling, a);
		}
	}
}
