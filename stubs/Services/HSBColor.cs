// Stand-in for the HSBColor helper script: a colour as hue, saturation, brightness and alpha (each 0..1).
using UnityEngine;

public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(Color color)
	{
		float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
		float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
		float delta = max - min;
		h = 0f;
		if (delta > 0f)
		{
			if (max == color.r)
				h = (color.g - color.b) / delta;
			else if (max == color.g)
				h = 2f + (color.b - color.r) / delta;
			else
				h = 4f + (color.r - color.g) / delta;
			h /= 6f;
			if (h < 0f)
				h += 1f;
		}
		s = max > 0f ? delta / max : 0f;
		b = max;
		a = color.a;
	}

	public Color ToColor()
	{
		float hue = (h - (float)System.Math.Floor(h)) * 6f;
		int sector = (int)hue % 6;
		float f = hue - (int)hue;
		float p = b * (1f - s);
		float q = b * (1f - s * f);
		float t = b * (1f - s * (1f - f));
		switch (sector)
		{
			case 0: return new Color(b, t, p, a);
			case 1: return new Color(q, b, p, a);
			case 2: return new Color(p, b, t, a);
			case 3: return new Color(p, q, b, a);
			case 4: return new Color(t, p, b, a);
			default: return new Color(b, p, q, a);
		}
	}
}
