using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds at a place in the world (3D), from a pool of audio sources.
/// </summary>
public class AudioRequestsManager : MonoBehaviour
{
    public static AudioRequestsManager Instance { get; private set; }

    private List<AudioSource> sources = new List<AudioSource>();
    private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public AudioSource Request3DSound(Transform emitter, string soundName, float delay, float pitch, float volume)
    {
        if (!GameAudioManager.Instance.SoundsEnabled)
        {
            return null;
        }

        AudioSource source = sources.Find(s => !s.isPlaying);
        if (source == null)
        {
            GameObject go = new GameObject("Sound3D");
            go.transform.SetParent(transform, false);
            source = go.AddComponent<AudioSource>();
            source.spatialBlend = 1f;
            sources.Add(source);
        }

        AudioClip clip;
        if (!clips.TryGetValue(soundName, out clip))
        {
            clip = Resources.Load<AudioClip>("Audio/" + soundName);
            clips[soundName] = clip;
        }

        source.transform.position = emitter.position;
        source.clip = clip;
        source.pitch = pitch;
        source.volume = volume;
        source.PlayDelayed(delay);
        return source;
    }
}
