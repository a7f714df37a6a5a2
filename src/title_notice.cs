/*
 * Shows server notices one entry at a time. ViewStart requests the notice list. An entry is
 * skipped if the player chose to hide it today; otherwise its image is downloaded and shown, with
 * a link button if it has a link. NextLoadNotice moves to the next entry. The object destroys
 * itself when the list is null, when no entries remain, or when a download fails. CloseWin saves
 * the hide-today choice for the current entry before closing.
 */
using UnityEngine;
using System.Collections.Generic;


public class title_notice : MonoBehaviour {

	public GameObject notice_view_btn;
	public GameObject notoday_check;
	public RPGTextMesh text_url_button;

	private int NowLoadPage;
	private bool check_notoday;
	private bool isForceShow;
	private List<Dictionary<ClientConsts.NoticeData,string>> ResultList;
	
	// Use this for initialization
	public void ViewStart(bool a_ForceShow = false)
	{
		isForceShow = a_ForceShow;

		if(!isForceShow)
		{
			// A forced show hides the hide-today checkbox, because ShowNoticePanel then ignores
			// any saved choice.
			notoday_check.GetComponent<UIToggle>().startsActive = check_notoday;
		}else{
			notoday_check.SetActive(false);
		}
		
		NowLoadPage = 0;
		PublicManager.m_NoticeLoader.GetNoticeData(new NoticeLoader.delegate_Result_Notice(Handledelegate_Result_Notice));
	}

	private void Handledelegate_Result_Notice(List<Dictionary<ClientConsts.NoticeData,string>> Result)
	{
		if(Result == null)
		{
			Destroy(this.gameObject);
			return;
		}

		ResultList = Result;

		// An empty list goes to NextLoadNotice, which steps past the end and destroys the panel.
		if(ResultList.Count > 0)
		{
			ShowNoticePanel();
		}else{
			NextLoadNotice();
		}
	}

	private void ShowNoticePanel()
	{
		// NoToday{No} holds DateTime.Today as a string once the entry is hidden, and an equal
		// value skips the entry. The default "0" is not a date string, so an entry with nothing
		// saved is always shown.
		if(isForceShow || msystem.LoadLocal_String(string.Format("NoToday{0}",ResultList[NowLoadPage][ClientConsts.NoticeData.No]),"0") != System.DateTime.Today.ToString())
		{
			string NoticeURL = string.Format("{0}/{1}/Notice/{2}", Memory.Instance.serverUrl_Resource,Memory.Instance.AssetBundlesFolder,
		                                 ResultList[NowLoadPage][ClientConsts.NoticeData.File]);
			
			PublicManager.m_WebImageLoader.Load(NoticeURL, new WebImageDownLoader.delegate_RecProc(dlg_ReloadTexture), new WebImageDownLoader.delegate_Fail(dlg_Fail));
		}else{
			NextLoadNotice();
		}
	}

	private void dlg_Fail(string arg_error)
	{
		Destroy(this.gameObject);
	}

	private void dlg_ReloadTexture(Texture2D arg_Texture)
	{
		if(ResultList[NowLoadPage][ClientConsts.NoticeData.Link] == "-")
		{
			notice_view_btn.SetActive(false);
		}else{
			notice_view_btn.SetActive(true);
			text_url_button.Text = ResultList[NowLoadPage][ClientConsts.NoticeData.ButtonText];
		}

		GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmTexture("Texture").Value = arg_Texture;
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	public void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);
		if(check_notoday)
		{
			SaveNoToday();
		}
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	public void NextLoadNotice()
	{
		NowLoadPage++;

		if(NowLoadPage < ResultList.Count)
		{
			ShowNoticePanel();
		}else{

			// At the end of the list, dlg_Fail is called only for its self-destroy.
			dlg_Fail("notice_end");
		}
	}

	public void LinkNoticeBtn()
	{
		if(ResultList[NowLoadPage][ClientConsts.NoticeData.Link] != "-")
		{
			PublicManager.m_SoundController.PlaySE_ID(1);
			Application.OpenURL(ResultList[NowLoadPage][ClientConsts.NoticeData.Link]);
		}
	}

	/// <summary>
	/// Flips the flag and keeps the UIToggle's value in step with it.
	/// </summary>
	public void notToday()
	{
		if(check_notoday)
		{
			check_notoday = false;
		}else{
			check_notoday = true;
		}
		 
		notoday_check.GetComponent<UIToggle>().value = check_notoday;
	}

	/// <summary>
	/// Saves today's date under this entry's key, so ShowNoticePanel skips the entry until the date
	/// changes.
	/// </summary>
	private void SaveNoToday()
	{
		Debug.Log(check_notoday);
		if(check_notoday)
		{
			msystem.SaveLocal_String(string.Format("NoToday{0}", ResultList[NowLoadPage][ClientConsts.NoticeData.No]), System.DateTime.Today.ToString());
		}
	}
}
