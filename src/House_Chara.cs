/*
 * Wanders a character around a garden strip, using a PlayMaker FSM for movement and random choices
 * for facing, height and next move. PlayAction caches the components, places the character and
 * sends set_action. While moving, Update keeps depth in step with height and, at an edge, clamps
 * the position and sends set_action for a new move. Touching it plays its voice line unless that
 * is "-" or low quality mode is on.
 */
using OwlDataAssetComponent;
using UnityEngine;
using Syderex.CodeExtensions;

public class House_Chara : MonoBehaviour {
	public float house_size;//庭園尺寸
	public int mandrake_type;//曼德拉草種類(炸彈花,HP回復花,真.炸彈花...)
	public string mandrake_id;//曼德拉草ID
	public string mandrake_voice;//曼德拉草陳述句台詞
	int chara_state;
	int chara_move_direct;



	tk2dAnimatedSprite _chr;
	UIWidget _wg;
	PlayMakerFSM _pm;
	Vector3 chara_pos;
	bool update_action;

	public void PlayAction()
	{
		update_action = false;
		_chr = this.GetComponent<tk2dAnimatedSprite>();
		_pm = this.GetComponent<PlayMakerFSM>();
		_wg = this.GetComponent<UIWidget>();
		SetInitPos ();
		_pm.SendEvent ("set_action");
	}

	void SetInitPos()
	{
		if(Random.Range(0, 2) == 0)
		{
			this.transform.localScale = new Vector3(1, 1, 1);
		}
		else
		{
			this.transform.localScale = new Vector3(-1, 1, 1);
		}
		chara_pos = this.transform.localPosition;
		// y from 0 to 80 gives z from 0 to 8 and depth 11 − ceil(z): y 45 gives z 4.5 and depth 6,
		// so a smaller y gets a higher depth.
		chara_pos.y = Random.Range(0f, 80f);
		chara_pos.z = chara_pos.y * 0.1f;
		_wg.depth = 11 - Mathf.CeilToInt(chara_pos.z);
		this.transform.localPosition = chara_pos;
	}

	private void SetActionState()
	{
		// Applies the direction picked on the previous call, then picks the next one; the first
		// call uses the default 0 and stops.
		float next_action = Random.Range (-10f, 10f);

		_pm.Fsm.Variables.GetFsmFloat("wait_time").Value = Random.Range(1f,8f);
		switch(chara_move_direct)
		{
		case 0:
			_pm.SendEvent("move_stop");
			update_action = false;
			break;
		case 1:
			_pm.Fsm.Variables.GetFsmFloat("UD_speed").Value = next_action;
			_pm.SendEvent("move_left");
			update_action = true;
			break;
		case 2:
			_pm.Fsm.Variables.GetFsmFloat("UD_speed").Value = next_action;
			_pm.SendEvent("move_right");
			update_action = true;
			break;
		}
		chara_move_direct = Random.Range (0, 3);
	}

	public void TouchedChara()
	{
		if(mandrake_voice != "-" && !Memory.Instance.TownLowQuality)
		{

			PublicManager.m_SoundController.PlaySE_VoiceDot(mandrake_voice);
		}	
		
		this.GetComponent<PlayMakerFSM>().SendEvent("touched_anime");
	}

	private void Update()
	{
		if(update_action)
		{
			chara_pos = this.transform.localPosition;
			chara_pos.z = chara_pos.y * 0.1f;
			_wg.depth = 11 - Mathf.CeilToInt(chara_pos.z);

			// Bounds are x from 10 to house_size − 20 and y from 0 to 80; crossing any of them
			// clamps the position and stops Update-driven motion until the FSM acts again.
			if((chara_pos.x <= 10))
			{
				chara_pos.x = 10;
				update_action = false;
				_pm.SendEvent("set_action");
			}
			if((chara_pos.x >= house_size - 20))
			{
				chara_pos.x = house_size - 20;
				update_action = false;
				_pm.SendEvent("set_action");
			}
			if(chara_pos.y >= 80)
			{
				chara_pos.y = 80;
				update_action = false;
				_pm.SendEvent("set_action");
			}
			if(chara_pos.y <= 0)
			{
				chara_pos.y = 0;
				update_action = false;
				_pm.SendEvent("set_action");
			}
			this.transform.localPosition = chara_pos;
		}

	}

	public void StopAction()
	{
		update_action = false;
	}
}
