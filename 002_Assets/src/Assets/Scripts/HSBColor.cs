/// <summary>
/// Holds a color as hue, saturation, brightness and alpha, where hue is a 0–1 fraction of a full
/// turn. FromColor and ToColor convert to and from Unity's RGB Color, and the Color constructor
/// goes through FromColor. Lerp blends two HSB values, taking hue the shorter way round the circle.
/// </summary>
[System.Serializable]
public class HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor(float h, float s, float b)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = 1f;
	}

	public HSBColor(global::UnityEngine.Color col)
	{
		global::HSBColor hSBColor = global::HSBColor.FromColor(col);
		this.h = hSBColor.h;
		this.s = hSBColor.s;
		this.b = hSBColor.b;
		this.a = hSBColor.a;
	}

	public static global::HSBColor FromColor(global::UnityEngine.Color color)
	{
		global::HSBColor result = new global::HSBColor(0f, 0f, 0f, color.a);
		float r = color.r;
		float g = color.g;
		float b = color.b;
		float num = global::UnityEngine.Mathf.Max(r, global::UnityEngine.Mathf.Max(g, b));
		global::HSBColor num2;
		// Black (max channel 0) returns early with hue and saturation 0, keeping the input alpha.
		if (num <= 0f)
		{
			num2 = result;
		}
		else
		{
			float num3 = global::UnityEngine.Mathf.Min(r, global::UnityEngine.Mathf.Min(g, b));
			float num4 = num - num3;
			if (num > num3)
			{
				// Hue in degrees depends on which channel is the maximum. Example Color(0.4, 1,
				// 0.84): max 1 (green), min 0.4, delta 0.6, so h = 0.44/0.6·60 + 120 = 164°. That
				// later becomes 164/360 ≈ 0.456, with s = 0.6 and b = 1.
				if (g == num)
				{
					result.h = (b - r) / num4 * 60f + 120f;
				}
				else if (b == num)
				{
					result.h = (r - g) / num4 * 60f + 240f;
				}
				else if (b > g)
				{
					result.h = (g - b) / num4 * 60f + 360f;
				}
				else
				{
					result.h = (g - b) / num4 * 60f;
				}
				if (result.h < 0f)
				{
					result.h += 360f;
				}
			}
			else
			{
				result.h = 0f;
			}
			// Multiplying by about 1/360 maps degrees onto 0–1.
			result.h *= 0.00277777785f;
			result.s = num4 / num * 1f;
			result.b = num;
			num2 = result;
		}
		return num2;
	}

	public static global::UnityEngine.Color ToColor(global::HSBColor hsbColor)
	{
		float num = hsbColor.b;
		float num2 = hsbColor.b;
		float num3 = hsbColor.b;
		// Zero saturation leaves all three channels at b, a grey.
		if (hsbColor.s != 0f)
		{
			float b = hsbColor.b;
			float num4 = hsbColor.b * hsbColor.s;
			float num5 = hsbColor.b - num4;
			// num4 is the chroma and num5 the smallest channel, and the hue in degrees picks one
			// of six 60° sectors. Example h 0.456, s 0.6, b 1: hue is 164°, in the 120–180 sector,
			// giving r 0.4, g 1 and blue 44·0.6/60 + 0.4 ≈ 0.84.
			float num6 = hsbColor.h * 360f;
			if (num6 < 60f)
			{
				num = b;
				num2 = num6 * num4 / 60f + num5;
				num3 = num5;
			}
			else if (num6 < 120f)
			{
				num = -(num6 - 120f) * num4 / 60f + num5;
				num2 = b;
				num3 = num5;
			}
			else if (num6 < 180f)
			{
				num = num5;
				num2 = b;
				num3 = (num6 - 120f) * num4 / 60f + num5;
			}
			else if (num6 < 240f)
			{
				num = num5;
				num2 = -(num6 - 240f) * num4 / 60f + num5;
				num3 = b;
			}
			else if (num6 < 300f)
			{
				num = (num6 - 240f) * num4 / 60f + num5;
				num2 = num5;
				num3 = b;
			}
			else if (num6 <= 360f)
			{
				num = b;
				num2 = num5;
				num3 = -(num6 - 360f) * num4 / 60f + num5;
			}
			else
			{
				// Hue over 360° (h above 1) yields black.
				num = 0f;
				num2 = 0f;
				num3 = 0f;
			}
		}
		return new global::UnityEngine.Color(global::UnityEngine.Mathf.Clamp01(num), global::UnityEngine.Mathf.Clamp01(num2), global::UnityEngine.Mathf.Clamp01(num3), hsbColor.a);
	}

	public virtual global::UnityEngine.Color ToColor()
	{
		return global::HSBColor.ToColor(this);
	}

	public override string ToString()
	{
		return string.Concat(new string[]
		{
			"H:",
			this.h.ToString(),
			" S:",
			this.s.ToString(),
			" B:",
			this.b.ToString()
		});
	}

	public static global::HSBColor Lerp(global::HSBColor a, global::HSBColor b, float t)
	{
		float num;
		float num2;
		// A black color contributes no hue or saturation, so the other color's are taken
		// unchanged. Likewise a grey (s 0) lends no hue.
		if (a.b == 0f)
		{
			num = b.h;
			num2 = b.s;
		}
		else if (b.b == 0f)
		{
			num = a.h;
			num2 = a.s;
		}
		else
		{
			if (a.s == 0f)
			{
				num = b.h;
			}
			else if (b.s == 0f)
			{
				num = a.h;
			}
			else
			{
				float num3;
				// LerpAngle takes the shorter arc, then the result is wrapped into 0–360. Example:
				// 324° to 36° at t 0.5 goes through 0 and gives 360°, so h = 1.
				for (num3 = global::UnityEngine.Mathf.LerpAngle(a.h * 360f, b.h * 360f, t); num3 < 0f; num3 += 360f)
				{
				}
				while (num3 > 360f)
				{
					num3 -= 360f;
				}
				num = num3 / 360f;
			}
			num2 = global::UnityEngine.Mathf.Lerp(a.s, b.s, t);
		}
		return new global::HSBColor(num, num2, global::UnityEngine.Mathf.Lerp(a.b, b.b, t), global::UnityEngine.Mathf.Lerp(a.a, b.a, t));
	}

	public static void Test()
	{
		// Each conversion replaces the previous local value, and nothing is returned or checked.
		global::HSBColor hSBColor = null;
		hSBColor = new global::HSBColor(global::UnityEngine.Color.red);
		hSBColor = new global::HSBColor(global::UnityEngine.Color.green);
		hSBColor = new global::HSBColor(global::UnityEngine.Color.blue);
		hSBColor = new global::HSBColor(global::UnityEngine.Color.grey);
		hSBColor = new global::HSBColor(global::UnityEngine.Color.white);
		hSBColor = new global::HSBColor(new global::UnityEngine.Color(0.4f, 1f, 0.84f, 1f));
	}
}
