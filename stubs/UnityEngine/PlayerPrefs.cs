// Stand-in for UnityEngine.PlayerPrefs, kept in a file under Application.persistentDataPath (Unity engine is not on this machine).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>Saved key/value pairs: changes are seen at once, Save writes them to the file.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, string> Data
		{
			get
			{
				if (values != null && loadedFrom == FilePath) return values;
				loadedFrom = FilePath;
				values = new Dictionary<string, string>();
				if (File.Exists(loadedFrom))
					foreach (string line in File.ReadAllLines(loadedFrom))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
					}
				return values;
			}
		}

		// Values keep their kind ("i:" int, "s:" string); a getter of the other kind gives the default.
		static string Get(string key, string kind) { return Data.TryGetValue(key, out string v) && v.StartsWith(kind) ? v.Substring(2) : null; }

		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
		public static void SetInt(string key, int value) { Data[key] = "i:" + value; }
		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
		public static void SetString(string key, string value) { Data[key] = "s:" + value; }

		public static void DeleteAll()
		{
			Data.Clear();
			if (File.Exists(FilePath)) File.Delete(FilePath);
		}

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var kv in Data) lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, lines);
		}
	}
}
