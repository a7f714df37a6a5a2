/*
 * Controls a rewarded-ad prompt. It appears when the ads settings enable it and hides itself after
 * a configured time. When the player watches a rewardedVideo ad to the end, it asks the server for
 * the configured reward. The response updates the ad counters and cooldown in Memory.Instance,
 * grants the item locally, refreshes the top bar and shows the prompt again, which restarts the
 * timer. Skipped or failed ads only close loading and show the configured message.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using UnityEngine.Advertisements;

public class Garden_Dorong_v2: MonoBehaviour 
{
	//로비에서 애드몹 초기화 진행헀는지 체크하는 변수
	private bool Adsinit;
	private bool isCheckTime = false;
	private float wait_time;
	private float m_Hidetime;
    
	void Awake()
	{
		// The cooldown setting doubles as the on-screen time before the prompt hides itself, in
		// seconds.
		m_Hidetime = msystem.GetUnityAdsDB ("Dorong_v2_Cooltime").ToSingle ();
	}

	void FixedUpdate()
	{
		if (!isCheckTime)
			return;
		
		// Inside FixedUpdate, Time.deltaTime returns the fixed step, so this counts seconds while
		// armed; a value of 30 hides the prompt after 30 seconds.
		wait_time += Time.deltaTime;
		
		if (wait_time >= m_Hidetime) {
			isCheckTime = false;
			GetComponent<PlayMakerFSM> ().Fsm.Event ("close_dorong");
			wait_time = 0;
		}
	}
	public void ShowDorong()
	{
		// A value of "0" keeps the prompt hidden and the timer disarmed.
		if (msystem.GetUnityAdsDB ("Dorong_v2_Use_android") == "0")
			return;

		isCheckTime = true;
		GetComponent<PlayMakerFSM>().Fsm.Event("show_dorong");
	}

	public void ShowAds()
	{
		PublicManager.m_MainController.ShowLoading ();
		// If no ad is ready, loading is closed and nothing else happens.
		if (Advertisement.IsReady("rewardedVideo"))
		{
			var options = new ShowOptions {resultCallback = HandleShowResult};
			Advertisement.Show("rewardedVideo", options);
		}
		else
		{
			PublicManager.m_MainController.CloseLoading ();
		}
	}

	public void HandleShowResult(ShowResult result)
	{
		// The prompt closes for every result; only Finished leads to a reward request, and loading
		// stays shown until the server replies.
		GetComponent<PlayMakerFSM> ().Fsm.Event ("close_dorong");
		switch (result)
		{
		case ShowResult.Finished:
			GetUnityAdsReward ();
			break;
		case ShowResult.Skipped:
			PublicManager.m_MainController.CloseLoading ();
			// "/n" in the configured text is turned into a real line break.
			PublicManager.m_MainController.Alert (msystem.GetUnityAdsDB ("Doroing_v2_Skip").Replace ("/n", System.Environment.NewLine), msystem.TextLoad (3), 0, string.Empty);
			break;
		case ShowResult.Failed:
			PublicManager.m_MainController.CloseLoading ();
			PublicManager.m_MainController.Alert (msystem.GetUnityAdsDB ("Doroing_v2_Failed").Replace ("/n", System.Environment.NewLine), msystem.TextLoad (3), 0, string.Empty);
			break;
		}
	}
    
	public void OnClick_Dorong()
	{
		PublicManager.m_SoundController.PlaySE_ID (18);
		PublicControl.m_SceneControl.Open_Garden_DorongInfo (this);
	}



	
	// V2 도롱이 광고 시청처리
	public void GetUnityAdsReward ()
	{
		// Flips the stored "Dororong" flag each time a reward is requested.
		Save.SaveBool("Dororong", !Load.LoadBool("Dororong"));
		// The reward setting has the form id=count; part 0 is sent as the item ID and part 1 as
		// the count.
		string[] rewardInfo = msystem.GetUnityAdsDB ("Doroing_v2_Reward").Split (new char[]{ '=' });

		// 서버 통신 준비
		string ConnectUrl = Memory.Instance.serverUrl + "/ajax_AcquireUnityAdsReward.aspx";
		Dictionary<string, string> ConnectForm = new Dictionary<string, string> ();
		ConnectForm.Add ("uuid", Memory.Instance.uuid);
		ConnectForm.Add ("user_key", Memory.Instance.userkey);
		ConnectForm.Add ("rewardItemType", "1");// 아이템 타입, 현재 단일 아이템 지급만 지원함
		ConnectForm.Add ("rewardItemID", rewardInfo [0]);// 아이템 고유 아이디
		ConnectForm.Add ("rewardItemCount", rewardInfo [1]);// 지급할 아이템 수량
		ConnectForm.Add ("cooldownInterval", msystem.GetUnityAdsDB ("Dorong_v2_Cooltime"));// 쿨타임 간격

		ConnectForm.Add ("currentTotalPlayCount", Memory.Instance.Ads_PlayCount_Total.ToString ());// 클라이언트에서 계산한 누적 광고 시청 횟수

		PublicManager.m_HttpRequester.Request_For_Structured<UnityAdsRequestRewardResponse> (ConnectUrl, ConnectForm, ResultUnityAdsReward, Fail_Connect);
	}

	void Fail_Connect(int result, string error)
	{
		// Only closes loading; no alert is shown here.
		PublicManager.m_MainController.CloseLoading ();

	}

	/// <summary>
	/// 리워드 지급 후 결과
	/// </summary>
	void ResultUnityAdsReward(UnityAdsRequestRewardResponse result)
	{
		if (result.result == 0) 
		{
			PublicManager.m_MainController.CloseLoading ();

			Memory.Instance.Ads_PlayCount_Today = result.playCount;
			Memory.Instance.Ads_PlayCount_Left = result.leftPlayCount;
			Memory.Instance.Ads_PlayCount_Total = result.totalPlayCount;
			// The server reports the seconds left, and the expiry is stored as local time plus
			// that.
			Memory.Instance.Ads_CoolTime = System.DateTime.Now.AddSeconds (result.cooldownExpireLeftTime);

			msystem.ChangeUserData(result.rewardItemID, result.rewardItemCount, true);
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
			PublicControl.m_SceneControl.Open_NewFindItem("1", result.rewardItemID.ToString(), result.rewardItemCount.ToString());

			// Showing the prompt again re-arms the hide timer for the next round.
			ShowDorong ();
		} 
		else 
		{
			//처리에 대한 실패
			Fail_Connect (result.result, "error");
		}
	}
}
