// Stand-in for the Unity engine (UnityEngine): headless; not the engine itself. PlayerPrefs kept in a file.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Keys with a string, int or float value, kept in Application.persistentDataPath/PlayerPrefs.json: read on first
	/// use, written on every change and on Save.
	/// </summary>
	public sealed class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.json";
		private static Dictionary<string, object> s_Values;

		private static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null) s_Values = Read();
				return s_Values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }

		public static float GetFloat(string key, float defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
		}

		public static void SetString(string key, string value) { Set(key, value); }

		public static void SetInt(string key, int value) { Set(key, value); }

		public static void SetFloat(string key, float value) { Set(key, value); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key)) Write();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Write();
		}

		public static void Save() { Write(); }

		/// <summary>Drops what was read, so the next use reads the file again (EngineHost.Reset, a new data path).</summary>
		internal static void Forget() { s_Values = null; }

		/// <summary>
		/// Each Set, DeleteKey and DeleteAll writes the file at once in this stub, unlike Unity,
		/// which keeps changes in memory and writes them to disk only on Save or when the
		/// application quits.
		/// </summary>
		private static void Set(string key, object value)
		{
			Values[key] = value;
			Write();
		}

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		// The file: { "key": { "string": "..." } | { "int": 1 } | { "float": 1.5 }, ... }
		private static Dictionary<string, object> Read()
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			string path = FilePath;
			if (!File.Exists(path)) return values;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllBytes(path)))
			{
				foreach (JsonProperty entry in doc.RootElement.EnumerateObject())
				{
					foreach (JsonProperty typed in entry.Value.EnumerateObject())
					{
						if (typed.Name == "string") values[entry.Name] = typed.Value.GetString();
						else if (typed.Name == "int") values[entry.Name] = typed.Value.GetInt32();
						else if (typed.Name == "float") values[entry.Name] = typed.Value.GetSingle();
					}
				}
			}
			return values;
		}

		private static void Write()
		{
			using (MemoryStream buffer = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(buffer, new JsonWriterOptions { Indented = true }))
				{
					writer.WriteStartObject();
					foreach (KeyValuePair<string, object> pair in Values)
					{
						writer.WriteStartObject(pair.Key);
						if (pair.Value is string) writer.WriteString("string", (string)pair.Value);
						else if (pair.Value is int) writer.WriteNumber("int", (int)pair.Value);
						else writer.WriteNumber("float", (float)pair.Value);
						writer.WriteEndObject();
					}
					writer.WriteEndObject();
				}
				File.WriteAllBytes(FilePath, buffer.ToArray());
			}
		}
	}
}
