// Stand-in for the engine's PlayerPrefs: kept in memory, written by Save (and on quit) to the file the host names.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class PlayerPrefs {
		private static readonly SortedDictionary<string, object> _prefs = new SortedDictionary<string, object>();
		private static string _file;

		/// <summary>For the host: where Save writes; what the file holds is read back now.</summary>
		public static void Open(string file) {
			_file = file;
			_prefs.Clear();
			if (file == null || !File.Exists(file)) return;
			foreach (var line in File.ReadAllLines(file)) {
				var parts = line.Split('\t');
				if (parts.Length < 3) continue;
				string value = string.Join("\t", parts.Skip(2));
				if (parts[0] == "int") _prefs[parts[1]] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "float") _prefs[parts[1]] = float.Parse(value, CultureInfo.InvariantCulture);
				else _prefs[parts[1]] = value;
			}
		}
		/// <summary>For the host: every key and value, in key order.</summary>
		public static IEnumerable<KeyValuePair<string, object>> All { get { return _prefs.ToList(); } }

		/// <summary>
		/// Nothing is written until Open has named a file, and then only to that plain text file,
		/// unlike Unity, which keeps prefs in a store of its own per platform, such as the registry
		/// on Windows.
		/// </summary>
		public static void Save() {
			if (_file == null) return;
			File.WriteAllLines(_file, _prefs.Select(p => (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t" + p.Key + "\t"
				+ (p.Value is float ? ((float)p.Value).ToString(CultureInfo.InvariantCulture) : p.Value.ToString())));
		}
		public static bool HasKey(string key) { return _prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { _prefs.Remove(key); }
		public static void SetInt(string key, int value) { _prefs[key] = value; }
		public static void SetFloat(string key, float value) { _prefs[key] = value; }
		public static void SetString(string key, string value) { _prefs[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return _prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return _prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return _prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}
}
