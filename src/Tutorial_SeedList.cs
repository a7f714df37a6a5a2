/*
 * Fills the tutorial's seed shop window from the db_seed_list_v2 rows whose show column is "1",
 * then opens it with row 0's details. ShowWindow must run before ShowInfo, because it loads the
 * rows that both use.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage;
using OwlDataAssetComponent;

public class Tutorial_SeedList : MonoBehaviour {
	public GameObject 	Object_Grid;						//화분 리스트
	public GameObject 	Object_Detail_view;					//씨앗누르면 나오는거
	public GameObject	random_seeding_price_icon;
	public GameObject	random_seeding_price_value;

	/// <summary>
	/// Empty until ShowWindow runs, so calling ShowInfo earlier makes the indexer throw.
	/// </summary>
	private Dictionary<int, Dictionary<string, string>> getDB = new Dictionary<int, Dictionary<string , string>>();

	public void ShowWindow(){
		getDB = OwlDataAssetManager.Instance.FindData ("db_seed_list_v2", "show", "1");

		// Grid child i always shows row i, so there must be at least as many rows as grid
		// children.
		for (int i = 0; i < Object_Grid.transform.childCount; i++) {
			GameObject tmp_btn = Object_Grid.transform.GetChild (i).gameObject;

			//grade가 표시되지 않는다는 건, 화분이 아니라는 표시이다... 해서 보여주지 말자
			if(getDB[i]["seed_grade"] == "-" || getDB[i]["seed_grade"] == "0"){
				tmp_btn.transform.Find("grade").gameObject.SetActive(false);
			}
			else{
				tmp_btn.transform.Find("grade").gameObject.SetActive(true);
				tmp_btn.transform.Find("grade").GetComponent<tk2dBaseSprite>().SetSprite(string.Format("UI_grade_star_{0}", getDB[i]["seed_grade"]));
			}

			tk2dBaseSprite tmp_curr_seedname = tmp_btn.transform.Find ("0_icon").GetComponent<tk2dBaseSprite> ();
			tmp_curr_seedname.SetSprite (Memory.Instance.Asset_icon_mand_asset_col, getDB [i] ["sprite"]);
		}

		PublicManager.m_SoundController.PlaySE_ID(9);
		// The details start on row 0 before the window itself opens.
		ShowInfo (0);
		this.GetComponent<PlayMakerFSM> ().Fsm.Event ("show_win");
	}

	//이벤트가 일어난 주체의 정보를 불러야한다.
	void ShowInfo(int potid){
		Object_Detail_view.transform.Find ("discript2").GetComponent<RPGTextMesh> ().Text = msystem.TextLoad (35);
		Object_Detail_view.transform.Find ("name").GetComponent<RPGTextMesh> ().Text = getDB[potid]["name"];
		// Literal "/n" in the description becomes a line break.
		Object_Detail_view.transform.Find ("discript1").GetComponent<RPGTextMesh> ().Text = getDB[potid]["discript_1"] .Replace ("/n", System.Environment.NewLine);

		tk2dBaseSprite tmp_price_icon = random_seeding_price_icon.GetComponent<tk2dBaseSprite>();
		// The price icon comes from the row's buy_type and the amount from buy_price.
		tmp_price_icon.SetSprite (msystem.GetIconFromPriceType (getDB [potid] ["buy_type"]));

		random_seeding_price_value.GetComponent<tk2dTextMesh>().text = getDB[potid]["buy_price"];

		tk2dBaseSprite  tmp_attr = Object_Detail_view.transform.Find("icon").GetComponent<tk2dBaseSprite>();
		tmp_attr.SetSprite (Memory.Instance.Asset_icon_mand_asset_col, getDB[potid]["sprite"]);
		
		Object_Detail_view.GetComponent<PlayMakerFSM> ().Fsm.Event ("show_win");			//보여주기
	}
}
