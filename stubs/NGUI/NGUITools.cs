// Stand-in for NGUI's NGUITools (helpers) and BetterList<T> (NGUI's growable array with a public size).
using System;
using UnityEngine;

public static class NGUITools
{
	// The component of that type on go, added if it has none.
	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		return comp != null ? comp : go.AddComponent<T>();
	}

	// The camera that draws the given layer: a UICamera's first, then the main camera, then any enabled one.
	public static Camera FindCameraForLayer(int layer)
	{
		int layerMask = 1 << layer;
		foreach (UICamera uc in UnityEngine.Object.FindObjectsOfType(typeof(UICamera)))
		{
			Camera cam = uc.GetComponent<Camera>();
			if (cam != null && (cam.cullingMask & layerMask) != 0) return cam;
		}
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & layerMask) != 0) return main;
		foreach (Camera cam in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
			if (cam.enabled && (cam.cullingMask & layerMask) != 0) return cam;
		return null;
	}

	// The first T already on go or one of its parents (never adds one).
	internal static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T[] found = t.GetComponents<T>();
			if (found.Length > 0) return found[0];
		}
		return null;
	}
}

public class BetterList<T>
{
	public T[] buffer = new T[0];
	public int size;

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	public void Add(T item)
	{
		if (size == buffer.Length) Array.Resize(ref buffer, Math.Max(32, buffer.Length * 2));
		buffer[size++] = item;
	}
}
