using UnityEngine;
using System.IO;

/// <summary>
/// Tells whether a downloaded file (e.g. a voice bundle "xxx.unity3d") is already stored under
/// Application.persistentDataPath, where AssetBundle_Downloader saves it.
/// </summary>
public class CheckLocalFile : MonoBehaviour {

	public delegate void delegate_Result(bool arg_Exists);

	public void CheckFile(string file_name, delegate_Result arg_del_Result)
	{
		arg_del_Result(File.Exists(Path.Combine(Application.persistentDataPath, file_name)));
	}
}
