// Stand-in for the Unity engine (UnityEngine): headless; not the engine itself. AssetBundle (a zip of plain files), TextAsset, Texture2D, AudioClip.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// A zip archive, one asset per entry, named after the entry's file name without extension. By extension:
	/// .txt .tsv .csv .json .xml .cfg .bytes give a TextAsset; .png .jpg a blank Texture2D; .wav .ogg .mp3 a silent
	/// AudioClip; .mat a Material (the text is its shader's name); .prefab a GameObject asset; .asset a ScriptableObject
	/// (the text format of both: PrefabReader below). Assets are made on first load and then kept.
	/// </summary>
	public sealed class AssetBundle : Object
	{
		private sealed class Entry
		{
			public string Path;
			public string Name;
			public string Extension;
			public byte[] Data;
			public Object Asset;
		}

		private readonly List<Entry> m_Entries = new List<Entry>();

		private AssetBundle() { }

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			AssetBundle bundle = LoadFromMemory(File.ReadAllBytes(path));
			if ((object)bundle != null) bundle.name = System.IO.Path.GetFileName(path);
			return bundle;
		}

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			AssetBundle bundle = new AssetBundle();
			try
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry zipEntry in zip.Entries)
					{
						if (zipEntry.FullName.EndsWith("/")) continue;
						Entry entry = new Entry();
						entry.Path = zipEntry.FullName;
						entry.Name = System.IO.Path.GetFileNameWithoutExtension(zipEntry.Name);
						entry.Extension = System.IO.Path.GetExtension(zipEntry.Name).ToLowerInvariant();
						if (!IsAssetExtension(entry.Extension)) continue;
						using (Stream stream = zipEntry.Open())
						using (MemoryStream data = new MemoryStream())
						{
							stream.CopyTo(data);
							entry.Data = data.ToArray();
						}
						bundle.m_Entries.Add(entry);
					}
				}
			}
			catch (InvalidDataException)
			{
				Debug.LogError("Failed to read data for the AssetBundle.");
				return null;
			}
			return bundle;
		}

		public Object LoadAsset(string name)
		{
			return LoadAsset(name, typeof(Object));
		}

		/// <summary>
		/// The asset with that name (or entry path), case-insensitively, that is of the type; a component type finds
		/// the component on a prefab.
		/// </summary>
		public Object LoadAsset(string name, Type type)
		{
			foreach (Entry entry in m_Entries)
			{
				if (!string.Equals(entry.Name, name, StringComparison.OrdinalIgnoreCase)
					&& !string.Equals(entry.Path, name, StringComparison.OrdinalIgnoreCase)) continue;
				Object asset = OfType(GetAsset(entry), type);
				if ((object)asset != null) return asset;
			}
			return null;
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return (T)LoadAsset(name, typeof(T));
		}

		public Object[] LoadAllAssets()
		{
			return LoadAllAssets(typeof(Object));
		}

		public Object[] LoadAllAssets(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (Entry entry in m_Entries)
			{
				Object asset = OfType(GetAsset(entry), type);
				if ((object)asset != null) result.Add(asset);
			}
			return result.ToArray();
		}

		public T[] LoadAllAssets<T>() where T : Object
		{
			Object[] all = LoadAllAssets(typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
			return result;
		}

		/// <summary>The entry paths, in lower case.</summary>
		public string[] GetAllAssetNames()
		{
			string[] names = new string[m_Entries.Count];
			for (int i = 0; i < names.Length; i++) names[i] = m_Entries[i].Path.ToLowerInvariant();
			return names;
		}

		/// <summary>The bundle is destroyed; with true, every asset loaded from it too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			foreach (Entry entry in m_Entries)
			{
				if (unloadAllLoadedObjects && (object)entry.Asset != null) EngineHost.DestroyNow(entry.Asset);
				entry.Asset = null;
			}
			EngineHost.DestroyNow(this);
		}

		private static Object OfType(Object asset, Type type)
		{
			if ((object)asset == null) return null;
			if (type.IsInstanceOfType(asset)) return asset;
			if (asset is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)asset).GetComponent(type);
			return null;
		}

		private static bool IsAssetExtension(string ext)
		{
			switch (ext)
			{
				case ".txt": case ".tsv": case ".csv": case ".json": case ".xml": case ".cfg": case ".bytes":
				case ".png": case ".jpg":
				case ".wav": case ".ogg": case ".mp3":
				case ".prefab": case ".asset": case ".mat":
					return true;
			}
			return false;
		}

		private Object GetAsset(Entry entry)
		{
			if ((object)entry.Asset != null) return entry.Asset;
			Object asset;
			switch (entry.Extension)
			{
				case ".png":
				case ".jpg":
					asset = Texture2D.Placeholder(entry.Data);
					break;
				case ".wav":
				case ".ogg":
				case ".mp3":
					asset = AudioClip.Silent(entry.Data);
					break;
				case ".prefab":
					asset = PrefabReader.ReadPrefab(entry.Name, Encoding.UTF8.GetString(entry.Data), this);
					break;
				case ".asset":
					asset = PrefabReader.ReadScriptable(entry.Name, Encoding.UTF8.GetString(entry.Data), this);
					break;
				case ".mat":
					asset = new Material(Shader.Find(Encoding.UTF8.GetString(entry.Data).Trim()));
					break;
				default:
					asset = new TextAsset(entry.Data);
					break;
			}
			asset.name = entry.Name;
			entry.Asset = asset;
			return asset;
		}
	}

	/// <summary>
	/// .prefab and .asset entries: UTF-8 lines `TypeName field=value field=value ...` ('#' starts a comment). A .prefab
	/// is a GameObject asset with one component per line; an .asset is one ScriptableObject (its first line). Public
	/// fields are set: string, numbers, bool, enums; arrays are comma-separated; a field of an engine object type takes
	/// the name of another asset of the same bundle. A value may be put in double quotes to hold spaces.
	/// </summary>
	internal static class PrefabReader
	{
		private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		public static GameObject ReadPrefab(string name, string text, AssetBundle bundle)
		{
			GameObject go = EngineHost.CreatePrefab(name);
			foreach (List<string> tokens in Lines(text))
			{
				Type type = ResolveType(tokens[0], typeof(Component));
				if (type == null)
				{
					Debug.LogError("Prefab '" + name + "': no component type '" + tokens[0] + "'");
					continue;
				}
				Component component = type == typeof(Transform) ? go.transform : go.AddComponent(type);
				SetFields(name, component, tokens, bundle);
			}
			return go;
		}

		public static ScriptableObject ReadScriptable(string name, string text, AssetBundle bundle)
		{
			foreach (List<string> tokens in Lines(text))
			{
				Type type = ResolveType(tokens[0], typeof(ScriptableObject));
				if (type == null)
				{
					Debug.LogError("Asset '" + name + "': no ScriptableObject type '" + tokens[0] + "'");
					return null;
				}
				ScriptableObject asset = ScriptableObject.CreateInstance(type);
				SetFields(name, asset, tokens, bundle);
				return asset;
			}
			return null;
		}

		private static IEnumerable<List<string>> Lines(string text)
		{
			foreach (string rawLine in text.Split('\n'))
			{
				string line = rawLine.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				yield return Tokenize(line);
			}
		}

		private static void SetFields(string assetName, object target, List<string> tokens, AssetBundle bundle)
		{
			Type type = target.GetType();
			for (int i = 1; i < tokens.Count; i++)
			{
				int eq = tokens[i].IndexOf('=');
				string fieldName = eq < 0 ? tokens[i] : tokens[i].Substring(0, eq);
				string value = eq < 0 ? "" : tokens[i].Substring(eq + 1);
				FieldInfo field = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Instance);
				if (field == null)
				{
					Debug.LogError("Asset '" + assetName + "': " + type.Name + " has no public field '" + fieldName + "'");
					continue;
				}
				field.SetValue(target, Convert(value, field.FieldType, bundle));
			}
		}

		private static object Convert(string value, Type type, AssetBundle bundle)
		{
			if (type == typeof(string)) return value;
			if (type.IsArray)
			{
				string[] parts = value.Length == 0 ? new string[0] : value.Split(',');
				Array array = Array.CreateInstance(type.GetElementType(), parts.Length);
				for (int i = 0; i < parts.Length; i++) array.SetValue(Convert(parts[i], type.GetElementType(), bundle), i);
				return array;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object asset = value.Length == 0 ? null : bundle.LoadAsset(value, type);
				if ((object)asset == null && value.Length > 0) Debug.LogError("AssetBundle: no asset '" + value + "' of type " + type.Name);
				return asset;
			}
			if (type.IsEnum) return Enum.Parse(type, value, true);
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		private static List<string> Tokenize(string line)
		{
			List<string> tokens = new List<string>();
			StringBuilder current = new StringBuilder();
			bool quoted = false, any = false;
			foreach (char c in line)
			{
				if (c == '"') { quoted = !quoted; any = true; }
				else if (char.IsWhiteSpace(c) && !quoted)
				{
					if (any) tokens.Add(current.ToString());
					current.Clear();
					any = false;
				}
				else { current.Append(c); any = true; }
			}
			if (any) tokens.Add(current.ToString());
			return tokens;
		}

		/// <summary>A type deriving from baseType by full name, else by simple name, over the loaded assemblies.</summary>
		private static Type ResolveType(string name, Type baseType)
		{
			Type found;
			if (s_Types.TryGetValue(name, out found) && baseType.IsAssignableFrom(found)) return found;
			found = null;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = assembly.GetType(name, false);
				if (t != null && baseType.IsAssignableFrom(t)) { found = t; break; }
			}
			if (found == null)
			{
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = assembly.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
					{
						if (t != null && t.Name == name && baseType.IsAssignableFrom(t)) { found = t; break; }
					}
					if (found != null) break;
				}
			}
			if (found != null) s_Types[name] = found;
			return found;
		}
	}

	/// <summary>The build's Resources folder: assets compiled into the game's assembly as "Resources/&lt;path&gt;" (text only).</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("Resources/" + path))
			{
				if (stream == null || typeof(T) != typeof(TextAsset)) return null;
				MemoryStream bytes = new MemoryStream();
				stream.CopyTo(bytes);
				return new TextAsset(bytes.ToArray()) { name = path } as T;
			}
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] m_Bytes;

		public TextAsset() : this("") { }

		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }

		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		/// <summary>The bytes read as UTF-8 (a byte order mark is dropped).</summary>
		public string text
		{
			get
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
				{
					return reader.ReadToEnd();
				}
			}
		}

		public byte[] bytes { get { return m_Bytes; } }
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public int width { get { return m_Width; } }

		public int height { get { return m_Height; } }
	}

	/// <summary>A blank texture: only its size.</summary>
	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		/// <summary>A PNG keeps its own size; anything else is 8x8.</summary>
		internal static Texture2D Placeholder(byte[] data)
		{
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
				return new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
			return new Texture2D(8, 8);
		}

		private static int BigEndian(byte[] b, int at)
		{
			return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
		}
	}

	/// <summary>A silent clip: only its name and length.</summary>
	public sealed class AudioClip : Object
	{
		private int m_Samples;
		private int m_Channels = 1;
		private int m_Frequency = 44100;

		private AudioClip() { }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_Samples = lengthSamples;
			clip.m_Channels = channels;
			clip.m_Frequency = frequency;
			return clip;
		}

		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

		public int samples { get { return m_Samples; } }

		public int channels { get { return m_Channels; } }

		public int frequency { get { return m_Frequency; } }

		/// <summary>A WAV keeps its length (from its header); other sounds are empty.</summary>
		internal static AudioClip Silent(byte[] data)
		{
			if (data.Length >= 44 && Encoding.ASCII.GetString(data, 0, 4) == "RIFF" && Encoding.ASCII.GetString(data, 8, 4) == "WAVE")
			{
				int channels = BitConverter.ToInt16(data, 22);
				int frequency = BitConverter.ToInt32(data, 24);
				int bits = BitConverter.ToInt16(data, 34);
				int frame = Math.Max(1, channels * bits / 8);
				return Create("", (data.Length - 44) / frame, channels, frequency, false);
			}
			return Create("", 0, 1, 44100, false);
		}
	}
}
