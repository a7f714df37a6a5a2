/*
 * Runs the popup that shows a newly found or mastered mandrake, a mandrake sent by mail, or a
 * received item. Each Show method records set_type and loads a data row into getDB. Mandrake views
 * then request an asset bundle, and AssetLoadMandrake or AssetLoadMandrakeMix sets the sprite and
 * texts, plays a sound and fires "show_win". ShowGetItem fills the window at once from the shared
 * icon atlas. Twitter settings are built only for show_type 0, receive the sprite in the load
 * callback, and are sent by OnTwitterAvailability. The loaded bundle is kept in Memory so
 * UnloadAsset can release it.
 */
using Syderex.CodeExtensions;
using UnityEngine;
using System;
using System.Collections.Generic;

public class NewFind_Mandrake : MonoBehaviour {

	public tk2dBaseSprite Object_type_title; 
	public GameObject Object_background2;
	public GameObject Object_mandrake;
	public GameObject Object_info_no;
	public GameObject Object_info_title;
	public GameObject Object_info_name;
    public GameObject TwitterCommitCheck;
    public GameObject TwitterCommitButton;
    public GameObject TwitterCommitButtonText;

    string mandrake_type;
	string mandrake_id;

	Dictionary<string, string> getDB;
	/// <summary>
	/// Records which kind of content is showing: "mandrake", "mix_mandrake", "mail_mandrake", or
	/// the item_type given to ShowGetItem. AcceptRain branches on it.
	/// </summary>
	string set_type;

	/// <summary>
	/// Filled from the bundle when the row's voice_detail is not "-", and played by SetVoiceAsset.
	/// </summary>
	AudioClip voice_clip;


    /// <summary>
    /// Null unless a Show call with show_type 0 created it. ShowGetItem clears it, and the load
    /// callbacks check it for null before storing the sprite.
    /// </summary>
    TwitterImageCommitter.SettingGroup twitterImageCommitSettings;


    public void ShowMandrake(int item_type, int item_id, int show_type)
	{
		set_type = "mandrake";

		// Only this view hides the second background; the mix and mail views leave it unchanged.
		Object_background2.SetActive(false);

		// show_type 0 and 1 choose the title sprite; any other value keeps the previous one.
		if (0 == show_type)
		{
			Object_type_title.SetSprite("UI_NewFind_Title_Mand");
		}
		else if (1 == show_type)
		{
			Object_type_title.SetSprite("UI_Master_Title_Mand");
		}

		mandrake_type = item_type.ToString ();
		mandrake_id = item_id.ToString ();

		getDB = msystem.GetMandrakeData(mandrake_type, mandrake_id);	
		// Normal and rare mandrakes come from a bundle named after their group. The loaded bundle
		// reaches AssetLoadMandrake.
		PublicManager.m_AssetLoader.GetSingleAssetBundle (string.Format("mand_group_{0}.unity3d", getDB ["group"]), AssetLoadMandrake);

		
		// The share button and its check mark start hidden and are only shown for a new find when
		// the twitter_post_system_open setting is "1". The check mark shows when CheckSNSResult
		// reports this mandrake.
		TwitterCommitCheck.SetActive(false);

		TwitterCommitButton.SetActive(false);
		TwitterCommitButtonText.SetActive(false);

        if (0 == show_type)
        {
            if ("1" == msystem.SettingLoad("twitter_post_system_open"))
            {
                TwitterCommitButton.SetActive(true);
                TwitterCommitButtonText.SetActive(true);

                if (msystem.CheckSNSResult(mandrake_type.ToInt(), mandrake_id.ToInt()))
                {
                    TwitterCommitCheck.SetActive(true);
                }
            }

            // Input Data.
            twitterImageCommitSettings = new TwitterImageCommitter.SettingGroup();

            twitterImageCommitSettings.MandrakeID = mandrake_id;

            // Types "0", "1" and "2" each pick a reward record type and a frame image. Any other
            // type leaves those fields unset.
            if ("0" == mandrake_type)
            {
                twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeNormal;
                twitterImageCommitSettings.BackgroundImageName = "sns_frame_01";
            }
            else if ("1" == mandrake_type)
            {
                twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeRare;
                twitterImageCommitSettings.BackgroundImageName = "sns_frame_02";
            }
            else if ("2" == mandrake_type)
            {
                twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeMix;
                twitterImageCommitSettings.BackgroundImageName = "sns_frame_03";
            }
        }
	}

	void AssetLoadMandrake (AssetBundle tmp_AssetBundle)
	{
		// A null bundle skips both the voice and the sprite change, but the texts, sound and
		// "show_win" still run.
		if (getDB ["voice_detail"] != "-" && tmp_AssetBundle != null)
			voice_clip = Memory.LoadAsset (tmp_AssetBundle, getDB ["voice_detail"]);

		Debug.Log(string.Format("atlas_mand_group{0}", getDB ["group"]));

		// Kept in Memory, even when null, so UnloadAsset can release it later.
		Memory.Instance.get_AssetBundle_MandrakeDetail = tmp_AssetBundle;

		tk2dBaseSprite tmp_tk2dBaseSprite = Object_mandrake.GetComponent<tk2dBaseSprite> ();
		if (tmp_AssetBundle != null) {
			tk2dSpriteCollectionData asset_col = Memory.LoadAsset<tk2dSpriteCollectionData> (tmp_AssetBundle, string.Format("atlas_mand_group{0}", getDB ["group"]));
			tmp_tk2dBaseSprite.SetSprite (asset_col, getDB ["sprite"]);
		}
		// Resets the scale to 1, because ShowGetItem enlarges the same sprite to 1.5 for materials
		// and seeds.
		tmp_tk2dBaseSprite.scale = new Vector3 (1f, 1f, 1f);

        // Set image for twitter image commit system.
        if (null != twitterImageCommitSettings)
        {
            twitterImageCommitSettings.MandrakeImage = tmp_tk2dBaseSprite;
            twitterImageCommitSettings.MandrakeImageName = getDB["sprite"];
        }


        // Format text 107 takes the row's no and category_name. OnTwitterAvailability builds the
        // shared image's group text the same way.
        Object_info_no.GetComponent<RPGTextMesh>().Text = string.Format (msystem.TextLoad (107), getDB ["no"], getDB ["category_name"]);
		Object_info_title.GetComponent<RPGTextMesh>().Text = getDB ["character_title"];
		Object_info_name.GetComponent<RPGTextMesh>().Text = getDB ["character_name"];

		// Sound Play!
		PublicManager.m_SoundController.PlaySE_ID (11);
		// fsm에서 보이기 함수 호출.
		GetComponent<PlayMakerFSM>().Fsm.Event ("show_win");
	}


	public void ShowMandrakeMix(int item_type, int item_id, int show_type)
	{
		set_type = "mix_mandrake";
		if (0 == show_type)
		{
			Object_type_title.SetSprite("UI_NewFind_Title_Mand");
		}
		else if (1 == show_type)
		{
			Object_type_title.SetSprite("UI_Master_Title_Mand");
		}
		
		mandrake_type = item_type.ToString ();
		mandrake_id = item_id.ToString ();

		getDB = msystem.GetMandrakeData(mandrake_type, mandrake_id);	
		// Mix mandrakes load a bundle named after the row's asset value. The same value names the
		// sprite collection inside it.
		PublicManager.m_AssetLoader.GetSingleAssetBundle (string.Format("{0}.unity3d", getDB ["asset"]), AssetLoadMandrakeMix);

		
		TwitterCommitCheck.SetActive(false);

		TwitterCommitButton.SetActive(false);
		TwitterCommitButtonText.SetActive(false);

        if (0 == show_type)
        {
            if ("1" == msystem.SettingLoad("twitter_post_system_open"))
            {
                TwitterCommitButton.SetActive(true);
                TwitterCommitButtonText.SetActive(true);

                if (msystem.CheckSNSResult(mandrake_type.ToInt(), mandrake_id.ToInt()))
                {
                    TwitterCommitCheck.SetActive(true);
                }
            }

            // Input Data.
            twitterImageCommitSettings = new TwitterImageCommitter.SettingGroup();

            twitterImageCommitSettings.MandrakeID = mandrake_id;

            if ("0" == mandrake_type)
            {
                twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeNormal;
                twitterImageCommitSettings.BackgroundImageName = "sns_frame_01";
            }
            else if ("1" == mandrake_type)
            {
                twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeRare;
                twitterImageCommitSettings.BackgroundImageName = "sns_frame_02";
            }
            else if ("2" == mandrake_type)
            {
                twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeMix;
                twitterImageCommitSettings.BackgroundImageName = "sns_frame_03";
            }
        }
	}


	/// <summary>
	/// item_type is not read. mand_type "2" takes the mix bundle path; every other value takes the
	/// group path. No Twitter settings are created for this view.
	/// </summary>
	public void ShowMandrakeMail(string item_type, string item_id, string mand_type)
	{
		// 제외.
		TwitterCommitCheck.SetActive(false);
		TwitterCommitButton.SetActive(false);
		TwitterCommitButtonText.SetActive(false);

		set_type = "mail_mandrake";

		Object_type_title.SetSprite("UI_NewFind_Title_Mand");

		getDB = msystem.GetMandrakeData(mand_type, item_id);

		if (mand_type == "2") {

			PublicManager.m_AssetLoader.GetSingleAssetBundle (string.Format("{0}.unity3d", getDB ["asset"]), AssetLoadMandrakeMix);

		} else {

			PublicManager.m_AssetLoader.GetSingleAssetBundle (string.Format("mand_group_{0}.unity3d", getDB ["group"]), AssetLoadMandrake);

		}
	}

	void AssetLoadMandrakeMix (AssetBundle tmp_AssetBundle)
	{
		// Unlike AssetLoadMandrake, this callback does not test the bundle for null before using
		// it.
		if (getDB ["voice_detail"] != "-")
			voice_clip = Memory.LoadAsset (tmp_AssetBundle, getDB ["voice_detail"]);

		tk2dSpriteCollectionData asset_col = Memory.LoadAsset<tk2dSpriteCollectionData> (tmp_AssetBundle, string.Format("{0}", getDB ["asset"]));
		Memory.Instance.get_AssetBundle_MandrakeDetail = tmp_AssetBundle;

		tk2dBaseSprite tmp_tk2dBaseSprite = Object_mandrake.GetComponent<tk2dBaseSprite> ();
		tmp_tk2dBaseSprite.SetSprite (asset_col, getDB ["sprite"]);
		tmp_tk2dBaseSprite.scale = new Vector3 (1f, 1f, 1f);

        // Set image for twitter image commit system.
        if (null != twitterImageCommitSettings)
        {
            twitterImageCommitSettings.MandrakeImage = tmp_tk2dBaseSprite;
            twitterImageCommitSettings.MandrakeImageName = getDB["sprite"];
        }

        Object_info_no.GetComponent<RPGTextMesh>().Text = string.Format(msystem.TextLoad(107), getDB["no"], getDB["category_name"]);
		Object_info_title.GetComponent<RPGTextMesh>().Text = getDB["character_title"];
		Object_info_name.GetComponent<RPGTextMesh>().Text = getDB["character_name"];

		PublicManager.m_SoundController.PlaySE_ID (11);

		GetComponent<PlayMakerFSM>().Fsm.Event ("show_win");
	}


	/// <summary>
	/// Branches on item_type: "material" uses the first combine-material row, "1" uses item_id 1 or
	/// 2, "2" uses ids 140, 141 or 142, "9" uses seed data, and anything else shows a generic
	/// present icon. In branches "1" and "2" an unmatched id keeps the previous sprite. No branch
	/// loads a bundle.
	/// </summary>
	public void ShowGetItem(string item_type, string item_id, string get_count)
	{
        // 혼합 만드라고라 다운받게 유도할때도 invoking으로 음성파일을 불러와 트위터 이미지파일이 찍혀버림.(ShowMandrakeMix-> mail/ShowGetItem)
        // 이미지 파일이 혼합 만들라고라의 것으로 변경되었을 경우, 기존의 트위터 세팅을 없애줌.
        twitterImageCommitSettings = null;

        // 제외.
        TwitterCommitCheck.SetActive(false);
		TwitterCommitButton.SetActive(false);
		TwitterCommitButtonText.SetActive(false);

		// 노란 라벨 숨김.
		Object_type_title.transform.localScale = new Vector3 (0f, 0f, 0f);

		tk2dBaseSprite tmp_tk2dBaseSprite = Object_mandrake.GetComponent<tk2dBaseSprite>();

		set_type = item_type;

		if (item_type == "material")
		{
			// Indexing the result with [0] assumes the id lookup returns a row with key 0.
			getDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData ("db_combine_mate_list_v2", "id", item_id) [0];

			tmp_tk2dBaseSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, getDB["icon"]);
			// Only the material and seed branches set the scale to 1.5; the other branches keep
			// the current scale.
			tmp_tk2dBaseSprite.scale = new Vector3 (1.5f, 1.5f, 1f);

			Object_info_no.GetComponent<RPGTextMesh>().Text = getDB ["name"];
			Object_info_title.GetComponent<RPGTextMesh>().Text = string.Format(msystem.TextLoad(357), get_count);
			Object_info_name.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(356);
		}
		else
		if (item_type == "1")
		{
			if (item_id == "1")
			{
				tmp_tk2dBaseSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_coin_04");
				Object_info_name.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(87);	
			}
			else if (item_id == "2")
			{
				tmp_tk2dBaseSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_star_05");
				Object_info_name.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(88);
			}
			
			Object_info_no.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(356);
			Object_info_title.GetComponent<RPGTextMesh>().Text = get_count;
		}
		else
		if (item_type == "2")
		{
			if (item_id == "140")
			{
				tmp_tk2dBaseSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_water_01");
				
				Object_info_no.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(356);
				Object_info_title.GetComponent<RPGTextMesh>().Text = string.Format(msystem.TextLoad(357), get_count);
				Object_info_name.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(90);
			}
			else if(item_id == "141")
			{
				tmp_tk2dBaseSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_ticket_141");

				Object_info_no.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(356);
				Object_info_title.GetComponent<RPGTextMesh>().Text = string.Format(msystem.TextLoad(357), get_count);
				Object_info_name.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(387);
			}
			else if(item_id == "142")
			{
				tmp_tk2dBaseSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_ticket_142");

				Object_info_no.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(356);
				Object_info_title.GetComponent<RPGTextMesh>().Text = string.Format(msystem.TextLoad(357), get_count);
				Object_info_name.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(388);
			}

		}
		else if (item_type == "9")
		{
			getDB = msystem.LoadSeedDataTypeDictionary(item_id);

			tmp_tk2dBaseSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, getDB["sprite"]);
			tmp_tk2dBaseSprite.scale = new Vector3(1.5f, 1.5f, 1f);

			Object_info_no.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(356);
			Object_info_title.GetComponent<RPGTextMesh>().Text = string.Empty;
			Object_info_name.GetComponent<RPGTextMesh>().Text = getDB["name"];
		}
		else
		{
			tmp_tk2dBaseSprite.SetSprite (Memory.Instance.Asset_icon_mand_asset_col, "UI_present_icon");

			Object_info_no.GetComponent<RPGTextMesh> ().Text = string.Empty;
			Object_info_title.GetComponent<RPGTextMesh> ().Text = msystem.TextLoad(356);
			Object_info_name.GetComponent<RPGTextMesh> ().Text = string.Empty;
		}

		// Sound Play!
		PublicManager.m_SoundController.PlaySE_ID (11);
		// fsm에서 보이기 함수 호출.
		GetComponent<PlayMakerFSM>().Fsm.Event ("show_win");
	}

	void SetVoiceAsset()
	{
		// Plays the clip once on channel 0 and sets the volume of the returned sound id to the
		// stored sound-effect volume.
		if (voice_clip != null)
		{
			int id = SoundManager.GetSingleton().PlayClip(voice_clip, false, 0);
			SoundManager.GetSingleton().SetVolume(id, Memory.Instance.VolumeSE);
		}
	}

	public void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	void UnloadAsset()
	{
		if (Memory.Instance.get_AssetBundle_MandrakeDetail != null)
			Memory.Instance.get_AssetBundle_MandrakeDetail.Unload (true);
	}

	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	/// <summary>
	/// The bundle is always unloaded. The sprinkler update and the Show_New_Info reset happen only
	/// when set_type is "mandrake", so mix, mail and item views skip them.
	/// </summary>
	public void AcceptRain()
	{
		UnloadAsset ();

		if (set_type == "mandrake")
		{
			PublicManager.m_MainController.ShowLoading ();
		
			GameObject.Find ("Garden_Sprinkler").GetComponent<Garden_item_sprinker> ().FindNewReduceTime ();

			PublicManager.m_MainController.Show_New_Info = false;
		}
	}

    public void OnTouchPostTwitter()
    {
		// Reports whether the device's Twitter sharing service is available and passes the answer
		// on.
		OnTwitterAvailability (NPBinding.Sharing.IsTwitterShareServiceAvailable());
	}

	public void OnTwitterAvailability(bool is_available) {
		// if twitter is available
		if (is_available)
		{
			PublicManager.m_MainController.ShowSnsScreenShot(true);

			GameObject tmp_SnsManager = PublicManager.m_MainController.GetSnsScreenShotObject();
			TwitterImageCommitter tmp_TwitterImageCommitter = tmp_SnsManager.GetComponent<TwitterImageCommitter>();

			// Expects twitterImageCommitSettings from a show_type 0 call. The three texts repeat
			// what the popup shows before the settings go to the committer on the screenshot
			// object.
			twitterImageCommitSettings.GroupText = string.Format(msystem.TextLoad(107), getDB["no"], getDB["category_name"]);
			twitterImageCommitSettings.CategoryText = getDB["character_title"];
			twitterImageCommitSettings.NameText = getDB["character_name"];
			tmp_TwitterImageCommitter.Do(twitterImageCommitSettings);
		}
		else
		{
			// if twitter is unavailable
			PublicManager.m_MainController.Confirm(msystem.TextLoad(460), msystem.TextLoad(3), this.gameObject, "OnInstallTwitterConfirm", "OnInstallTwitterCancel");
		}
	}

    public void OnInstallTwitterConfirm()
    {
        // Opens the address stored in the url_twitter_android setting.
        Application.OpenURL(msystem.SettingLoad("url_twitter_android"));
    }

    public void OnInstallTwitterCancel()
    {
    }
}
