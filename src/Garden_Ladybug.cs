/*
 * Runs a tappable bug in the garden. Each step fires an event ("next", "back", "hide", "kill") on
 * the PlayMaker state machine on the same object. Start removes the object when a setting turns
 * this bug type off; otherwise it loads the bug's table row and advances the machine. SetPos shows
 * the bug only after its stored cooldown has run out and a chance roll passes. A tap on a shown
 * bug posts a reward request, and the response handlers credit coins or stars, store the server's
 * cooldown and hide the bug.
 */
using System;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using Spine.Unity;
using tk2dRuntime.TileMap;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class Garden_Ladybug : MonoBehaviour
{
	private Object Asset_SDA;

	public string BugID = "1";

	public int BugType;

	/// <summary>
	/// True only between a passing roll in SetPos and the first Touched; Touched clears it first,
	/// so further taps during the kill animation send no second request.
	/// </summary>
	private bool bug_active;

	/// <summary>
	/// Row of db_ladybug_list for the current BugID, read for delay_time, prob, sprite, coin,
	/// cooltime, star and star_prob.
	/// </summary>
	private Dictionary<string, string> getBugDB = new Dictionary<string, string>();

	private DateTime finishTime;

	private TimeSpan cTime;

	public GameObject Fx_Show;

	public GameObject Fx_Kill;

	public SkeletonAnimation SkelBug;

	/// <summary>
	/// 1 when the big bug's roll chose a star reward, 0 for coins; SaveCoinCompleteStar passes it
	/// to Fx_Money.
	/// </summary>
	private int get_coin_type;

	private Menu_Top _main_top;

	private PlayMakerFSM _fsm;

	/// <summary>
	/// Chance on a 1..9999 scale. A table prob of 30 gives 3000, so rolls 1..2999 pass, about 30%.
	/// </summary>
	private int m_ShowProb;

	private void Start()
	{
		_fsm = GetComponent<PlayMakerFSM>();
		_main_top = GameObject.Find("main_top").GetComponent<Menu_Top>();
		// BugType 0 is checked against the small-bug setting and any other value against the big
		// one; "0" destroys the object before any event is sent.
		if (BugType == 0)
		{
			if (msystem.SettingLoad("ladybug_small_using") == "0")
			{
				Object.Destroy(base.gameObject);
				return;
			}
		}
		else if (msystem.SettingLoad("ladybug_big_using") == "0")
		{
			Object.Destroy(base.gameObject);
			return;
		}
		bug_active = false;
		// The row is loaded before "next" so that delay_time is already in the FSM variable.
		SetLadyBugData();
		_fsm.Fsm.Event("next");
	}

	private void SetLadyBugData()
	{
		// The ID depends on the equipped badge slot, so SetPos reloads the row every cycle.
		BugID = Equip_Skill.GetBugID(BugType, Memory.Instance.user_Equip_slot_1_badge);
		getBugDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_ladybug_list", "id", BugID)[0];
		_fsm.Fsm.Variables.GetFsmFloat("delay_time").Value = getBugDB["delay_time"].ToSingle();
		m_ShowProb = getBugDB["prob"].ToInt() * 100;
		// Builds a child skeleton, scaled 1.1, only when none is assigned.
		if (SkelBug == null)
		{
			GameObject val = new GameObject();
			val.transform.SetParent(transform);
			val.transform.localScale = Vector3.one * 1.1f;
			SkelBug = val.AddComponent<SkeletonAnimation>();
		}
		SkelBug.skeletonDataAsset = Memory.Instance.Asset_SekData_Ladybug;
		SkelBug.initialSkinName = getBugDB["sprite"];
		SkelBug.Initialize(true);
		// Keeps the renderer's shader when its name contains "Spine/Skeleton", else falls back to
		// that shader. The result is set on the atlas material of the shared skeleton data asset.
		string text = SkelBug.GetComponent<Renderer>().material.shader.name;
		if (!text.Contains("Spine/Skeleton") || string.IsNullOrEmpty(text))
		{
			text = "Spine/Skeleton";
		}
		SkelBug.skeletonDataAsset.atlasAssets[0].materials[0].shader = Shader.Find(text);
		PlaySkelAnimeDefault();
	}

	private void PlaySkelAnimeDefault()
	{
		SkelBug.loop = true;
		SkelBug.AnimationName = "default";
	}

	private void PlaySkelAnimeDie()
	{
		SkelBug.loop = false;
		SkelBug.AnimationName = "die";
	}

	/// <summary>
	/// Cooldown slot is 10 + BugType, matching the "id" sent in Touched. Element 2 is the end time,
	/// so a negative result means the cooldown has ended.
	/// </summary>
	private double CheckCoolTime()
	{
		string[] array = msystem.LoadCoolTime(10 + BugType);
		finishTime = DateTime.Parse(array[2]);
		cTime = finishTime - DateTime.Now;
		return cTime.TotalSeconds;
	}

	private void ShowSpider()
	{
		Fx_Show.SetActive(true);
	}

	private void HideSpider()
	{
		Fx_Show.SetActive(false);
		Fx_Kill.SetActive(false);
		_fsm.Fsm.Event("hide");
	}

	private void SetPos()
	{
		SetLadyBugData();
		// Either a running cooldown or a failed roll sends "back" with the bug inactive.
		if (CheckCoolTime() < 0.0)
		{
			if (Random.Range(1, 10000) < m_ShowProb)
			{
				bug_active = true;
				GetPos();
			}
			else
			{
				bug_active = false;
				_fsm.Fsm.Event("back");
			}
		}
		else
		{
			bug_active = false;
			_fsm.Fsm.Event("back");
		}
	}

	private void GetPos()
	{
		// Start point and target (GetMovePos) are drawn from the same box, x -300..300 and y
		// -380..420.
		GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmFloat("pos_x").Value = Random.Range(-300f, 300f);
		GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmFloat("pos_y").Value = Random.Range(-380f, 420f);
		GetMovePos();
		_fsm.Fsm.Event("next");
	}

	private void GetMovePos()
	{
		float value = Random.Range(-300f, 300f);
		float value2 = Random.Range(-380f, 420f);
		Vector3 value3 = new Vector3(value, value2, transform.localPosition.z);
		GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmVector3("pos_f").Value = value3;
	}

	private void SetMovePos()
	{
		GetMovePos();
		// The integer Range(1, 100) yields 1..99, so "< 50" passes 49 times in 99. Only a big bug
		// may leave: its target becomes (0, 650), above the box, and "hide" is fired.
		if (Random.Range(1, 100) < 50 && BugType == 1)
		{
			MoveOutPos();
			_fsm.Fsm.Event("hide");
		}
		else
		{
			_fsm.Fsm.Event("next");
		}
	}

	private void MoveOutPos()
	{
		Vector3 value = new Vector3(0f, 650f, transform.localPosition.z);
		GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmVector3("pos_f").Value = value;
	}

	private void Touched()
	{
		if (bug_active)
		{
			bug_active = false;
			PublicManager.m_SoundController.PlaySE_ID(17 + BugType);
			Fx_Kill.SetActive(true);
			_fsm.Fsm.Event("kill");
			// Only the requested amounts come from the table; the handlers credit what the server
			// returns.
			string text = string.Empty;
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			if (BugType == 0)
			{
				text = Memory.Instance.serverUrl + "/ajax_GainMoneyForCoolTime.aspx";
				dictionary.Add("user_key", Memory.Instance.userkey);
				dictionary.Add("uuid", Memory.Instance.uuid);
				dictionary.Add("id", "10");
				dictionary.Add("item_id", "1");
				dictionary.Add("gain_money", getBugDB["coin"]);
				dictionary.Add("endtime", getBugDB["cooltime"]);
				PublicManager.m_HttpRequester.Request_For_Structured<GainMoneyForCoolTimeResult>(text, dictionary, SaveCoinCompleteCoin, Fail_SaveCoin);
			}
			else
			{
				text = Memory.Instance.serverUrl + "/ajax_GainStarForCoolTime.aspx";
				dictionary.Add("user_key", Memory.Instance.userkey);
				dictionary.Add("uuid", Memory.Instance.uuid);
				dictionary.Add("id", "11");
				dictionary.Add("item_id", "1");
				dictionary.Add("endtime", getBugDB["cooltime"]);
				// Same 1..9999 scale as m_ShowProb; exactly one of gain_money and gain_star is
				// sent non-zero.
				if (Random.Range(1, 10000) < getBugDB["star_prob"].ToInt() * 100)
				{
					get_coin_type = 1;
					dictionary.Add("gain_money", "0");
					dictionary.Add("gain_star", getBugDB["star"]);
				}
				else
				{
					get_coin_type = 0;
					dictionary.Add("gain_money", getBugDB["coin"]);
					dictionary.Add("gain_star", "0");
				}
				PublicManager.m_HttpRequester.Request_For_Structured<GainStarForCoolTimeResult>(text, dictionary, SaveCoinCompleteStar, Fail_SaveCoin);
			}
		}
	}

	/// <summary>
	/// Also reached when the server's result is non-zero. It hides the bug but leaves user data and
	/// the stored cooldown unchanged.
	/// </summary>
	private void Fail_SaveCoin(int result, string msg)
	{
		GameObject.Find("MainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
		HideSpider();
	}

	private void SaveCoinCompleteCoin(GainMoneyForCoolTimeResult result)
	{
		// The handler credits the server's gain_money under index 1 and stores the returned
		// cooldown, so later CheckCoolTime calls see it.
		if (result.result == 0)
		{
			msystem.ChangeUserData(1, result.gain_money, true);
			msystem.SaveCoolTimeFromServer(result.id, result.endtime.ToString(), result.endtime.ToString(), result.item_id.ToString());
			PublicManager.m_SoundController.PlaySE_ID(16);
			PublicControl.m_EffectControl.Fx_Money(new Vector3(transform.position.x, transform.position.y, 95f), 0);
			_main_top.ShowUserInfoTypeCoinValue(result.gain_money);
			HideSpider();
		}
		else
		{
			Fail_SaveCoin(0, "error");
		}
	}

	private void SaveCoinCompleteStar(GainStarForCoolTimeResult result)
	{
		// Credits money (index 1) and stars (index 2); one of them is the "0" sent in the request.
		if (result.result == 0)
		{
			msystem.ChangeUserData(1, result.gain_money, true);
			msystem.ChangeUserData(2, result.gain_star, true);
			msystem.SaveCoolTimeFromServer(result.id, result.endtime.ToString(), result.endtime.ToString(), result.item_id.ToString());
			PublicManager.m_SoundController.PlaySE_ID(16);
			PublicControl.m_EffectControl.Fx_Money(new Vector3(transform.position.x, transform.position.y, 95f), get_coin_type);
			_main_top.ShowUserInfoTypeCoinValue(result.gain_money);
			_main_top.ShowUserInfoTypeStarValue(result.gain_star);
			HideSpider();
		}
		else
		{
			Fail_SaveCoin(0, "error");
		}
	}
}
