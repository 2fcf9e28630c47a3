// Replacement for PreviewLabs.PlayerPrefs (prefs kept in a file of their own, optionally obfuscated with a checksum).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> data = new Dictionary<string, object>();
		static bool encrypt;

		static PlayerPrefs()
		{
			EngineHost.WorldReset += () => { data.Clear(); encrypt = false; };
		}

		public static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PreviewLabsPlayerPrefs.txt"); } }

		public static void EnableEncryption(bool enabled)
		{
			encrypt = enabled;
		}

		public static void Init()
		{
			data.Clear();
			if (!File.Exists(FilePath))
				return;
			var text = File.ReadAllText(FilePath);
			if (encrypt)
			{
				var bytes = Convert.FromBase64String(text);
				var body = Xor(bytes, 4);
				if (bytes.Length < 4 || BitConverter.ToUInt32(bytes, 0) != Sum(body))
					throw new InvalidDataException("PlayerPrefs: corrupt file " + FilePath);
				text = Encoding.UTF8.GetString(body);
			}
			foreach (var line in text.Split('\n', StringSplitOptions.RemoveEmptyEntries))
			{
				var f = line.Split('\t');
				if (f.Length != 3 || (f[1] != "i" && f[1] != "s"))
					throw new InvalidDataException("PlayerPrefs: corrupt line " + line);
				var value = Uri.UnescapeDataString(f[2]);
				data[Uri.UnescapeDataString(f[0])] = f[1] == "i" ? (object)int.Parse(value) : value;
			}
		}

		public static void Flush()
		{
			var sb = new StringBuilder();
			foreach (var kv in data)
				sb.Append(Uri.EscapeDataString(kv.Key)).Append(kv.Value is int ? "\ti\t" : "\ts\t").Append(Uri.EscapeDataString(kv.Value.ToString())).Append('\n');
			var text = sb.ToString();
			if (encrypt)
			{
				var body = Encoding.UTF8.GetBytes(text);
				var bytes = new byte[body.Length + 4];
				BitConverter.GetBytes(Sum(body)).CopyTo(bytes, 0);
				Xor(body, 0).CopyTo(bytes, 4);
				text = Convert.ToBase64String(bytes);
			}
			File.WriteAllText(FilePath, text);
		}

		public static void DeleteAll()
		{
			data.Clear();
		}

		public static bool HasKey(string key)
		{
			return data.ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			object v;
			return data.TryGetValue(key, out v) && v is int ? (int)v : 0;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return data.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			data[key] = value;
		}

		public static void SetString(string key, string value)
		{
			data[key] = value ?? "";
		}

		static byte[] Xor(byte[] src, int offset)
		{
			var r = new byte[Math.Max(src.Length - offset, 0)];
			uint k = 0x9E3779B9;
			for (int i = 0; i < r.Length; i++)
			{
				k = k * 1664525 + 1013904223;
				r[i] = (byte)(src[i + offset] ^ (k >> 24));
			}
			return r;
		}

		static uint Sum(byte[] b)
		{
			uint h = 2166136261;
			foreach (var x in b)
				h = (h ^ x) * 16777619;
			return h;
		}
	}
}
