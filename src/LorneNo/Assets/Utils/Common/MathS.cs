/*
 * Interpolation helpers that clamp t to 0..1, so results never pass their endpoints.
 */
using UnityEngine;

public static class MathS
{
	public static float Lerp(float from, float to, float t)
	{
		// For example, Lerp(2, 10, 1.5) clamps t to 1 and gives 10.
		return from + (to - from) * Mathf.Clamp01(t);
	}

	// 0..1 progress of value between from and to (1 once value reaches to, also when from == to).
	public static float InverseLerp(float from, float to, float value)
	{
		if (from == to)
		{
			return value >= to ? 1f : 0f;
		}
		// Example: from 10 to 20, value 15 gives 0.5 and value 25 clamps to 1.
		return Mathf.Clamp01((value - from) / (to - from));
	}

	public static Vector3 Vector3Lerp(Vector3 from, Vector3 to, float t)
	{
		t = Mathf.Clamp01(t);
		return new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
	}

	public static Color ColorLerp(Color from, Color to, float t)
	{
		t = Mathf.Clamp01(t);
		return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
	}
}
