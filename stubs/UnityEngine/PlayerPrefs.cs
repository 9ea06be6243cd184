// Stand-in for UnityEngine.PlayerPrefs: int, float and string values by key, kept in PlayerPrefs.json in
// Application.persistentDataPath (written on every change and on Save).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> values; // key -> { "int"|"float"|"string", value }
		static string loadedFrom;

		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string[]> Values
		{
			get
			{
				// The file is read again whenever Application.persistentDataPath no longer matches
				// the path it was last loaded from.
				if (values == null || loadedFrom != file) Reload();
				return values;
			}
		}

		internal static void Reload()
		{
			loadedFrom = file;
			values = File.Exists(loadedFrom)
				? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(loadedFrom))
				: new Dictionary<string, string[]>();
		}

		static string Get(string key, string type)
		{
			return Values.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;
		}
		static void Set(string key, string type, string value)
		{
			Values[key] = new[] { type, value };
			// Each Set rewrites the whole file at once, while Unity keeps changes in memory until
			// Save or quit.
			Save();
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			var v = Get(key, "int");
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}
		public static float GetFloat(string key)
		{
			var v = Get(key, "float");
			return v == null ? 0f : float.Parse(v, CultureInfo.InvariantCulture);
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }
		public static void Save()
		{
			var v = Values;
			File.WriteAllText(loadedFrom, JsonSerializer.Serialize(v));
		}
	}
}
