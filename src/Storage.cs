/*
 * Persists objects with BinaryFormatter, either as Base64 text under a PlayerPrefs key or as raw
 * bytes in a file under Application.persistentDataPath. Both load methods return the given default
 * when the key or file is absent. They deserialize through StoredTypeBinder, so a saved value
 * reads back only if every type in its graph is listed in StoredTypes.
 */
using UnityEngine;
using CustomLitJson;//區分大小寫
using System;

using System.Text;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class Storage
{
	// What the game stores: flags, counts, the music volume and the cached recommended friend.
	// Reading back builds these types alone, whatever the saved bytes name.
	static readonly string[] StoredTypes = { typeof(bool).FullName, typeof(int).FullName, typeof(float).FullName, "System_SelectFriend+SettingFriendData" };

	class StoredTypeBinder : SerializationBinder
	{
		/// <summary>
		/// The assembly name is ignored. A listed name is resolved first by Type.GetType, then by
		/// looking in the assembly that holds Storage.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			if (Array.IndexOf(StoredTypes, typeName) < 0) {
				throw new SerializationException("Not a stored type: " + typeName);
			}
			return Type.GetType(typeName) ?? typeof(Storage).Assembly.GetType(typeName);
		}
	}

	public static void Save(string key, System.Object data)
	{
		using (MemoryStream ms = new MemoryStream ()) {
			BinaryFormatter bf = new BinaryFormatter ();
			bf.Serialize (ms, data);
			ms.Flush ();
			ms.Position = 0;
			// PlayerPrefs holds strings, so the serialized bytes are stored as Base64 text.
			PlayerPrefs.SetString (key, System.Convert.ToBase64String (ms.ToArray ()));
		}
	}

	public static System.Object Load(string key, System.Object default_value = null)
	{
		// A missing key returns default_value, but a stored string that is not valid Base64 makes
		// FromBase64String throw instead.
		if (PlayerPrefs.HasKey (key)) {
			byte[] data = System.Convert.FromBase64String (PlayerPrefs.GetString (key));
			using (MemoryStream ms = new MemoryStream(data)) {
				BinaryFormatter bf = new BinaryFormatter ();
				bf.Binder = new StoredTypeBinder ();
				ms.Seek (0, SeekOrigin.Begin);
				return bf.Deserialize (ms);
			}
		} 

		return default_value;
	}

	public static void SaveDocument(string filename, System.Object data)
	{
		using (MemoryStream memoryStream = new MemoryStream ()) {
			BinaryFormatter formatter = new BinaryFormatter ();
			formatter.Serialize (memoryStream, data);
			memoryStream.Flush ();
			memoryStream.Position = 0;
			string loadpath = string.Format ("{0}/{1}", Application.persistentDataPath, filename);
			// FileMode.Create replaces any existing file with this name.
			using (FileStream fileStream = new FileStream (loadpath, FileMode.Create)) {
				fileStream.Seek (0, SeekOrigin.Begin);
				byte[] bytes = memoryStream.ToArray ();
				fileStream.Write (bytes, 0, bytes.Length);
				fileStream.Flush ();
				fileStream.Position = 0;
			}
		}
	}

	public static System.Object LoadDocument(string filename, System.Object default_value = null)
	{
		string loadpath = string.Format ("{0}/{1}", Application.persistentDataPath, filename);

		// A missing file returns default_value, as in Load, but an existing file that fails to
		// deserialize throws.
		if (File.Exists (loadpath)) {
			using (FileStream fileStream = new FileStream (loadpath, FileMode.Open)) {
				BinaryFormatter formatter = new BinaryFormatter ();
				formatter.Binder = new StoredTypeBinder ();
				fileStream.Seek (0, SeekOrigin.Begin);
				return formatter.Deserialize (fileStream);
			}
		} 

		return default_value;
	}
}
