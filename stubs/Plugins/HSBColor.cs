// Stand-in for the HSBColor helper: a colour given as hue, saturation and brightness, turned into an RGB Color.
using UnityEngine;

/// <summary>Hue, saturation, brightness and alpha, each 0..1 (a hue of 1 is red again).</summary>
public struct HSBColor {
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a) {
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	/// <summary>The RGB colour: the hue picks one of six sectors around the colour wheel.</summary>
	public Color ToColor() {
		float sat = Mathf.Clamp01(s);
		float bri = Mathf.Clamp01(b);
		float hue = h % 1f;
		if (hue < 0) {
			hue += 1f;
		}
		hue *= 6f;
		int sector = (int)hue;
		if (sector > 5) {
			sector = 5;
		}
		float f = hue - sector;
		float p = bri * (1f - sat);
		float q = bri * (1f - sat * f);
		float t = bri * (1f - sat * (1f - f));
		switch (sector) {
			case 0: return new Color(bri, t, p, a);
			case 1: return new Color(q, bri, p, a);
			case 2: return new Color(p, bri, t, a);
			case 3: return new Color(p, q, bri, a);
			case 4: return new Color(t, p, bri, a);
			default: return new Color(bri, p, q, a);
		}
	}
}
