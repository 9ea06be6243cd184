// Stand-in for UnityEngine.Resources: loads data files under Engine.ResourcesRoot as TextAssets; any other path
// (the art, which is not in the repository) gives a blank placeholder whose type the path tells.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void Reset() { cache.Clear(); }

		public static Object Load(string path)
		{
			if (cache.TryGetValue(path, out var o) && o) return o;
			// A path with no loadable file gives a placeholder, not null as in Unity, so callers
			// never see a missing asset.
			o = LoadFile(FindFile(path)) ?? Placeholder(path);
			cache[path] = o;
			return o;
		}

		public static Object[] LoadAll(string path)
		{
			string dir = Path.Combine(Engine.ResourcesRoot, path);
			if (!Directory.Exists(dir)) return new[] { Placeholder(path + "/" + Path.GetFileName(path)) };
			return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta"))
				.Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'))).ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var kv in cache.Where(kv => kv.Value == assetToUnload).ToArray()) cache.Remove(kv.Key);
		}

		/// <summary>
		/// Done at once and unloads nothing; Unity's operation finishes later and frees assets no
		/// longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

		static string FindFile(string path)
		{
			string full = Path.Combine(Engine.ResourcesRoot, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string name = Path.GetFileName(full);
			return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"));
		}

		static Object LoadFile(string file)
		{
			if (file == null || !textExtensions.Contains(Path.GetExtension(file).ToLowerInvariant())) return null;
			return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file), bytes = File.ReadAllBytes(file) };
		}

		// What the callers expect at a path whose file is missing.
		static Object Placeholder(string path)
		{
			string name = Path.GetFileName(path);
			Object o;
			if (path.StartsWith("Audio/")) o = new AudioClip();
			else if (path.Contains("Animator Controllers/"))
			{
				o = new RuntimeAnimatorController();
				if (File.Exists(Path.Combine(Engine.ResourcesRoot, path + ".controller.json"))) Engine.ApplySettings(o, path + ".controller.json");
			}
			else if (path.StartsWith("AccessoryMaterials/")) o = new Material((Shader)null);
			else if (path.StartsWith("GameData/")) o = new TextAsset("") { bytes = new byte[0] };
			else
			{
				var go = new GameObject(name, false) { placeholder = true };
				string prefab = Path.Combine(Engine.ResourcesRoot, path + ".prefab.json");
				if (File.Exists(prefab)) Engine.BuildPrefab(go, File.ReadAllText(prefab));
				return go;
			}
			o.name = name;
			return o;
		}
	}
}
