// Stand-in for SoundManager (the project's copy of S. Adaszewski's "Sound Manager for Unity3D"): no audio device here; it keeps the state of its channels only.
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    class Channel
    {
        public AudioClip clip;
        public bool loop;
        public int mask;
        public float volume = 1f;
    }

    static SoundManager m_Singleton;

    Dictionary<int, Channel> channels = new Dictionary<int, Channel>();
    int nextId;

    public static SoundManager GetSingleton()
    {
        if (m_Singleton == null)
        {
            GameObject go = new GameObject("SoundManager");
            DontDestroyOnLoad(go);
            m_Singleton = go.AddComponent<SoundManager>();
        }
        return m_Singleton;
    }

    public int PlayClip(AudioClip clip, bool loop)
    {
        return PlayClip(clip, loop, 0);
    }

    /// <summary>
    /// Returns the id of the channel that plays the clip.
    /// </summary>
    public int PlayClip(AudioClip clip, bool loop, int mask)
    {
        int id = nextId++;
        channels[id] = new Channel { clip = clip, loop = loop, mask = mask };
        return id;
    }

    public void SetVolume(int id, float volume)
    {
        Channel channel;
        if (channels.TryGetValue(id, out channel))
        {
            channel.volume = volume;
        }
    }

    public void StopClip(int id)
    {
        channels.Remove(id);
    }

    /// <summary>
    /// Stops every channel that this manager plays.
    /// </summary>
    public void StopOthers()
    {
        channels.Clear();
    }
}
