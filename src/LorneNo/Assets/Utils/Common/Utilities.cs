/*
 * Small shared helpers: case-insensitive enum parsing, an in-place list shuffle, layer setting,
 * UTF-8 encoding and screen density.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Utilities
{
	public static T ParseEnum<T>(string value)
	{
		// Ignores case, and throws when the name is not in the enum.
		return (T)Enum.Parse(typeof(T), value, true);
	}

	public static bool TryParseEnum<T>(string value, out T result, T defaultValue) where T : struct
	{
		// Null or empty text skips Enum.TryParse and returns false with defaultValue.
		if (!string.IsNullOrEmpty(value) && Enum.TryParse<T>(value, true, out result))
		{
			return true;
		}
		result = defaultValue;
		return false;
	}

	public static void Shuffle<T>(List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			// The int Random.Range excludes its max, hence i + 1 so that i can swap with itself.
			int j = UnityEngine.Random.Range(0, i + 1);
			T swap = list[i];
			list[i] = list[j];
			list[j] = swap;
		}
	}

	public static void SetLayerRecursively(GameObject go, int layer)
	{
		RenownGameObjectExtensions.SetLayerRecursively(go, layer);
	}

	public static byte[] GetBytesFromString(string s)
	{
		return Encoding.UTF8.GetBytes(s);
	}

	// Screen density relative to a 160 dpi baseline (Android's dp) and the current screen size.
	public static void GetResolutionData(out float dpMultiplier, out Resolution res)
	{
		// A 320 dpi screen gives 2; an unknown dpi of 0 gives 1.
		dpMultiplier = Screen.dpi > 0f ? Screen.dpi / 160f : 1f;
		res = Screen.currentResolution;
		res.width = Screen.width;
		res.height = Screen.height;
	}
}
