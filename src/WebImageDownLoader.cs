using UnityEngine;
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Loads PNG/JPG images into textures: straight from the web (Load), or through a copy kept under
/// Application.persistentDataPath (Load_Cache, LoadToSave). The local copy is addressed by the
/// "file://" URI that the caller builds.
/// </summary>
public class WebImageDownLoader : MonoBehaviour {

	public delegate void delegate_RecProc(Texture2D texture);
	public delegate void delegate_Fail(string error);

	private const string FILE_SCHEME = "file://";

	/// <summary>
	/// Downloads the image at url; nothing is stored.
	/// </summary>
	public void Load(string url, delegate_RecProc arg_del_Rec, delegate_Fail arg_del_Fail)
	{
		StartCoroutine(cor_Download(url, null, arg_del_Rec, arg_del_Fail));
	}

	/// <summary>
	/// Uses the local file, else downloads remote_url and stores it as the local file.
	/// </summary>
	public void Load_Cache(string file_name, string local_file_uri, string remote_url, delegate_RecProc arg_del_Rec, delegate_Fail arg_del_Fail)
	{
		if (File.Exists(LocalPath(local_file_uri)))
		{
			StartCoroutine(cor_Download(local_file_uri, null, arg_del_Rec, arg_del_Fail));
		}
		else
		{
			StartCoroutine(cor_Download(remote_url, LocalPath(local_file_uri), arg_del_Rec, arg_del_Fail));
		}
	}

	/// <summary>
	/// Always downloads remote_url (a newer version) and replaces the local file with it.
	/// </summary>
	public void LoadToSave(string file_name, string local_file_uri, string remote_url, delegate_RecProc arg_del_Rec, delegate_Fail arg_del_Fail)
	{
		StartCoroutine(cor_Download(remote_url, LocalPath(local_file_uri), arg_del_Rec, arg_del_Fail));
	}

	private IEnumerator cor_Download(string url, string save_path, delegate_RecProc arg_del_Rec, delegate_Fail arg_del_Fail)
	{
		WWW www_Image = new WWW(url);
		yield return www_Image;

		if (www_Image.error != null)
		{
			Debug.Log("WebImageDownLoader Failed : " + url + " / " + www_Image.error);
			arg_del_Fail(www_Image.error);
			yield break;
		}

		if (save_path != null)
		{
			try
			{
				File.WriteAllBytes(save_path, www_Image.bytes);
			}
			catch (Exception e)
			{
				arg_del_Fail(e.Message);
				yield break;
			}
		}

		arg_del_Rec(www_Image.texture);
	}

	// "file:///data/x.png" -> "/data/x.png"
	private static string LocalPath(string local_file_uri)
	{
		if (local_file_uri.StartsWith(FILE_SCHEME))
		{
			return local_file_uri.Substring(FILE_SCHEME.Length);
		}
		return local_file_uri;
	}
}
