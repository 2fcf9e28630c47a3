// Stand-in for the Unity engine (PlayerPrefs: a file under Application.persistentDataPath, written on each Set).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;

		static PlayerPrefs()
		{
			EngineHost.WorldReset += () => data = null;
		}

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		// One line per key: i or s, the escaped key, the escaped value, tab separated.
		static Dictionary<string, object> Data
		{
			get {
				if (data == null) {
					data = new Dictionary<string, object>();
					if (File.Exists(FilePath))
						foreach (var cells in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(c => c.Length == 3))
							data[Uri.UnescapeDataString(cells[1])] = cells[0] == "i" ? (object)int.Parse(cells[2]) : Uri.UnescapeDataString(cells[2]);
				}
				return data;
			}
		}

		public static bool HasKey(string key)
		{
			return Data.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Data.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Data.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		/// <summary>
		/// Every Set rewrites the file, while Unity writes PlayerPrefs to disk only on Save or
		/// quit.
		/// </summary>
		static void Set(string key, object value)
		{
			Data[key] = value;
			File.WriteAllLines(FilePath, data.Select(p => (p.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t" + (p.Value is int ? p.Value.ToString() : Uri.EscapeDataString((string)p.Value))));
		}
	}
}
