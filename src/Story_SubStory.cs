/*
 * Plays a sub-story as a growing chat log. ShowSubStory loads the list row and its detail lines
 * and drops the title in with a bounce; the start button appears when that tween finishes.
 * Starting slides the title out, and its completion adds the first line. Each line is a new
 * set_Content instance under the grid, and NowLine counts the lines added. Lines marked auto
 * advance after a 0.3 second tween, others wait for the play button. After the last line an end
 * marker and the end button appear.
 */
using UnityEngine;
using System.Collections.Generic;
using OwlDataAssetComponent;

public class Story_SubStory : MonoBehaviour
{
	public GameObject	obj_Title;
	public RPGTextMesh	lbl_Title;

	public GameObject	btn_Start;
	public GameObject	btn_ContentPlay;
	public GameObject	btn_ContentEnd;

    public GameObject	set_Content;
    public SpringPanel  Content_Panel;
    public GameObject	set_ContentEnd;
    public UIGrid		GridContent;

	tk2dSpriteCollectionData	get_col;

	Dictionary<int, Dictionary<string, string>> SubStoryDB = new Dictionary<int, Dictionary<string, string>>();

	int NowLine;

	public void ShowSubStory( string a_sub_story_id, tk2dSpriteCollectionData a_mand_col )
	{
		btn_ContentPlay.SetActive(false);
		btn_ContentEnd.SetActive(false);
		btn_Start.SetActive(false);

		NowLine = 0;

		get_col = a_mand_col;

		// Only the first matching list row is used; its key selects all detail rows, in display
		// order.
		Dictionary<string, string> dic_Story = OwlDataAssetManager.Instance.FindData("db_sub_story_list", "id", a_sub_story_id)[0];

		SubStoryDB = OwlDataAssetManager.Instance.FindData("db_sub_story_detail", "key", dic_Story["key"] );

		lbl_Title.Text = dic_Story["name"];

		ShowTitle( true );
	}

	void OnClickStartStory()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		btn_Start.SetActive(false);
		ShowTitle( false );
	}

	void ShowTitle( bool a_show )
	{
		if( a_show )
		{
			iTween.MoveTo( obj_Title, iTween.Hash( "y", 100, "time", 1.0f ,"easetype","easeOutBounce", "oncompletetarget", gameObject, "oncomplete", "OnCompleteTitleIn" ) );
		}
		else
		{
			iTween.MoveTo( obj_Title, iTween.Hash( "y", 1000, "time", 0.3f, "easetype","easeInCirc", "oncompletetarget", gameObject, "oncomplete", "OnCompleteTitleOut" ) );
		}
	}

	void OnCompleteTitleIn()
	{
		btn_Start.SetActive(true);
	}

	void OnCompleteTitleOut()
	{
		btn_ContentPlay.SetActive(false);
		UpdataContent();
	}

    void UpdataContent()
    {
		GameObject obj = Instantiate(set_Content, new Vector3(0, -1000, 0), Quaternion.identity) as GameObject;
		obj.transform.parent = GridContent.transform;
		obj.GetComponent<Story_SubStoryContent>().UpdateContent( get_col, SubStoryDB[NowLine] );

        GridContent.repositionNow = true;
        // The panel scrolls 220 units per line plus 90; for example NowLine 2 gives a target y of
        // 530.
        Content_Panel.target = new Vector3(0, NowLine * 220 + 90, 0);
        Content_Panel.enabled = true;

		// Any step value other than auto waits for a tap on the play button.
		if( SubStoryDB[NowLine]["step"] == "auto" )
		{
			// 자동 진행.
			iTween.ValueTo (gameObject, iTween.Hash ("from", 0, "to", 1, "time", 0.3f, "onupdatetarget", gameObject, "onupdate", "OnUpdate_Wait", "oncompletetarget", gameObject, "oncomplete", "OnComplete_Wait"));
		}
		else
		{
			// 터치 필요.
			btn_ContentPlay.SetActive(true);
		}
    }

	void OnUpdate_Wait( float a_value )
	{
	}

	void OnComplete_Wait()
	{
		iTween.Stop(gameObject);
		OnClick_NextLine();
	}

	void OnClick_NextLine()
	{
		PublicManager.m_SoundController.PlaySE_ID(20);

		NowLine++;

		// After the last line NowLine equals the row count, so the end marker is added instead of
		// another line.
		if(NowLine >= SubStoryDB.Count )
		{
			UpdataContentEnd();
		}
		else
		{
			btn_ContentPlay.SetActive(false);
			UpdataContent();
		}
	}

	void OnClick_Skip()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		CloseWindow();
	}

	void UpdataContentEnd()
	{
		GameObject obj = Instantiate(set_ContentEnd, new Vector3(0, -1000, 0), Quaternion.identity) as GameObject;
		obj.transform.parent = GridContent.transform;

        GridContent.repositionNow = true;
        Content_Panel.target = new Vector3(0, NowLine * 220 + 90, 0);
        Content_Panel.enabled = true;

		// 스킵 버튼 감추기.
		btn_ContentPlay.SetActive(false);
		btn_ContentEnd.SetActive(true);
	}

	// 연출 종료.
	void CloseWindow()
	{
		Destroy(gameObject);
	}
}
