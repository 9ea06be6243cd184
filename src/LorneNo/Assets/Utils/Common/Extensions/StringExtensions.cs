/*
 * Turns the bracketed three-number text back into a Vector3.
 */
using System.Globalization;
using UnityEngine;

public static class StringExtensions
{
	// Parses the text of Vector3.ToString(): "(x, y, z)".
	public static Vector3 ToVector3(this string s)
	{
		// Strips spaces and brackets, then splits on commas; the invariant culture reads '.' as
		// the decimal point.
		string[] parts = s.Trim().TrimStart('(').TrimEnd(')').Split(',');
		return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture),
						   float.Parse(parts[1], CultureInfo.InvariantCulture),
						   float.Parse(parts[2], CultureInfo.InvariantCulture));
	}
}
