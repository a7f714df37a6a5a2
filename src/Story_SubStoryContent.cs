/*
 * Fills one sub-story log entry from a detail row. Type msg shows the plain message block; any
 * other type shows the talk block with character icon, name, text, a numbered talk-box sprite and
 * an optional emoticon.
 */
using UnityEngine;
using System.Collections.Generic;

public class Story_SubStoryContent : MonoBehaviour
{
    public GameObject TypeTalk;
    public GameObject TypeMsg;

    public tk2dSprite MandIcon;
    public tk2dSprite Emoticon;

    public tk2dSlicedSprite TalkBox;
    public RPGTextMesh MandName;
    public RPGTextMesh MandTalk;
    public RPGTextMesh MsgText;

	public void UpdateContent( tk2dSpriteCollectionData a_mand_col, Dictionary<string, string> a_dic  )
	{
        TypeTalk.SetActive(false);
        TypeMsg.SetActive(false);

        if (a_dic["type"] == "msg")
        {
            TypeMsg.SetActive(true);

            MsgText.Text = a_dic["text"].Replace("/n", System.Environment.NewLine);
        }
        else
        {
            TypeTalk.SetActive(true);

            // 등장 만드라고라들
            MandIcon.SetSprite(a_mand_col, a_dic["mand_icon"]);

            MandName.Text = a_dic["name"];
			MandTalk.Text = a_dic["text"].Replace("/n", System.Environment.NewLine);

			// 대화창 Slice 9 이미지 설정.
			TalkBox.SetSprite( string.Format("UI_SubStory_TalkBox{0}", a_dic["talk_box"]) );

            // 감정표현
            Emoticon.transform.localScale = new Vector2(0, 0);

            // The emoticon starts at zero scale and any running tween on it is stopped; unless
            // emoti is "-", it grows to full size after a 0.5 second delay, over 0.5 seconds.
            iTween.Stop(Emoticon.gameObject);
            if (a_dic["emoti"] != "-")
            {
                Emoticon.SetSprite(string.Format("Emoti_{0}", a_dic["emoti"]));
                iTween.ScaleTo(Emoticon.gameObject, iTween.Hash("x", 1, "y", 1, "delay", 0.5f, "time", 0.5f, "easetype", "easeOutBack"));
            }
        }
	}
}
