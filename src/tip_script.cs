/*
 * Shows db_tip rows of type Tip_Type in a text mesh, driving a PlayMaker FSM. Before each "next"
 * event, the FSM's wait variable is set from a row's time. Type "2" shows a random row prefixed
 * "[TIP] ", while other types step through rows in order and may play a voice clip.
 */
using Syderex.CodeExtensions;
using System;
using System.Collections.Generic;
using UnityEngine;

public class tip_script : MonoBehaviour
{
	public string Tip_Type;

	public AudioClip[] voice_tip = new AudioClip[0];

	private Dictionary<int, Dictionary<string, string>> getTip = new Dictionary<int, Dictionary<string, string>>();

	private int tip_count;

	private RPGTextMesh m_Text;

	private PlayMakerFSM m_Fsm;

	private void Awake()
	{
		m_Text = GetComponent<RPGTextMesh>();
		m_Fsm = GetComponent<PlayMakerFSM>();
	}

	private void Start()
	{
		getTip = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tip", "type", Tip_Type);
		// For types other than 2, the first text is the db_tip tip with id "0", and tip_count
		// stays 0, so the next ShowTip shows row 0.
		m_Fsm.Fsm.Variables.GetFsmFloat("wait").Value = getTip[tip_count]["time"].ToSingle();
		string text = string.Empty;
		text = ((!(Tip_Type == "2")) ? OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_tip", "tip", "0") : ("[TIP] " + getTip[UnityEngine.Random.Range(0, getTip.Count)]["tip"]));
		m_Text.Text = text.Replace("/n", Environment.NewLine);
		m_Fsm.Fsm.Event("next");
	}

	public void ShowTip()
	{
		// The counter wraps before it is read: with 3 rows, tip_count runs 0, 1, 2 and the fourth
		// call shows row 0. For type 2 tip_count never advances, so wait always comes from row 0.
		if (tip_count >= getTip.Count)
		{
			tip_count = 0;
		}
		m_Fsm.Fsm.Variables.GetFsmFloat("wait").Value = getTip[tip_count]["time"].ToSingle();
		string text = string.Empty;
		if (Tip_Type == "2")
		{
			text = "[TIP] " + getTip[UnityEngine.Random.Range(0, getTip.Count)]["tip"];
		}
		else
		{
			text = getTip[tip_count]["tip"];
			if (getTip[tip_count]["voice"] != "-")
			{
				// The voice column is an index into voice_tip; the clip plays unlooped at the
				// stored sound effect volume.
				int index = SoundManager.GetSingleton().PlayClip(voice_tip[getTip[tip_count]["voice"].ToInt()], false, 0);
				SoundManager.GetSingleton().SetVolume(index, Memory.Instance.VolumeSE);
			}
			tip_count++;
		}
		m_Text.Text = text.Replace("/n", Environment.NewLine);
		m_Fsm.Fsm.Event("next");
	}

	public void ShowNext()
	{
		m_Fsm.Fsm.Event("start_voice");
	}
}
