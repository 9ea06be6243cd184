/*
 * Each GUI pass lists every loaded Unity object type with its live instance count. Counts are
 * keyed by type name and sorted from largest to smallest.
 */
using System.Collections.Generic;
using UnityEngine;

public class DetectLeaks : MonoBehaviour
{
	void OnGUI()
	{
		Object[] go = FindObjectsOfType(typeof(Object));
		Dictionary<string, int> dict = new Dictionary<string, int>();

		for (int i = 0; i < go.Length; i++)
		{
			string t = go[i].GetType().ToString();

			if (dict.ContainsKey(t))
			{
				dict[t]++;
			}
			else
			{
				dict[t] = 1;
			}
		}

		List<KeyValuePair<string, int>> sorted = new List<KeyValuePair<string, int>>(dict);

		sorted.Sort(delegate(KeyValuePair<string, int> firstPair, KeyValuePair<string, int> nextPair)
		{
			// Comparing the second pair to the first sorts the counts in descending order.
			return nextPair.Value.CompareTo(firstPair.Value);
		}
		);

		foreach (KeyValuePair<string, int> x in sorted)
		{
			GUILayout.Label(x.Key + ": " + x.Value);
		}
	}
}
