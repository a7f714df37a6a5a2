/*
 * Shows a friend's illustration on this object, reapplying the last texture when the same id is
 * asked for again and otherwise fetching it through the web image loader. A saved version per id
 * decides between the local cache and a fresh download, and that version is saved only after a
 * download succeeds.
 */
using Syderex.CodeExtensions;
using UnityEngine;

/// <summary>
/// Friend_illust.
/// フレンドリストのイラスト取得に使用する
/// </summary>
public class Friend_Illust : MonoBehaviour
{
  private string illust_ver;
  
  private string set_illust_id;
  private Texture2D set_Texture;


  /// <summary>
  /// イラストID打ち込む
  /// </summary>
  /// <param name="illust_id"></param>
  public void LoadTextureIllustFriend(string illust_id)
  {
    // The same id with a texture already held skips loading.
    if (set_Texture != null && set_illust_id == illust_id)
    {
      dlg_ReloadTexture(set_Texture);
      return;
    }

    set_illust_id = illust_id;

    string path = string.Empty;
    // Id "0" and ids of 1000 and above use a path built from the id and the illust_0_ver version;
    // others come from the illustration table.
    if (illust_id == "0")
    {
      path = "illust_avata_0";
      illust_ver = msystem.SettingLoad("illust_0_ver");
    }
    else if (illust_id.ToInt() >= 1000)
    {
      path = "illust_avata_" + illust_id;
      illust_ver = msystem.SettingLoad("illust_0_ver");
    }
    else
    {
      var dictionary = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_illust_list_v2", "id", illust_id);
      path = dictionary[0]["illust_avata"];
      illust_ver = dictionary[0]["ver"];
    }

    string path_cache = "file://" + Application.persistentDataPath + "/" + path + ".png";
    // The random RKey query, 0 to 99999, makes each download URL differ.
    string url = Memory.Instance.serverUrl_Resource + "/" + Memory.Instance.AssetBundlesFolder + "/Illust_Friend/" + path + ".png" + "?" + "RKey=" + Random.Range(0, 100000);

    // A matching saved version reads the cached file; otherwise the image is downloaded and saved.
    if (illust_ver == Load.LoadString("DOWNLOADILLUSTFRIENDVER" + illust_id))
    {
      PublicManager.m_WebImageLoader.Load_Cache(path, path_cache, url,
        dlg_ReloadTexture,
        dlg_Fail);
    }
    else
    {
      PublicManager.m_WebImageLoader.LoadToSave(path, path_cache, url,
        dlg_ReloadTexture_NewDownload,
        dlg_Fail);
    }
  }

  private void dlg_Fail(string arg_error)
  {
    // A failed load removes this illustration object.
    Destroy(gameObject);
  }

  private void dlg_ReloadTexture(Texture2D arg_Texture)
  {
    set_Texture = arg_Texture;
    GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmTexture("texture").Value = arg_Texture;
    GetComponent<PlayMakerFSM>().Fsm.Event("set_illust");
  }

  private void dlg_ReloadTexture_NewDownload(Texture2D arg_Texture)
  {
    set_Texture = arg_Texture;
    // Saving the version here means the next load of this id uses the cache.
    Save.SaveString("DOWNLOADILLUSTFRIENDVER" + set_illust_id, illust_ver);
    GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmTexture("texture").Value = arg_Texture;
    GetComponent<PlayMakerFSM>().Fsm.Event("set_illust");
  }
}
