/*
 * Plays a gacha effect whose sprite is chosen by type, so type "a" uses Effect_combine_gacha_a;
 * when EndPlayEffect runs, the stored message goes to the stored target with the argument list.
 */
using UnityEngine;
using System.Collections.Generic;

public class fx_gacha_wait : MonoBehaviour
{
    public tk2dBaseSprite handle;

	GameObject set_target;
	string set_msg;
	List<string> set_arg;

    public void ShowFxGacha( string type, GameObject a_target, List<string> a_arg, string a_msg )
    {
        handle.SetSprite("Effect_combine_gacha_" + type);
		
		set_target = a_target;
		set_msg = a_msg;
		set_arg = a_arg;

        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    void PlayEffectSound()
    {
        PublicManager.m_SoundController.PlaySE_ID(15); // 뽑기나 이펙트가 날라오는 사운드
    }

    void EndPlayEffect()
    {
		if( set_target != null )
		{
			set_target.SendMessage( set_msg, set_arg, SendMessageOptions.DontRequireReceiver );
		}
    }
}
