using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Game sound front end on the "SoundControl" child of PublicManager. Everything plays through
/// SoundManager channels. Effects and BGM come from the clip lists below (by id), voices from the
/// clip tables in Memory (by voice name). Volumes follow Memory.VolumeBGM/SE/VOICE, which the
/// option switches set (0 = off): effects and voices are not played while their volume is 0, BGM
/// keeps playing at that volume so its channel can be turned up again.
/// </summary>
public class System_Sound : MonoBehaviour {

	// BGM by id: main BGM ids (day, night, house...) and the story (3) / explore (4) BGM.
	public AudioClip[] BGM_List = new AudioClip[0];
	// Sound effects by id (0 alert, 1 close, 2 button, ...).
	public AudioClip[] SE_List = new AudioClip[0];

	private bool main_playing = false;

	// Story / explore BGM, played over the muted main BGM.
	private int sub_bgm_channel = 0;
	private bool sub_bgm_playing = false;

	// Talk voice of the story and tutorial pages; a new page stops the previous line.
	private int talk_channel = 0;
	private bool talk_playing = false;

	//============================================================================
	//	BGM
	//============================================================================
	public void PlayBGM_Main(int bgm_id)
	{
		PlayBGM_Main(GetClip(BGM_List, bgm_id));
	}

	/// <summary>
	/// Replaces the main BGM (looped) and stores its channel in Memory.MainBGM_Chanel, which the
	/// option window and the story/explore windows turn down and up.
	/// </summary>
	public void PlayBGM_Main(AudioClip clip)
	{
		if (main_playing)
		{
			SoundManager.GetSingleton().StopClip(Memory.Instance.MainBGM_Chanel);
			main_playing = false;
		}

		if (clip == null)
		{
			return;
		}

		Memory.Instance.MainBGM_Chanel = SoundManager.GetSingleton().PlayClip(clip, true);
		main_playing = true;
		SetVolume(Memory.Instance.MainBGM_Chanel, Memory.Instance.VolumeBGM);
	}

	/// <summary>
	/// Plays a BGM (looped) beside the main BGM, e.g. 3 story and 4 explore; the caller mutes the
	/// main channel first and PlayBGM_ResumeMain brings it back.
	/// </summary>
	public void PlayBGM_ID(int bgm_id)
	{
		PlayBGM_Stop();

		AudioClip clip = GetClip(BGM_List, bgm_id);
		if (clip == null)
		{
			return;
		}

		sub_bgm_channel = SoundManager.GetSingleton().PlayClip(clip, true);
		sub_bgm_playing = true;
		SetVolume(sub_bgm_channel, Memory.Instance.VolumeBGM);
	}

	public void PlayBGM_Stop()
	{
		if (sub_bgm_playing)
		{
			SoundManager.GetSingleton().StopClip(sub_bgm_channel);
			sub_bgm_playing = false;
		}
	}

	/// <summary>
	/// Stops the story/explore BGM and turns the main BGM back to the player's volume.
	/// </summary>
	public void PlayBGM_ResumeMain()
	{
		PlayBGM_Stop();

		if (main_playing)
		{
			SetVolume(Memory.Instance.MainBGM_Chanel, Memory.Instance.VolumeBGM);
		}
	}

	//============================================================================
	//	SE
	//============================================================================
	public void PlaySE_ID(int se_id)
	{
		PlayOnce(GetClip(SE_List, se_id), Memory.Instance.VolumeSE);
	}

	// Harvest voice of a mandrake (Memory.VoiceHarvest, loaded by assetbundleControl).
	public void PlaySE_Mandrake(string voice_key)
	{
		PlayOnce(GetVoice(Memory.Instance.VoiceHarvest, voice_key), Memory.Instance.VolumeVOICE);
	}

	// Touch voice of a dot character (Memory.VoiceDot, loaded by the house and explore windows).
	public void PlaySE_VoiceDot(string voice_key)
	{
		PlaySE_VoiceDot(GetVoice(Memory.Instance.VoiceDot, voice_key));
	}

	public void PlaySE_VoiceDot(AudioClip clip)
	{
		PlayOnce(clip, Memory.Instance.VolumeVOICE);
	}

	// Story page voice (Memory.VoiceStory, filled by Story_Panel).
	public void PlaySE_Talk(string voice_key)
	{
		PlayTalk(GetVoice(Memory.Instance.VoiceStory, voice_key));
	}

	// Tutorial page voice (Memory.VoiceTutorial, filled by Tutorial_Scene; empty in review mode).
	public void PlaySE_Tutorial(string voice_key)
	{
		PlayTalk(GetVoice(Memory.Instance.VoiceTutorial, voice_key));
	}

	public void PlaySE_TalkStop()
	{
		if (talk_playing)
		{
			SoundManager.GetSingleton().StopClip(talk_channel);
			talk_playing = false;
		}
	}

	//============================================================================
	//	Volume
	//============================================================================
	public void SetVolume(int channel, float volume)
	{
		SoundManager.GetSingleton().SetVolume(channel, volume);
	}

	/// <summary>Every caller passes a fade time of 0: the volume is set at once.</summary>
	public void SetVolume(int channel, float volume, float fade_time)
	{
		SetVolume(channel, volume);
	}

	//============================================================================
	//	Play helpers
	//============================================================================
	void PlayOnce(AudioClip clip, float volume)
	{
		// Switched off in the options, or no such clip.
		if (clip == null || volume <= 0f)
		{
			return;
		}

		int channel = SoundManager.GetSingleton().PlayClip(clip, false);
		SoundManager.GetSingleton().SetVolume(channel, volume);
	}

	void PlayTalk(AudioClip clip)
	{
		PlaySE_TalkStop();

		if (clip == null || Memory.Instance.VolumeVOICE <= 0f)
		{
			return;
		}

		talk_channel = SoundManager.GetSingleton().PlayClip(clip, false);
		talk_playing = true;
		SoundManager.GetSingleton().SetVolume(talk_channel, Memory.Instance.VolumeVOICE);
	}

	static AudioClip GetClip(AudioClip[] list, int id)
	{
		if (list == null || id < 0 || id >= list.Length)
		{
			return null;
		}
		return list[id];
	}

	static AudioClip GetVoice(Dictionary<string, AudioClip> table, string voice_key)
	{
		AudioClip clip = null;
		if (table != null && voice_key != null)
		{
			table.TryGetValue(voice_key, out clip);
		}
		return clip;
	}
}
