// Stand-in for UnityEngine.PlayerPrefs: key/value settings kept in a file (PlayerPrefs.txt) under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) s_values[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				return s_values;
			}
		}

		internal static void Reload() { s_values = null; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out string v) && int.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
		}
		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
			Directory.CreateDirectory(Application.persistentDataPath);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values) lines.Add(kv.Key + "\t" + kv.Value);
			// Writes the whole file on every SetInt, while Unity holds changes in memory until
			// PlayerPrefs.Save or the application quits.
			File.WriteAllLines(FilePath, lines);
		}
	}
}
