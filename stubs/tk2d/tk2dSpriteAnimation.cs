// Stand-in for 2D Toolkit's sprite animation: tk2dSpriteAnimation (clips named by a bundle .prefab line), its clips and frames, and tk2dSpriteAnimator, which keeps the clip it plays; nothing is drawn.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	public string name;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	// Stand-in only: the clip names (prefab: clipNames=a_1,a_2); each becomes a clip with no frames.
	public string[] clipNames = new string[0];

	tk2dSpriteAnimationClip[] _clips;
	string[] builtFrom;

	public tk2dSpriteAnimationClip[] clips
	{
		get
		{
			if (_clips == null || builtFrom != clipNames)
			{
				builtFrom = clipNames;
				string[] names = clipNames ?? new string[0];
				_clips = new tk2dSpriteAnimationClip[names.Length];
				for (int i = 0; i < names.Length; ++i) _clips[i] = new tk2dSpriteAnimationClip { name = names[i] };
			}
			return _clips;
		}
	}

	internal tk2dSpriteAnimationClip GetClipByName(string name)
	{
		foreach (tk2dSpriteAnimationClip c in clips)
			if (c.name == name) return c;
		return null;
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	tk2dSpriteAnimation library;
	tk2dSpriteAnimationClip currentClip;

	public tk2dSpriteAnimation Library { get { return library; } set { library = value; } }

	public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }

	public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }

	public void Play(string name)
	{
		tk2dSpriteAnimationClip clip = library != null ? library.GetClipByName(name) : null;
		if (clip == null)
		{
			Debug.LogError("Unable to find clip named '" + name + "' in library");
			return;
		}
		currentClip = clip;
	}
}
