using UnityEngine;

/// <summary>
/// Copies inspector settings into Memory at startup; ServerMode chooses test or real URLs.
/// </summary>
public class AppConfigration : MonoBehaviour
{
    // 서버 설정
    public enum Mode { T = 0, R = 1 } // T = Test Server, R =Real Server
    public Mode ServerMode;

    // MarketInfo PC=P, 구글스토어=G, 원스토어=O, AppleStoreLive = Aapple, AppleStoreiOS7=AppleiOS7, test=Test
    // - Android는 Google Play Store Edition - Apple Store 에 해당됨.
    public string URL_ResourceServer_T;
    public string URL_ResourceServer_R;
    public string URL_GameServer_T;
    public string URL_GameServer_R;

	/// <summary>
	/// Only Google or OneStore set MarketInfo here; other values leave it unchanged.
	/// </summary>
	public enum StoreType { Google = 0, OneStore }
	public StoreType StoreType_AndroidOnly;

	public string Folder_Assetbundle;



	public string Version_CheckNumber;
	public string Version_FolderName;
	public string Version_BuildNo;
	public string CFG_UpdateListOnlyReview;

	/// <summary>
	/// Array is shared by reference with Memory, not copied.
	/// </summary>
	public string[] CFG_UpdateList = new string[0];

    //----------------------------------------------------------------------------------------------------------------
    // 셋팅값
    //----------------------------------------------------------------------------------------------------------------
    public string Set_USERKEY;	// 입력한 값이 있으면 셋팅된 값을 우선으로 함. // 없는 경우에만 저장된 값 불러오기.
	public string Set_UUID;		// 입력한 값이 있으면 셋팅된 값을 우선으로 함. // 없는 경우에만 저장된 값 불러오기.
    public string Set_SVKEY;

    public bool SAVE_START = false;
    public bool CREATE_NEW_ACCOUNT_START = false;

    public string[] NotLoad_DB_List = new string[0];

    // Use this for initialization
    void Start()
    {
        //----------------------------------------------------------------------------------------------------------------
        // 게임서버 Url 설정
        //----------------------------------------------------------------------------------------------------------------

		if( ServerMode == Mode.T )
        {
			Memory.Instance.serverUrl = URL_GameServer_T;
			Memory.Instance.serverUrl_Resource = URL_ResourceServer_T;
			Memory.Instance.TestMode = "Test";
		}
		else
		{
			Memory.Instance.serverUrl = URL_GameServer_R;
			Memory.Instance.serverUrl_Resource = URL_ResourceServer_R;
			Memory.Instance.TestMode = "R";
        }

		if( StoreType_AndroidOnly == StoreType.Google )
		{
			Memory.Instance.MarketInfo = "G"; // PC 는 P  // G = google play edition, O = one store, Apple = [ios] apple
		}
		else if( StoreType_AndroidOnly == StoreType.OneStore )
		{
			Memory.Instance.MarketInfo = "O"; // PC 는 P  // G = google play edition, O = one store, Apple = [ios] apple
		}
		//----------------------------------------------------------------------------------------------------------------
		// 에셋번들 폴더 설정
		//----------------------------------------------------------------------------------------------------------------
		Memory.Instance.AssetBundlesFolder = Folder_Assetbundle;

		Memory.Instance.BuildNo = Version_BuildNo;
		Memory.Instance.Check_Version = Version_CheckNumber;
		Memory.Instance.Check_Version_folder = Version_FolderName;

        //----------------------------------------------------------------------------------------------------------------
        // 에셋번들 체크 리스트
        //----------------------------------------------------------------------------------------------------------------

        Memory.Instance.AssetBundlesUpdateList = CFG_UpdateList;
		Memory.Instance.AssetBundlesUpdateListReview = CFG_UpdateListOnlyReview;

        // The permission notice shows only until confirmed once; the stored flag "1" then skips
        // straight to the show event.
        if (msystem.LoadLocal_String("PermissionInfo", "0") == "0")
        {
            PublicManager.m_MainController.PermissionInfo (gameObject, "ConfirmPermissionInfo");
        }
        else
        {
            GetComponent<PlayMakerFSM>().Fsm.Event("show");
        }
    }

    void ConfirmPermissionInfo()
    {
        msystem.SaveLocal_String("PermissionInfo", "1");
        GetComponent<PlayMakerFSM>().Fsm.Event("show");
    }
}
