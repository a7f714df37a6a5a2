using UnityEngine;

/// <summary>
/// Treasure-hunt entry on the exploration map (on the Tamhum_Main prefab beside Tamhum_Main). The
/// "new" marker shows while a fresh treasure set waits (Memory.ResetTreasureMandrake, set by the
/// daily login and cleared once the hunt window has reset it) and the treasure system is open.
/// </summary>
public class Tamhum_goguma : MonoBehaviour {

	public GameObject obj_new_label;

	void Start()
	{
		SetNewLabel();
	}

	public void SetNewLabel()
	{
		obj_new_label.SetActive(Memory.Instance.ResetTreasureMandrake && msystem.SettingLoad("treasure_system_open") == "1");
	}
}
