/*
 * Runs a scripted first-run tutorial scene and then hands off to the main scene. Start loads three
 * voice asset bundles one after another, or skips them in review mode. The tutorial loop then
 * begins: StartTutorial passes the current Memory.Instance.Tutorail_step and the callback name
 * GetTutorialEnd to the main controller's tutorial display. GetTutorialEnd spawns a touch focus
 * for that id, and FocusTouch applies the step's UI change, advances the step and calls
 * StartTutorial again. Step 10 opens a story panel whose StoryEnd callback resumes at step 11.
 * Step 16 starts a server loop that creates missing pot cool times one request per pass and, once
 * pots 1 to 3 all have one, frees the voice bundles and loads the main scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using CodeStage;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Genuine.CodeHash;
using CodeStage.AntiCheat.Time;
using CodeStage.AntiCheat.Detectors;
using UnityEngine.Purchasing;
using System;
using Syderex.CodeExtensions;
using CodeStage.AntiCheat.Genuine;

/// <summary>
/// Progress is kept in Memory.Instance.Tutorail_step, not in this component. Every FocusTouch case
/// except 9 and 10 sets it before calling StartTutorial, so the value handed to the tutorial
/// display is the next step.
/// </summary>
public class Tutorial_Scene : MonoBehaviour {
	//홍당무 
	public GameObject					obj_TouchFocus;					//초점 잡는 마법진 프리팹
	public GameObject					panel_flower_info;				//화분 정보창
	public RPGTextMesh					panel_flower_info_title;		//화분 정보창 제목
	/// <summary>
	/// Steps 2, 3 and 10 swap this sprite between flower_0_4, flower_0_1 and flower_0_2 to show the
	/// pot's state.
	/// </summary>
	public tk2dBaseSprite				obj_flower;						
	public tk2dBaseSprite				obj_pot_icon;
	public GameObject					obj_flower_time;
	public GameObject					obj_fx_mandrake;				//뽑을때 나오는거
	public AudioClip					sound_fx_mandrake;
	public tk2dTextMesh					label_mandrake_count;
	/// <summary>
	/// The coin and star labels only receive fixed literal text at given steps ("0", "50", "30",
	/// "2", "20"); nothing in this class stores these amounts.
	/// </summary>
	public tk2dTextMesh					label_have_coin;				//보유 코인 텍스트
	public tk2dTextMesh					label_have_star;				//보유스타 텍스트
	//타멍게임 
	public GameObject					menu_bottom;					//하단메뉴 버튼( 닫아주기)
	/// <summary>
	/// The panels in this group are hidden with localScale (0,0,1) and shown with (1,1,1) rather
	/// than SetActive, so their objects stay active while hidden.
	/// </summary>
	public GameObject					panel_garden_pot;				//텃밭 패널 
	public GameObject					panel_tamhum_map;				//타멍지도 패널
	public GameObject					panel_tamhum_list;				//타멍리스트 패널
	public GameObject					grid_tamhum_list;				//타멍리스트 그리드(리스트 정보 넣어주기)
	public GameObject					panel_friend_select;			//도움이 선택 패널
	public RPGTextMesh					my_nickname;					//자신 닉네임
	public RPGTextMesh					my_mandname;					//자신 홍당무 이름
	public tk2dBaseSprite				my_avataicon;					//내 프로필 사진
	public tk2dTextMesh					my_reducetime;					//감소된 시간
	public RPGTextMesh					friend_nickname;				//친구 닉네임
	public RPGTextMesh					friend_mandname;				//친구 홍당무 이름
	public tk2dBaseSprite				friend_avataicon;				//친구 프로필 사진
	public tk2dTextMesh					friend_reducetime;				//감소된 시간
	public GameObject					check_friend;					//핑크색 체크표시
	public GameObject					panel_tamhum_gogo;				//타멍고고 패널 
	public GameObject					panel_tamhum_complete;			//타멍완료 패널
	public GameObject					panel_story_view;				//타멍 완료 후 스토리

	/// <summary>
	/// Holds the most recent focus instance; each Gen_Focus call overwrites it.
	/// </summary>
	private GameObject 					get_TouchFocus;  				//초점 가져오기

	//제주씨 튜토리얼
	public GameObject					panel_Shop_PotList;				//화분리스트 보여주기 
	/// <summary>
	/// Set when step 12 opens the seed list, and destroyed at step 13.
	/// </summary>
	private GameObject					get_panel_seedlist;

	public GameObject					panel_PotInfo;					//화분정보
	public RPGTextMesh					PotInfo_titleTxt;				//화분 정보 제목
	public GameObject					PotInfo_Mand_Grid;				//화분테이블 그리드
	public tk2dBaseSprite				PotInfo_SeedIcon;				//화분 이미지
	public tk2dBaseSprite				PotInfo_SeedGrade;				//화분 별모양
	//*******************************************************************************************************************
	//	튜토리얼
	//*******************************************************************************************************************
	void Start () {
		// Each load of this scene restarts the tutorial at step 1.
		Memory.Instance.Tutorail_step = 1;

		// A fresh dictionary on every Start: the LoadPart callbacks fill it and GameStart clears
		// it.
		Memory.Instance.VoiceTutorial = new Dictionary<string, AudioClip>();

		// Review mode skips the loading overlay and every bundle download, so VoiceTutorial stays
		// empty.
		if(Memory.Instance.ReviewMode)
		{
			//리뷰작업 시 
			StartTutorial(80);
		}
		else
		{
			//일반 게임
			PublicManager.m_MainController.ShowLoading();
			// The bundles load in a chain, because each completion callback requests the next one.
			// Only LoadPart3Complete closes the loading overlay and starts the tutorial.
			PublicManager.m_AssetLoader.GetSingleAssetBundle("voice_tutorial_1.unity3d", LoadPart1Complete);
		}
	}

	void LoadPart1Complete(AssetBundle tmp_AssetBundle){
		// Takes the rows whose voice_part is "1". The loop reads keys 0 to Count-1, so the result
		// must be keyed consecutively from 0.
		Dictionary<int, Dictionary<string, string>> tmpDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tutorial_detail","voice_part","1");
		for(int loop=0; loop<tmpDB.Count; loop++)
		{
			// A voice name repeated across rows, or already loaded by an earlier part, is loaded
			// once only, and the first bundle that supplies it wins.
			if(!Memory.Instance.VoiceTutorial.ContainsKey(tmpDB[loop]["voice"]))
				Memory.Instance.VoiceTutorial.Add(tmpDB[loop]["voice"], Memory.LoadAsset(tmp_AssetBundle, tmpDB[loop]["voice"]));
		}
		// The bundle is kept so that GameStart can unload it after the tutorial.
		Memory.Instance.get_AssetBundle_TutoVoice_1 = tmp_AssetBundle;

		PublicManager.m_AssetLoader.GetSingleAssetBundle("voice_tutorial_2.unity3d", LoadPart2Complete);
	}

	void LoadPart2Complete(AssetBundle tmp_AssetBundle){
		Dictionary<int, Dictionary<string, string>> tmpDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tutorial_detail","voice_part","2");
		for(int loop=0; loop<tmpDB.Count; loop++)
		{
			if(!Memory.Instance.VoiceTutorial.ContainsKey(tmpDB[loop]["voice"]))
				Memory.Instance.VoiceTutorial.Add(tmpDB[loop]["voice"], Memory.LoadAsset(tmp_AssetBundle, tmpDB[loop]["voice"]));
		}
		Memory.Instance.get_AssetBundle_TutoVoice_2 = tmp_AssetBundle;

		PublicManager.m_AssetLoader.GetSingleAssetBundle("voice_tutorial_3.unity3d", LoadPart3Complete);
	}

	void LoadPart3Complete(AssetBundle tmp_AssetBundle){
		Dictionary<int, Dictionary<string, string>> tmpDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tutorial_detail","voice_part","3");
		for(int loop=0; loop<tmpDB.Count; loop++)
		{
			if(!Memory.Instance.VoiceTutorial.ContainsKey(tmpDB[loop]["voice"]))
				Memory.Instance.VoiceTutorial.Add(tmpDB[loop]["voice"], Memory.LoadAsset(tmp_AssetBundle, tmpDB[loop]["voice"]));
		}
		Memory.Instance.get_AssetBundle_TutoVoice_3 = tmp_AssetBundle;

		// On the normal path this is the only place that closes the overlay opened in Start.
		PublicManager.m_MainController.CloseLoading();

		StartTutorial(80);
	}

	//주제에 대한 튜토리얼의 선언
	void StartTutorial(int z_depth = 80){
		// Passing this object and a method name lets the display call back into GetTutorialEnd on
		// this component.
		PublicManager.m_MainController.Tutorial( Memory.Instance.Tutorail_step , this.gameObject , "GetTutorialEnd" , z_depth);
	}

	/// <summary>
	/// Ids 1 to 15 each spawn a focus at a fixed position, naming FocusTouch and the id as text. Id
	/// 16 starts the server phase, and any other id does nothing.
	/// </summary>
	void GetTutorialEnd(int tuto_id){
		switch (tuto_id) {
			case 1:
				Gen_Focus(new Vector3(-270.0f, -20.0f, 0.0f), "FocusTouch", tuto_id.ToString()); 
			break;
			case 2:
				Gen_Focus(new Vector3(150.0f, 200.0f, 0.0f), "FocusTouch", tuto_id.ToString());
			break;
			case 3:
				Gen_Focus(new Vector3(-270.0f, -20.0f, 0.0f), "FocusTouch", tuto_id.ToString()); 
			break;
			case 4:
				Gen_Focus(new Vector3(-60.0f, -509.0f, 0.0f), "FocusTouch", tuto_id.ToString());
				// Step 4 also sends show_win to the bottom menu in addition to spawning its focus.
				menu_bottom.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
			break;
			case 5:
				Gen_Focus(new Vector3(0.0f, 50.0f, 0.0f), "FocusTouch", tuto_id.ToString());
			break;
			case 6:
				Gen_Focus(new Vector3(198.0f, 197.0f, 0.0f), "FocusTouch", tuto_id.ToString()); 
			break;
			case 7:
				Gen_Focus(new Vector3(224.0f, 200.0f, 0.0f), "FocusTouch", tuto_id.ToString()); 
			break;
			case 8:
				Gen_Focus(new Vector3(0.0f, -440.0f, 0.0f), "FocusTouch", tuto_id.ToString());
			break;
			case 9:
				Gen_Focus(new Vector3(170.0f, -360.0f, 0.0f), "FocusTouch", tuto_id.ToString()); 
				//보상획득 사운드 추가
				PublicManager.m_SoundController.PlaySE_ID(4);
				// The star label is set when step 9's focus appears; FocusTouch case 10 later
				// replaces it with "2".
				label_have_star.text = "30";
			break;
			case 10:
				Gen_Focus(new Vector3(0.0f, -180.0f, 0.0f), "FocusTouch", tuto_id.ToString());
			break;
		
			//제주씨튜토
			case 11:
				Gen_Focus(new Vector3(-300.0f, -509.0f, 0.0f), "FocusTouch", tuto_id.ToString());
			break;
			case 12:
				Gen_Focus(new Vector3(-180.0f, -95.0f, 0.0f), "FocusTouch", tuto_id.ToString());
			break;
			case 13:
				Gen_Focus(new Vector3(153.0f, -343.0f, 0.0f), "FocusTouch", tuto_id.ToString());
			break;
			case 14:
				Gen_Focus( new Vector3(-180.0f, -95.0f, 0.0f) , "FocusTouch"  , tuto_id.ToString());
			break;
			case 15:
				Gen_Focus(new Vector3(0.0f , 46.0f , 0.0f) , "FocusTouch" , tuto_id.ToString());
			break;
				//화분쿨타임이 시작됌
			case 16:
				// The overlay opened here is closed by Fail_CooltimeData before the step message
				// is shown again.
				PublicManager.m_SoundController.PlaySE_ID(7);
				PublicManager.m_MainController.ShowLoading();

				CheckCoolTime();

				//게임 시작
			break;
		}
	}

	/// <summary>
	/// Receives the id text that Gen_Focus handed to Tutorial_Focus. Each case makes the visible
	/// change for that step and then moves the flow on.
	/// </summary>
	void FocusTouch(string t_tuto_id){
		switch (t_tuto_id.ToInt ()) {
			case 1:
				panel_flower_info_title.Text = msystem.LoadSeedDataString ("1", "name");
				PublicManager.m_SoundController.PlaySE_ID(9);
				panel_flower_info.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");	//보여주기
				Memory.Instance.Tutorail_step = 2;
				StartTutorial ();
				break;

			case 2:
				// Closes the info window that case 1 opened.
				panel_flower_info.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");

				obj_flower.SetSprite("flower_0_4");
				PublicManager.m_SoundController.PlaySE_ID(6);
				// The watering effect is placed on the flower's transform, and the sprite has
				// already changed to flower_0_4.
				PublicControl.m_EffectControl.Fx_WaterCanUse(obj_flower.transform, 40);

				obj_flower_time.SetActive(false);
				obj_pot_icon.gameObject.SetActive(true);

				Memory.Instance.Tutorail_step = 3;
				StartTutorial();
				break;

			case 3:
				// Case 3 reverses case 2: it shows the timer again, hides the pot icon and sets
				// the sprite to flower_0_1.
				label_mandrake_count.text = "1";
				PublicControl.m_EffectControl.Fx_Dust(obj_flower.transform.position);
				obj_fx_mandrake.GetComponent<PlayMakerFSM> ().Fsm.Event ("show_win");
				// PlayClip returns a handle, which is then used to apply the player's VolumeSE to
				// this clip alone.
				int return_value = SoundManager.GetSingleton().PlayClip(sound_fx_mandrake, false, 0);
				SoundManager.GetSingleton().SetVolume(return_value, Memory.Instance.VolumeSE);

				obj_flower.SetSprite("flower_0_1");
				obj_flower_time.SetActive(true);
				obj_pot_icon.gameObject.SetActive(false);

				Memory.Instance.Tutorail_step = 4;
				StartTutorial();
				break;

			case 4:
				// The map replaces the garden by swapping scales, so the garden panel survives
				// until step 11 scales it back up.
				panel_garden_pot.transform.localScale = new Vector3(0, 0, 1);
				panel_tamhum_map.transform.localScale = new Vector3(1, 1, 1);
				panel_tamhum_map.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

				Memory.Instance.Tutorail_step = 5;
				StartTutorial();
				break;

			case 5:
				panel_tamhum_map.transform.localScale = new Vector3(0, 0, 1);
				// The four list rows are filled before the panel is scaled up and shown.
				ViewTamhumList();
				PublicManager.m_SoundController.PlaySE_ID(9);
				panel_tamhum_list.transform.localScale = new Vector3(1, 1, 1);
				panel_tamhum_list.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

				Memory.Instance.Tutorail_step = 6;
				StartTutorial();
				break;

			case 6:
				panel_tamhum_list.transform.localScale = new Vector3(0, 0, 1);
				// ShowFriendInfo runs again at step 8 and writes the same values; it holds no
				// state of its own.
				ShowFriendInfo();
				PublicManager.m_SoundController.PlaySE_ID(9);
				panel_friend_select.transform.localScale = new Vector3(1, 1, 1);
				panel_friend_select.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

				Memory.Instance.Tutorail_step = 7;
				StartTutorial();
				break;

			case 7:
				check_friend.SetActive(true);

				Memory.Instance.Tutorail_step = 8;
				StartTutorial();
				break;

			case 8:
				PublicManager.m_SoundController.PlaySE_ID(5);
				label_have_coin.text = "0";
				panel_friend_select.transform.localScale = new Vector3(0, 0, 1);
				// Steps 8 and 9 leave panel_tamhum_gogo scaled up; it stays visible until step 10
				// destroys it.
				ShowFriendInfo();
				PublicManager.m_SoundController.PlaySE_ID(9);
				panel_tamhum_gogo.transform.localScale = new Vector3(1, 1, 1);

				Memory.Instance.Tutorail_step = 9;
				StartTutorial();
				break;

			case 9:
				panel_tamhum_complete.transform.localScale = new Vector3(1, 1, 1);
				PublicManager.m_SoundController.PlaySE_ID(9);
				panel_tamhum_complete.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

				// Case 9 calls GetTutorialEnd(10) directly, so the step stays 9 and the focus for
				// step 10 appears at once without a tutorial message.
				GetTutorialEnd(10);
				break;

			case 10:
				PublicManager.m_SoundController.PlaySE_ID(5);
				obj_flower.SetSprite("flower_0_2");
				label_have_star.text = "2";
				// These four panels are destroyed, so steps 1 to 9 cannot run again in this scene.
				// The map is scaled back up for the story.
				Destroy(panel_tamhum_complete);
				Destroy(panel_friend_select);
				Destroy(panel_tamhum_gogo);
				Destroy(panel_tamhum_list);
				panel_tamhum_map.transform.localScale = new Vector3(1, 1, 1);
				// Flow resumes only when the story panel calls StoryEnd on this object.
				Open_StoryPanel (1);
				break;

			case 11:
				panel_garden_pot.transform.localScale = new Vector3(1, 1, 1);
				// Destroying the map here relies on step 10 having scaled it back up, and on
				// nothing later using it.
				Destroy(panel_tamhum_map);

				obj_pot_icon.SetSprite("UI_Pot_Seeding");
				obj_pot_icon.gameObject.SetActive(true);

				Memory.Instance.Tutorail_step = 12;
				StartTutorial();
				break;

			case 12:
				Open_Shop_PotList (0);
				Memory.Instance.Tutorail_step = 13;
				StartTutorial ();
				break;
			case 13:
				// Destroys the list window created in step 12; that step must run first to set
				// get_panel_seedlist.
				Destroy (get_panel_seedlist);

				obj_pot_icon.gameObject.SetActive(false);
				PublicManager.m_MainController.MsgBox (msystem.TextLoad(291), msystem.TextLoad(3));
				Memory.Instance.Tutorail_step = 14;
				StartTutorial();

				break;

			case 14:
				// The panel is scaled up before Open_Garden_PotInfo fills it and sends show_win.
				panel_PotInfo.transform.localScale = new Vector3( 1 , 1 , 1);

				Open_Garden_PotInfo ();

				Memory.Instance.Tutorail_step = 15;
				StartTutorial ();
				break;
			case 15:
				label_have_coin.text = "50";
				label_have_star.text = "20";

				PublicManager.m_SoundController.PlaySE_ID(9);
				panel_PotInfo.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
				Memory.Instance.Tutorail_step = 16;
				StartTutorial ();
				break;
		}
	}

	/// <summary>
	/// The story panel calls this by name. It resumes at step 11 with depth 6 instead of the
	/// default 80.
	/// </summary>
	void StoryEnd(){
		Memory.Instance.Tutorail_step = 11;
		StartTutorial(6);
	}

	//가르킬 무언가 
	void Gen_Focus(Vector3 gen_pos , string Touch_msg , string Tuto_id){
		get_TouchFocus = GameObject.Instantiate(obj_TouchFocus, gen_pos, Quaternion.identity)as GameObject;
		// The focus gets this object, the callback name and the id, so the touch is routed back to
		// FocusTouch with the same id text.
		get_TouchFocus.GetComponent<Tutorial_Focus>().ShowFocus(this.gameObject , Touch_msg , Tuto_id);
	}

	//리스트의 표시
	void ViewTamhumList(){
		GameObject tmp_btn;
		tk2dBaseSprite tmp_sprite;
		GameObject tmp_condition;
		tk2dBaseSprite tmp_icon_price;
		Dictionary<string, string> tmp_mandrake_data;


		// Takes the rows whose get column is "1".
		Dictionary<int, Dictionary<string, string>> tmp_taming_game_list = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tutorial_tamhum_list", "get", "1");

		// The count is fixed at four. The grid needs at least four children and the query rows
		// keyed 0 to 3; otherwise GetChild or the dictionary indexer throws.
		for(int i=0; i < 4; i++)			// max value = 4
		{   
				tmp_btn = grid_tamhum_list.transform.GetChild(i).gameObject;
				tmp_btn.transform.Find("Label_title").GetComponent<RPGTextMesh>().Text = tmp_taming_game_list[i]["name"];
				// The two-character text "/n" in the data is turned into a real line break.
				tmp_btn.transform.Find("Label_reward").GetComponent<RPGTextMesh>().Text = tmp_taming_game_list[i]["reward_text"].Replace("/n", System.Environment.NewLine);

				// The mandrake type is always "0" here; only the id comes from the row.
				tmp_mandrake_data = msystem.GetMandrakeData("0",tmp_taming_game_list[i]["go_mand_id"]);
				string tmp_titlename = string.Format("{0} {1}", tmp_mandrake_data["character_title"],tmp_mandrake_data["character_name"] );


				tmp_btn.transform.Find("Label_text").GetComponent<RPGTextMesh>().Text = string.Format(msystem.TextLoad (267), tmp_titlename);

				tmp_sprite = tmp_btn.transform.Find("Sprite_Mandrake").GetComponent<tk2dBaseSprite>();
				GameObject tmp_go_btn = tmp_btn.transform.Find("Button_Start").gameObject;

				// Rows with open "1" get the mandrake sprite, text 219 and a colored tint. Any
				// other value gets mandrake_lock, text 220 and equal-channel gray colors.
				if(tmp_taming_game_list[i]["open"] == "1"){
					tmp_sprite.SetSprite(msystem.LoadMandrakeSpriteName(0, tmp_taming_game_list[i]["go_mand_id"].ToInt()));

					tmp_go_btn.transform.Find("Label").GetComponent<RPGTextMesh>().Text = msystem.TextLoad (219);

					tmp_btn.transform.Find("Condition_Frame").GetComponent<tk2dBaseSprite>().color = msystem.SetColor (231 , 144 , 156);
					tmp_btn.transform.Find("Sprite_BG").GetComponent<tk2dBaseSprite>().color = msystem.SetColor (255 , 214 , 221);
				}
				else{
					tmp_sprite.SetSprite("mandrake_lock");

					tmp_go_btn.transform.Find("Label").GetComponent<RPGTextMesh>().Text = msystem.TextLoad (220);

					tmp_btn.transform.Find("Condition_Frame").GetComponent<tk2dBaseSprite>().color = msystem.SetColor (144 , 144 , 144);
					tmp_btn.transform.Find("Sprite_BG").GetComponent<tk2dBaseSprite>().color = msystem.SetColor (201 , 201 , 201);
				}

				tmp_condition = tmp_btn.transform.Find("Condition_Frame").gameObject;
				tmp_icon_price = tmp_condition.transform.Find("Icon_price").GetComponent<tk2dBaseSprite> ();

				tmp_icon_price.SetSprite(msystem.GetIconFromPriceType(tmp_taming_game_list[i]["start_price_type"]));
				tmp_condition.transform.Find("Label_price").GetComponent<tk2dTextMesh> ().text = tmp_taming_game_list[i]["start_price"];

				tmp_condition.transform.Find("Label_friend").GetComponent<tk2dTextMesh> ().text = tmp_taming_game_list[i]["friend"];

				tk2dBaseSprite tmp_icon_time = tmp_condition.transform.Find("Icon_time").GetComponent<tk2dBaseSprite> ();

				// Values above 60 are divided by 60 and rounded up with the hour icon; for
				// example, 90 gives CeilToInt(1.5) = 2. A value of 60 or less is shown unchanged
				// with UI_time_m.
				if (tmp_taming_game_list [i] ["time"].ToInt () > 60) {
					int tmp_value = Mathf.CeilToInt(tmp_taming_game_list [i] ["time"].ToInt () / 60f);
					tmp_condition.transform.Find ("Label_time").GetComponent<tk2dTextMesh> ().text = tmp_value.ToString();
					tmp_icon_time.SetSprite("UI_time_h");
				}
				else{
					tmp_condition.transform.Find ("Label_time").GetComponent<tk2dTextMesh> ().text = tmp_taming_game_list [i] ["time"];
					tmp_icon_time.SetSprite("UI_time_m");
				}
		}
	}

	//도움이추가
	void ShowFriendInfo(){
		// Takes row [0] for the player's avatar id; an id with no row makes the indexer throw.
		Dictionary<string, string> tmpm_avatadata = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];
		Dictionary<string, string> tmp_mandrake_data = msystem.GetMandrakeData(tmpm_avatadata["m_type"], tmpm_avatadata["m_id"]);

		// The stored nickname is URL-unescaped before display, so %20 becomes a space.
		my_nickname.Text = WWW.UnEscapeURL(Memory.Instance.user_nick);
		my_mandname.Text = tmp_mandrake_data["character_title"] + " " + tmp_mandrake_data["character_name"];
		my_avataicon.SetSprite(tmpm_avatadata["icon"]);
		my_reducetime.text = "-1";

		// The helper is always avatar row "3", and its name comes from text 286 rather than from
		// player data.
		Dictionary<string, string> tmpf_avatadata = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", "3")[0];
		Dictionary<string, string> tmp_mandrake_data2 = msystem.GetMandrakeData(tmpf_avatadata["m_type"], tmpf_avatadata["m_id"]);

		friend_nickname.Text = msystem.TextLoad (286);
		friend_mandname.Text = tmp_mandrake_data2["character_title"] + " " + tmp_mandrake_data2["character_name"];
		friend_avataicon.SetSprite(tmpf_avatadata["icon"]);
		friend_reducetime.text = "-1";
	}


	//스토리 오픈
	void Open_StoryPanel(int item_id , int after_illust_id=0){
		// Spawned at z -50 and told to call StoryEnd on this object when it finishes.
		GameObject obj = (GameObject) Instantiate( panel_story_view, new Vector3(0 , 0 , -50 ), Quaternion.identity);
		obj.GetComponent<Story_Panel>().ShowStoryTypeMsg(item_id, after_illust_id , this.gameObject , "StoryEnd");
	}

	void Open_Shop_PotList(int pot_id)
	{
		// The pot_id argument is not passed on; the window always opens at row 0 through
		// ShowWindow.
		get_panel_seedlist = GameObject.Instantiate( panel_Shop_PotList , new Vector3(0, 0 , 260) , Quaternion.identity) as GameObject;
		get_panel_seedlist.GetComponent<Tutorial_SeedList> ().ShowWindow ();
	}

	void Open_Garden_PotInfo(){
		Dictionary<string, string> get_seed_data = msystem.LoadSeedDataTypeDictionary ("1");

		PotInfo_titleTxt.Text = string.Format (msystem.TextLoad (83), get_seed_data ["name"]);
		PotInfo_SeedGrade.SetSprite(string.Format ("UI_grade_star_{0}", get_seed_data ["seed_grade"]));

		// Rows for seed "1" fill the grid's children in order.
		Dictionary<int, Dictionary<string, string>> tmp_pot_mand_data = msystem.MandrakeListCreate ("1");

		// Children past the data count are deactivated. For example, with 6 children and 4 rows,
		// children 4 and 5 are hidden.
		for(int i = 0 ; i < PotInfo_Mand_Grid.transform.childCount; i++){
			GameObject tmp_mand_grid_btn = PotInfo_Mand_Grid.transform.GetChild(i).gameObject;

			if(i < tmp_pot_mand_data.Count){
				tk2dBaseSprite	tmp_attr = tmp_mand_grid_btn.GetComponent<tk2dBaseSprite>();
				int tmp_havecount = msystem.GetMandCount(tmp_pot_mand_data[i]["type"].ToInt(), tmp_pot_mand_data[i]["id"].ToInt());
	
				// An owned mandrake shows its sprite. An unowned one shows mandrake_n_empty when
				// its type is "0", and mandrake_r_empty for any other type.
				if(tmp_havecount > 0){
					tmp_attr.SetSprite(msystem.LoadMandrakeSpriteName(tmp_pot_mand_data[i]["type"].ToInt(), tmp_pot_mand_data[i]["id"].ToInt()));
				}
				else{
					if(tmp_pot_mand_data[i]["type"] == "0"){
						tmp_attr.SetSprite("mandrake_n_empty");
					}
					else{
						tmp_attr.SetSprite("mandrake_r_empty");
					}
				}
			}
			else{
				tmp_mand_grid_btn.SetActive (false);
			}
		}

		PublicManager.m_SoundController.PlaySE_ID(9);
		panel_PotInfo.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");	//보여주기
	}

	//서버로 쿨타임을 받아오기
	void CheckCoolTime(){
		string tmp_url = Memory.Instance.serverUrl + "/ajax_GetCooltimeData_v2.aspx";

		Dictionary<string ,string> tmp_struct = new Dictionary<string, string>();
		tmp_struct.Add("UUID",				Memory.Instance.uuid);					//주제의 UUID
		tmp_struct.Add("user_key",			Memory.Instance.userkey);				//사용자의 식별키

		// On failure the step 16 message is shown again, and the request is sent once it closes.
		PublicManager.m_HttpRequesterGet.Request_Form(tmp_url, tmp_struct, LoadCooltimeData, Fail_CooltimeData);
	}

	//에러
	void Fail_CooltimeData(){
		//다시 불러오기	
		// The step 16 message is shown again, and closing it sends the request once more.
		PublicManager.m_MainController.CloseLoading();
		// The current step (16) is shown again at depth 80, and its GetTutorialEnd opens the
		// overlay again and repeats the request.
		StartTutorial();
	}

	//받아온 서버 쿨타임의 생성
	void LoadCooltimeData(XmlDocument xmldata) {
		// "//row" matches row elements at any depth. A row missing any of the four attributes
		// makes GetNamedItem return null, and reading .Value then throws.
		XmlNodeList list = xmldata.SelectNodes("//row");
		for (int i = 0; i < list.Count; i++) {	
			string tmp_pot_id =				list.Item (i).Attributes.GetNamedItem ("id").Value;												//화분번호
			string tmp_endtime =			list.Item (i).Attributes.GetNamedItem ("endtime_scalar_origin").Value;							//종료시간
			string tmp_resttime =			list.Item (i).Attributes.GetNamedItem ("resttime_scalar").Value;								//화분 남은시간
			string tmp_item_id =			list.Item (i).Attributes.GetNamedItem ("item_id").Value;

			// The server's rest time and end time are saved separately, together with the item id.
			msystem.SaveCoolTimeFromServer(tmp_pot_id.ToInt(), tmp_resttime, tmp_endtime , tmp_item_id);
		}

		//게임시작
		if (msystem.LoadCoolTime (Memory.Instance.pot_id[1]) == null) {
			SetPot1CoolTime ();
		} 
		else if (msystem.LoadCoolTime (Memory.Instance.pot_id[2]) == null) {
			SetPot2CoolTime ();
		} 
		else if (msystem.LoadCoolTime (Memory.Instance.pot_id[3]) == null) {
			SetPot3CoolTime ();
		}
		else {
			GameStart();
		}
	}

	void SetPot1CoolTime(){
		string tmp_url = Memory.Instance.serverUrl + "/ajax_AddNewCoolTime.aspx";

		Dictionary<string ,string> tmp_struct = new Dictionary<string, string>();
		tmp_struct.Add("user_key",			Memory.Instance.userkey);					//사용자의 식별키
		tmp_struct.Add("uuid",				Memory.Instance.uuid);						//주제의 UUID
		tmp_struct.Add("id",				Memory.Instance.pot_id[1].ToString());		//주제의 id
		tmp_struct.Add("item_id", 			"1001");				//구매한 화분의 타입
		tmp_struct.Add("star",				"0");
		tmp_struct.Add("money",				"0");
		// Only pot 1's end time comes from the seed table; pots 2 and 3 send the literal "1".
		tmp_struct.Add("endtime",			OwlDataAssetComponent.OwlDataAssetManager.Instance.GetStringData("db_seed_list_v2" , "sinsundo" , 0));


		PublicManager.m_HttpRequester.Request_For_Structured<AddNewCoolTimeResult>(tmp_url, tmp_struct, SetPotCoolTimeAccept, Fail_SetCoolTime);
	}

//	화분정보 테이블 저장
	void SetPot2CoolTime(){
		string tmp_url = Memory.Instance.serverUrl + "/ajax_AddNewCoolTime.aspx";

		Dictionary<string ,string> tmp_struct = new Dictionary<string, string>();
		tmp_struct.Add("user_key",			Memory.Instance.userkey);					//사용자의 식별키
		tmp_struct.Add("uuid",				Memory.Instance.uuid);						//주제의 UUID
		tmp_struct.Add("id",				Memory.Instance.pot_id[2].ToString());		//주제의 id
		tmp_struct.Add("item_id",			"1001");										//화분 타입
		tmp_struct.Add("star",				"0");
		tmp_struct.Add("money",				"0");
		tmp_struct.Add("endtime",			"1");										//고정시간만

		PublicManager.m_HttpRequester.Request_For_Structured<AddNewCoolTimeResult>(tmp_url, tmp_struct, SetPotCoolTimeAccept, Fail_SetCoolTime);
	}

	void SetPot3CoolTime(){
		string tmp_url = Memory.Instance.serverUrl + "/ajax_AddNewCoolTime.aspx";

		Dictionary<string ,string> tmp_struct = new Dictionary<string, string>();
		tmp_struct.Add("user_key",			Memory.Instance.userkey);					//사용자의 식별키
		tmp_struct.Add("uuid",				Memory.Instance.uuid);						//주제의 UUID
		tmp_struct.Add("id",				Memory.Instance.pot_id[3].ToString());		//주제의 id
		tmp_struct.Add("item_id",			"1001");										//화분 타입
		tmp_struct.Add("star",				"0");
		tmp_struct.Add("money",				"0");
		tmp_struct.Add("endtime",			"1");										//고정시간만

		PublicManager.m_HttpRequester.Request_For_Structured<AddNewCoolTimeResult>(tmp_url, tmp_struct, SetPotCoolTimeAccept, Fail_SetCoolTime);
	}

	//에러
	void Fail_SetCoolTime(int result, string msg){
		//다시 불러오기	
		Fail_CooltimeData();
	}

	void SetPotCoolTimeAccept(AddNewCoolTimeResult result){
		// On success the server's end time is passed as both the rest and end arguments, and a
		// fresh CheckCoolTime pass decides the next pot. A rejection takes the same retry path as
		// a network failure.
		if(result.is_success){

			msystem.SaveCoolTimeFromServer(result.id, result.endtime.ToString(), result.endtime.ToString(), result.item_id.ToString());

			//재 확인
			this.CheckCoolTime();
		}
		else{
			//실패메시지
			Fail_SetCoolTime(0, "error");
		}
	}

	//메인으로 이동
	void GameStart(){
		//튜토리얼용 음성파일 해제
		if (Memory.Instance.VoiceTutorial != null) {
			// The dictionary is emptied before the bundles unload, because Unload(true) also
			// destroys the clips it holds.
			Memory.Instance.VoiceTutorial.Clear ();
		}

		if(Memory.Instance.get_AssetBundle_TutoVoice_1 != null)
			Memory.Instance.get_AssetBundle_TutoVoice_1.Unload(true);
		if(Memory.Instance.get_AssetBundle_TutoVoice_2 != null)
			Memory.Instance.get_AssetBundle_TutoVoice_2.Unload(true);
		if(Memory.Instance.get_AssetBundle_TutoVoice_3 != null)
			Memory.Instance.get_AssetBundle_TutoVoice_3.Unload(true);

		// The bundle references in Memory stay set after unloading; only the scene change follows.
		Application.LoadLevelAsync("4_main");
	}
}
