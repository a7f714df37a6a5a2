using UnityEngine;

// 어디에도 추가됨. 타이틀과 로비에만 배치.
// 안드로이드 백키 기능 사용.
public class android_backkey : MonoBehaviour
{
	// 타이틀 여부
    public bool now_title = false;

    /// <summary>
    /// Each press closes only the topmost layer or opens the exit dialog; BackButton blocks repeats
    /// until reset.
    /// </summary>
    void Update()
    {
		// UI Layer 3 = 2번 #/# UI Layer 2 = 2번 #/# UI Layer 1 = 1번
        if (Memory.Instance.BackButton == false && Input.GetKey(KeyCode.Escape))
        {

            // exit 하는 다른 팝업이 떠 있다면 해당 팝업만 닫음.
            if (GameObject.FindGameObjectsWithTag("UI_Exit").Length > 0)
			{
                Memory.Instance.BackButton = true;
				OpenSysWin();
            }
            // 아무것도 없다면 종료 처리.
            else if (Memory.Instance.UI_Layer_1 == null && Memory.Instance.UI_Layer_2 == null && Memory.Instance.UI_Layer_3 == null)
            {
                Memory.Instance.BackButton = true;
				OpenSysWin();
            }
            // UI_Layer_3 가 떠있다면 UI_Layer_3 만 종료
            else if (Memory.Instance.UI_Layer_3 != null)
            {
                Memory.Instance.BackButton = true;
                Memory.Instance.UI_Layer_3.SendMessage("CloseWin", SendMessageOptions.DontRequireReceiver);
                Memory.Instance.UI_Layer_3 = null;// 처리 완료후 null
            }
            // UI_Layer_2 가 떠있다면 UI_Layer_2 만 종료
            else if (Memory.Instance.UI_Layer_2 != null)
            {
                Memory.Instance.BackButton = true;
                Memory.Instance.UI_Layer_2.SendMessage("CloseWin", SendMessageOptions.DontRequireReceiver);
                Memory.Instance.UI_Layer_2 = null;// 처리 완료후 null
            }
            // UI_Layer_1 가 떠있다면 UI_Layer_1 만 종료
            else if (Memory.Instance.UI_Layer_1 != null)
            {
                Memory.Instance.BackButton = true;
                Memory.Instance.UI_Layer_1.SendMessage("CloseWin", SendMessageOptions.DontRequireReceiver);
                Memory.Instance.UI_Layer_1 = null;// 처리 완료후 null
			}
		}
	}

    void OpenSysWin()
    {
        if( now_title )
		{
	        // 게임 종료
	        PublicManager.m_MainController.GameExit(msystem.TextLoad(261), msystem.TextLoad(4), msystem.TextLoad(262), gameObject, "ConfirmExit", "ConfirmReDownLoad", "CancelExit");
		}
		else
		{
	        PublicManager.m_MainController.GameExit(msystem.TextLoad(28), msystem.TextLoad(4), msystem.TextLoad(157), gameObject, "ConfirmExit", "ConfirmReDownLoad", "CancelExit");
		}
    }

    public void ConfirmExit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Clears account data before reloading the update scene so the game starts as a fresh login.
    /// </summary>
    void ConfirmReDownLoad()
    {
        Memory.Instance.BackButton = false;
        Memory.Instance.userid = null;
        Memory.Instance.userkey = null;
        Memory.Instance.user_nick = null;
        Memory.Instance.Account = 0;

		Application.LoadLevelAsync("1_update");
    }

    public void CancelExit()
    {
        Memory.Instance.BackButton = false;
    }
}
