using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Loads one asset bundle that AssetBundle_Downloader saved under Application.persistentDataPath
/// (the file keeps the name of the update list entry, e.g. "database_v2.unity3d"). The bundle is
/// handed over a frame later, as an asynchronous load would be; a missing or unreadable file hands
/// over null. The caller owns the bundle: it keeps it in Memory or unloads it.
/// </summary>
public class AssetBundleLoader : MonoBehaviour {

	public delegate void dlg_LoadAB(AssetBundle bundle);

	public void GetSingleAssetBundle(string bundle_file_name, dlg_LoadAB on_loaded)
	{
		StartCoroutine(cor_LoadAssetBundle(bundle_file_name, on_loaded));
	}

	IEnumerator cor_LoadAssetBundle(string bundle_file_name, dlg_LoadAB on_loaded)
	{
		yield return null;

		string local_path = Path.Combine(Application.persistentDataPath, bundle_file_name);
		AssetBundle bundle = AssetBundle.LoadFromFile(local_path);

		if (bundle == null)
		{
			Debug.Log("GetSingleAssetBundle Failed : " + local_path);
		}

		on_loaded(bundle);
	}
}
