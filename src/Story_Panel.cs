/*
 * Runs a story window in the manner of a visual novel. ShowStory looks up the story row and its
 * page rows, turns the main BGM down and offers start buttons that depend on whether a narration
 * voice bundle is needed and present locally. The chosen button leads through optional voice
 * download and loading, then background and character bundle loading, each step continuing from
 * the previous step's callback, until the PlayMakerFSM gets start_story. Pages are then drawn one
 * at a time by ShowStoryDetail, advanced by StoryNext or jumped past by StorySkip. UnloadAsset
 * later releases the bundles kept in Memory, fires the caller's callback and can open an
 * illustration panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using OwlDataAssetComponent;

public class Story_Panel : MonoBehaviour
{
	public RPGTextMesh			Object_Title_title;
	public GameObject 			Object_Story_Panel;
	public tk2dBaseSprite 		Object_Story_BG;
	public tk2dBaseSprite 		Object_Story_Mandrake_1;
	public tk2dBaseSprite 		Object_Story_Mandrake_2;
	public tk2dBaseSprite 		Object_Story_Mandrake_3;
	public RPGTextMesh			Object_Story_Name;
	public RPGTextMesh			Object_Story_Talk;
	public RPGTextMesh			Object_Story_Title;
	public GameObject			Object_Finish_Panel;
	public GameObject 			Object_Button_Start_DownAsset;
	public GameObject 			Object_Button_Start_NotDownAsset;
	public GameObject 			Object_Button_Start_AleadyDownAsset;

    /// <summary>
    /// Rows of db_story_list matching the story id; only row 0 is read, for name, db_set, key,
    /// voice_asset, story_bg_no and group.
    /// </summary>
    Dictionary<int, Dictionary<string, string>> getDB;
	/// <summary>
	/// One row per page, looked up in the table named by the story row's db_set using its key; row
	/// order is page order.
	/// </summary>
	Dictionary<int, Dictionary<string, string>> getDetailDB;

    /// <summary>
    /// Index into getDetailDB of the page on screen; a value equal to the row count means the story
    /// is finished.
    /// </summary>
    int Story_Page;
    int get_after_illust_id;
	/// <summary>
	/// Set once the finish panel is shown or the window is closed, so later StoryNext, StorySkip
	/// and StoryClose calls do nothing.
	/// </summary>
	bool story_end = false;
	bool get_illust_first = false;

	/// <summary>
	/// Callback target and method name used by UnloadAsset; only ShowStoryTypeMsg assigns them.
	/// </summary>
	GameObject	set_target = null;
	string	set_msg;

	bool voice_download = false;
	bool voice_check = false;
	int now_story_id;

    /// <summary>
    /// Same as ShowStory without the illustration-first flag, but first records which object gets
    /// set_msg once the story's bundles are unloaded.
    /// </summary>
    public void ShowStoryTypeMsg( int item_id, int after_illust_id, GameObject a_target, string a_msg )
    {
		set_target = a_target;
		set_msg = a_msg;
		ShowStory( item_id, after_illust_id, false );
    }
    void HideStartButton()
    {
        Object_Button_Start_DownAsset.SetActive(false);
        Object_Button_Start_NotDownAsset.SetActive(false);
        Object_Button_Start_AleadyDownAsset.SetActive(false);
    }
    /// <summary>
    /// Resets the page index and voice state and picks the data rows; the voice check at the end
    /// decides which start button appears.
    /// </summary>
    public void ShowStory( int item_id, int after_illust_id, bool illust_first = false )
	{
		Memory.Instance.VoicePlayState = false;
        Object_Finish_Panel.SetActive(false);
        HideStartButton();
		get_illust_first = illust_first;

		get_after_illust_id = after_illust_id;
		Story_Page = 0;

		// The main BGM channel is turned down to 0.0001 here, and CloseWin resumes the main BGM
		// when the window closes.
		PublicManager.m_SoundController.SetVolume(Memory.Instance.MainBGM_Chanel, 0.0001f, 0.0f);
        PublicManager.m_SoundController.PlaySE_ID(11); // Open

		getDB = OwlDataAssetManager.Instance.FindData("db_story_list", "id", item_id.ToString());
		// The detail table name comes from the story row itself, so each story can point at a
		// different table; every row sharing the story's key becomes a page.
		getDetailDB = OwlDataAssetManager.Instance.FindData(getDB[0]["db_set"], "key", getDB[0]["key"]);

		now_story_id = item_id;
		Object_Title_title.Text = getDB[0]["name"];
        Object_Story_Title.Text = getDB[0]["name"];
        CheckVoiceFile();
    }
    /// <summary>
    /// Story 1 and stories whose voice_asset is "-" count as present without a file check;
    /// otherwise the local checker looks for "&lt;voice_asset&gt;.unity3d" and reports to
    /// VoiceAssetFileResult.
    /// </summary>
    void CheckVoiceFile()
    {
        if (now_story_id == 1)
        {
            VoiceAssetFileResult(true);
        }
        else if (getDB[0]["voice_asset"] == "-")
        {
            VoiceAssetFileResult(true);
        }
        else
        {
            string voiceAssetName = string.Format("{0}.unity3d", getDB[0]["voice_asset"]);
            PublicManager.m_LocalFileChecker.CheckFile(voiceAssetName, VoiceAssetFileResult);
        }
    }
    /// <summary>
    /// true shows only the already-downloaded button; false shows both the download button and the
    /// play-without-voice button. Either way the buttons are set before the show_win event opens
    /// the window.
    /// </summary>
    void VoiceAssetFileResult( bool arg_result )
    {
        if (arg_result)
        {
            // 파일 있음
            Object_Button_Start_AleadyDownAsset.SetActive(true);
        }
        else
        {
            // 파일 없음
            Object_Button_Start_DownAsset.SetActive(true);
            Object_Button_Start_NotDownAsset.SetActive(true);
        }
        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");        
    }
    /// <summary> 나레이션 보이스가 있는 경우 로컬의 아셋파일을 체크한다
    /// ① Story_Panel.cs::ShowStory() -> ② CheckVoiceFile() -> ③ VoiceAssetFileResult() -> ④ StartStory_AleadyDownAsset()
    ///                                                                                 ->   StartStory_DownAsset() = UpdateStart_VoiceFiles()
    ///                                                                                  ->   StartStory_NotDownAsset()
    /// </summary>

        #region 대화창 보이스 있어 다운 되어있는 경우. 
        void StartStory_AleadyDownAsset()
        {
            PublicManager.m_SoundController.PlaySE_ID(2);
            
            HideStartButton();

            // Story 1 plays from the clips already held in VoiceStory01, and a "-" story has no
            // voice, so both go straight to the background; any other story goes through
            // UpdateStart_VoiceFiles, which downloads the .cfg before loading the bundle.
            if (now_story_id == 1)
            {
                Memory.Instance.VoiceStory = Memory.Instance.VoiceStory01;
                DownloadStoryBG();
            }
            else if (getDB[0]["voice_asset"] == "-")
            {
                DownloadStoryBG();
            }
            else
            {
                UpdateStart_VoiceFiles();
            }
        }
        #endregion

        #region 대화창 보이스 대화창 보이스 있어 다운 안되어 있는 경우. 
        void StartStory_DownAsset()
        {
            // Asks before downloading; the confirm dialog sends one of the two method names back
            // to this object, one starting the download and the other rerunning CheckVoiceFile,
            // which re-enables the start buttons and re-sends show_win.
            PublicManager.m_MainController.Confirm(msystem.TextLoad(402), msystem.TextLoad(3), gameObject, "UpdateStart_VoiceFiles", "CheckVoiceFile");
        }
        #endregion

    #region 대화창 보이스 없는 경우. - 다운 받을 필요 없이 들어간다.
    /// <summary>
    /// Plays the story without narration; VoicePlayState stays false from ShowStory, so pages of
    /// any story other than story 1 stay silent.
    /// </summary>
    void StartStory_NotDownAsset()
    {
        PublicManager.m_SoundController.PlaySE_ID(2);
        HideStartButton();
        DownloadStoryBG();
    }
    #endregion

    #region 대화창 보이스 있어 다운받는다.
    /// <summary>
    /// Downloads "&lt;voice_asset&gt;.cfg" with a "1/1" progress label and reports success or
    /// failure to ResultAssetBundleDownload.
    /// </summary>
    void UpdateStart_VoiceFiles()
    {
        HideStartButton();
        Memory.Instance.VoicePlayState = true;
        // VoicePlayState is set before the download starts, so pages play voice whenever this path
        // is taken and the download does not fail.
        GetComponent<AssetbundleDownloadControl>().AssetDownloadStart(String.Format("{0}.cfg", getDB[0]["voice_asset"]), ResultAssetBundleDownload, "1/1");
    }
    /// <summary>
    /// On success the voice bundle is loaded; on failure VoicePlayState is cleared so no page plays
    /// voice.
    /// </summary>
    void ResultAssetBundleDownload(bool result)
    {
        if (result)
        {
            LoadVoiceAsset();
        } else
        {
            // 다운로드 실패
            // The start buttons are shown again through CheckVoiceFile.
            Memory.Instance.VoicePlayState = false;
            CheckVoiceFile();
        }
    }
    #endregion

    #region 대화창 보이스 로드
    void LoadVoiceAsset()
    {
        // Loads "<voice_asset>.unity3d" and hands it to LoadVoiceAssetComplete.
        PublicManager.m_AssetLoader.GetSingleAssetBundle(String.Format("{0}.unity3d", getDB[0]["voice_asset"]), LoadVoiceAssetComplete);
    }

    AssetBundle voice_AssetBundleClip;

    void LoadVoiceAssetComplete( AssetBundle tmp_AssetBundle )
	{
        // A new dictionary replaces clips from an earlier story. Each distinct voice name in the
        // page rows is loaded once from the bundle; repeated names are skipped because Add throws
        // on a duplicate key.
        Memory.Instance.VoiceStory = new Dictionary<string, AudioClip>();
        for ( int i=0; i<getDetailDB.Count; i++ )
		{
            if (!Memory.Instance.VoiceStory.ContainsKey(getDetailDB[i]["voice"]))
            {
                Memory.Instance.VoiceStory.Add(getDetailDB[i]["voice"], Memory.LoadAsset(tmp_AssetBundle, getDetailDB[i]["voice"]));
            }
		}
        // Kept in Memory so UnloadAsset can unload it together with the clips loaded from it.
        Memory.Instance.get_AssetBundle_StoryVoice = tmp_AssetBundle;
  
        DownloadStoryBG();
    }
    #endregion

    #region 대화창 배경 표시
    void DownloadStoryBG()
    {
        // Example: story_bg_no "3" loads story_bg_3.unity3d, whose atlas atlas_story_bg_3 supplies
        // the sprite story_bg_3.
        PublicManager.m_AssetLoader.GetSingleAssetBundle( String.Format("story_bg_{0}.unity3d", getDB[0]["story_bg_no"]), LoadBGAssetComplete );
    }
    void LoadBGAssetComplete( AssetBundle tmp_AssetBundle )
    {
        object tmp_CollectionData = Memory.LoadAsset<tk2dSpriteCollectionData>( tmp_AssetBundle, String.Format("atlas_story_bg_{0}", getDB[0]["story_bg_no"]) ) as tk2dSpriteCollectionData;
        Object_Story_BG.SetSprite( tmp_CollectionData as tk2dSpriteCollectionData, String.Format("story_bg_{0}", getDB[0]["story_bg_no"]) );
        Memory.Instance.get_AssetBundle_StoryBG = tmp_AssetBundle;
        // The character bundle is requested only after the background is set, so the loading steps
        // always run in this order.
        PublicManager.m_AssetLoader.GetSingleAssetBundle( String.Format("mand_group_{0}.unity3d", getDB[0]["group"]), ShowMandrake );
    }
    #endregion

    #region 대화창 만드라고라들 표시
    void ShowMandrake( AssetBundle tmp_AssetBundle )
    {
        // A null bundle leaves the three character slots unchanged, but the bundle field is still
        // stored and the story still starts; otherwise each slot shows sprite 0 of the group atlas
        // until a page names its own sprite.
        if( tmp_AssetBundle != null )
        {
            object tmp_CollectionData = Memory.LoadAsset<tk2dSpriteCollectionData>( tmp_AssetBundle, String.Format("atlas_mand_group{0}", getDB[0]["group"]) );
            tk2dSpriteCollectionData tmp_data_Collection = tmp_CollectionData as tk2dSpriteCollectionData;

            Object_Story_Mandrake_1.SetSprite( tmp_data_Collection, 0 );
            Object_Story_Mandrake_2.SetSprite( tmp_data_Collection, 0 );
            Object_Story_Mandrake_3.SetSprite( tmp_data_Collection, 0 );
        }
        Memory.Instance.get_AssetBundle_StoryMand = tmp_AssetBundle;

        StartStory();
    }
    #endregion
	
	void StartStory()
	{
        PublicManager.m_SoundController.PlayBGM_ID(3); // start story bgm
		GetComponent<PlayMakerFSM>().Fsm.Event("start_story");
	}

    /// <summary>
    /// Draws page Story_Page, or shows the finish panel once the index reaches the row count.
    /// Example: with 5 page rows, pages 0 to 4 are drawn, and StoryNext from page 4 moves to 5,
    /// which finishes.
    /// </summary>
    void ShowStoryDetail()
    {
        if (Story_Page >= getDetailDB.Count)
        {
            ShowFinish();
			story_end = true;
        }
        else
        {
            // 캐릭터 그리기
            if (getDetailDB[Story_Page]["cutin_image1"] != "-")
            {
                // When the slot has an image, a cutin_fx1 value other than "-" is sent as the slot
                // FSM's event name; fade_in starts the slot from zero scale and any other effect
                // from full scale. Slots 2 and 3 follow the same rules with their own columns.
                if (getDetailDB[Story_Page]["cutin_fx1"] != "-")
                {
                    if (getDetailDB[Story_Page]["cutin_fx1"] == "fade_in")
                    {
                        Object_Story_Mandrake_1.transform.localScale = new Vector3(0f, 0f, 0f);
                    }
                    else
                    {
                        Object_Story_Mandrake_1.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    Object_Story_Mandrake_1.GetComponent<PlayMakerFSM>().Fsm.Event(getDetailDB[Story_Page]["cutin_fx1"]);
                }
                else
                {
                    Object_Story_Mandrake_1.transform.localScale = new Vector3(1f, 1f, 1f);
                    Object_Story_Mandrake_1.GetComponent<PlayMakerFSM>().Fsm.Event("default");
                }
                Object_Story_Mandrake_1.SetSprite( getDetailDB[Story_Page]["cutin_image1"] );
            }
            else
            {
                // An image of "-" hides the slot by zero scale and resets its FSM to default.
                Object_Story_Mandrake_1.transform.localScale = new Vector3(0f, 0f, 0f);
                Object_Story_Mandrake_1.GetComponent<PlayMakerFSM>().Fsm.Event("default");
            }

            if (getDetailDB[Story_Page]["cutin_image2"] != "-")
            {
                if (getDetailDB[Story_Page]["cutin_fx2"] != "-")
                {
                    if (getDetailDB[Story_Page]["cutin_fx2"] == "fade_in")
                    {
                        Object_Story_Mandrake_2.transform.localScale = new Vector3(0f, 0f, 0f);
                    }
                    else
                    {
                        Object_Story_Mandrake_2.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    Object_Story_Mandrake_2.GetComponent<PlayMakerFSM>().Fsm.Event(getDetailDB[Story_Page]["cutin_fx2"]);
                }
                else
                {
                    Object_Story_Mandrake_2.transform.localScale = new Vector3(1f, 1f, 1f);
                    Object_Story_Mandrake_2.GetComponent<PlayMakerFSM>().Fsm.Event("default");
                }
                Object_Story_Mandrake_2.SetSprite( getDetailDB[Story_Page]["cutin_image2"] );
            }
            else
            {
                Object_Story_Mandrake_2.transform.localScale = new Vector3(0f, 0f, 0f);
                Object_Story_Mandrake_2.GetComponent<PlayMakerFSM>().Fsm.Event("default");
            }

            if (getDetailDB[Story_Page]["cutin_image3"] != "-")
            {
                if (getDetailDB[Story_Page]["cutin_fx3"] != "-")
                {
                    if (getDetailDB[Story_Page]["cutin_fx3"] == "fade_in")
                    {
                        Object_Story_Mandrake_3.transform.localScale = new Vector3(0f, 0f, 0f);
                    }
                    else
                    {
                        Object_Story_Mandrake_3.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    Object_Story_Mandrake_3.GetComponent<PlayMakerFSM>().Fsm.Event(getDetailDB[Story_Page]["cutin_fx3"]);
                }
                else
                {
                    Object_Story_Mandrake_3.transform.localScale = new Vector3(1f, 1f, 1f);
                    Object_Story_Mandrake_3.GetComponent<PlayMakerFSM>().Fsm.Event("default");
                }
                Object_Story_Mandrake_3.SetSprite( getDetailDB[Story_Page]["cutin_image3"] );
            }
            else
            {
                Object_Story_Mandrake_3.transform.localScale = new Vector3(0f, 0f, 0f);
                Object_Story_Mandrake_3.GetComponent<PlayMakerFSM>().Fsm.Event("default");
            }

            // talk_target is sent as an event to the panel's FSM, so its values must match event
            // names there.
            Object_Story_Panel.GetComponent<PlayMakerFSM>().Fsm.Event(getDetailDB[Story_Page]["talk_target"]);
			
			// [user] becomes the URL-unescaped nickname, and in the text the literal two
			// characters /n become a line break. Example: "Hi [user]/nWelcome" with nickname
			// "Kim%20A" shows "Hi Kim A" and "Welcome" on two lines.
			Object_Story_Name.Text = getDetailDB[Story_Page]["name"].Replace("[user]", WWW.UnEscapeURL( Memory.Instance.user_nick ));
			string tmp_Text = getDetailDB[Story_Page]["text"].Replace("/n", Environment.NewLine);
			Object_Story_Talk.Text = tmp_Text.Replace("[user]", WWW.UnEscapeURL( Memory.Instance.user_nick ));

            // Voice plays for story 1 or when the download path set VoicePlayState, and only if
            // neither the story's voice_asset nor the page's voice is "-"; the clip is chosen by
            // the page's voice name.
            if (now_story_id == 1 || Memory.Instance.VoicePlayState)
            {
                if (getDB[0]["voice_asset"] != "-" && getDetailDB[Story_Page]["voice"] != "-")
                {
                    PublicManager.m_SoundController.PlaySE_Talk(getDetailDB[Story_Page]["voice"]);
                }
            }
		}
	}

    /// <summary>
    /// Advances one page; ignored after the story ended, so a late tap cannot step past the finish.
    /// </summary>
    void StoryNext()
    {
		if( !story_end )
		{
	        PublicManager.m_SoundController.PlaySE_ID(2);
	
	        Story_Page++;
	        ShowStoryDetail();
		}
    }

    void ShowFinish()
    {
        // Talk playback is stopped under the same condition that lets ShowStoryDetail start it.
        if (now_story_id == 1 || Memory.Instance.VoicePlayState)
        {
            PublicManager.m_SoundController.PlaySE_TalkStop();
        }
        PublicManager.m_SoundController.PlayBGM_Stop();

        Object_Finish_Panel.SetActive(true);
        Object_Finish_Panel.GetComponent<PlayMakerFSM>().Fsm.Event("start");
    }

    /// <summary>
    /// Jumps straight to the finish by setting the index to the row count.
    /// </summary>
    void StorySkip()
    {
		if( ! story_end )
		{
	        PublicManager.m_SoundController.PlaySE_ID(2);
	
			Story_Page = getDetailDB.Count;
	        ShowStoryDetail();
		}
    }
    /// <summary>
    /// Closes without showing the finish panel; story_end then blocks further page calls.
    /// </summary>
    void StoryClose()
    {
		if( ! story_end )
		{
			CloseWin();
			story_end = true;
		}
    }

    void CloseWin()
    {
        PublicManager.m_SoundController.PlayBGM_ResumeMain();
        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    /// <summary>
    /// Releases the three bundles stored in Memory by the loading chain, destroying the assets
    /// loaded from them. It then sends set_msg to the target if ShowStoryTypeMsg set one, and opens
    /// the illustration panel when a nonzero after-illust id was given, passing the illust-first
    /// flag from ShowStory.
    /// </summary>
    void UnloadAsset()
    {
        if (Memory.Instance.get_AssetBundle_StoryBG != null)
        {
            Memory.Instance.get_AssetBundle_StoryBG.Unload(true);
        }
        if (Memory.Instance.get_AssetBundle_StoryMand != null)
        {
            Memory.Instance.get_AssetBundle_StoryMand.Unload(true);
        }
        if( Memory.Instance.get_AssetBundle_StoryVoice != null )
        {
            Memory.Instance.get_AssetBundle_StoryVoice.Unload(true);
        }

		if( set_target != null )
		{
			set_target.SendMessage( set_msg, SendMessageOptions.DontRequireReceiver );
		}
		if( get_after_illust_id != 0 )
		{
			PublicControl.m_SceneControl.Open_DetailIllustPanel( get_after_illust_id.ToString(), get_illust_first );
		}
    }
}
