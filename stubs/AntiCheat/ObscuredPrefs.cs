// Stand-in for the anti-cheat toolkit's ObscuredPrefs (not available here): only the calls the game makes.
// Values live in memory for the run; nothing is obscured or written to disk.
using System.Collections.Generic;

namespace CodeStage.AntiCheat.ObscuredTypes {
	public static class ObscuredPrefs {
		// Key -> value as stored (int, float, string or bool); the host's reset clears it.
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		// A value stored under another type counts as missing, so a bool never reads as an int.
		static T Get<T>(string key, T defaultValue) {
			object v;
			if (key != null && values.TryGetValue(key, out v) && v is T) return (T)v;
			return defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) {
			return Get(key, defaultValue);
		}

		public static void SetInt(string key, int value) {
			values[key] = value;
		}

		public static float GetFloat(string key, float defaultValue = 0f) {
			return Get(key, defaultValue);
		}

		public static void SetFloat(string key, float value) {
			values[key] = value;
		}

		public static string GetString(string key, string defaultValue = "") {
			return Get(key, defaultValue);
		}

		public static void SetString(string key, string value) {
			values[key] = value;
		}

		public static bool GetBool(string key, bool defaultValue = false) {
			return Get(key, defaultValue);
		}

		public static void SetBool(string key, bool value) {
			values[key] = value;
		}

		// Values are already kept; nothing to flush.
		public static void Save() {
		}
	}
}
