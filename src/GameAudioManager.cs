using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds by name (clips from Resources/Audio) on a pool of sources, and the music on its own
/// source with fades.
/// </summary>
public class GameAudioManager : MonoBehaviour
{
    public static GameAudioManager Instance { get; private set; }

    [SerializeField] private float soundsVolume = 1f;

    private readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
    private readonly List<AudioSource> soundSources = new List<AudioSource>();
    private AudioSource musicSource;

    private const string SoundsEnabledKey = "SoundsEnabled";
    private const string MusicEnabledKey = "MusicEnabled";

    private float musicTargetVolume;
    private float musicFadeSpeed;
    private bool fadingOutMusic;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        musicSource.mute = !MusicEnabled;
    }

    public bool SoundsEnabled
    {
        get { return PlayerPrefs.GetInt(SoundsEnabledKey, 1) == 1; }
        set { PlayerPrefs.SetInt(SoundsEnabledKey, value ? 1 : 0); }
    }

    public bool MusicEnabled
    {
        get { return PlayerPrefs.GetInt(MusicEnabledKey, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(MusicEnabledKey, value ? 1 : 0);
            musicSource.mute = !value;
        }
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Update()
    {
        if (musicFadeSpeed <= 0f)
        {
            return;
        }
        float target = fadingOutMusic ? 0f : musicTargetVolume;
        musicSource.volume = Mathf.MoveTowards(musicSource.volume, target, musicFadeSpeed * Time.unscaledDeltaTime);
        if (musicSource.volume == target)
        {
            musicFadeSpeed = 0f;
            if (fadingOutMusic)
            {
                StopMusic();
            }
        }
    }

    public void PlaySound(string soundName)
    {
        PlaySound(soundName, 1f, false);
    }

    public void PlaySound(string soundName, bool loop)
    {
        PlaySound(soundName, 1f, loop);
    }

    public void PlaySound(string soundName, float volumeFactor)
    {
        PlaySound(soundName, volumeFactor, false);
    }

    private void PlaySound(string soundName, float volumeFactor, bool loop)
    {
        AudioClip clip = GetClip(soundName);
        if (clip == null || !SoundsEnabled)
        {
            return;
        }
        AudioSource source = GetFreeSource();
        source.clip = clip;
        source.loop = loop;
        source.volume = soundsVolume * volumeFactor;
        source.Play();
    }

    public bool IsPlayingSound(string soundName)
    {
        for (int i = 0; i < soundSources.Count; i++)
        {
            if (soundSources[i].isPlaying && soundSources[i].clip != null && soundSources[i].clip.name == soundName)
            {
                return true;
            }
        }
        return false;
    }

    public void PlayOffgameMusic(string musicName, float fadeInTime, float volume)
    {
        AudioClip clip = GetClip(musicName);
        if (clip == null)
        {
            return;
        }
        fadingOutMusic = false;
        musicTargetVolume = volume;
        musicSource.clip = clip;
        musicSource.volume = fadeInTime > 0f ? 0f : volume;
        musicFadeSpeed = fadeInTime > 0f ? volume / fadeInTime : 0f;
        musicSource.Play();
    }

    public bool IsPlayingMusic(string musicName)
    {
        return musicSource.clip != null && musicSource.clip.name == musicName && musicSource.isPlaying && !fadingOutMusic;
    }

    public void FadeOutMusic(float fadeOutTime)
    {
        if (musicSource.clip == null)
        {
            return;
        }
        if (fadeOutTime <= 0f)
        {
            StopMusic();
            return;
        }
        fadingOutMusic = true;
        musicFadeSpeed = musicSource.volume / fadeOutTime;
    }

    public bool IsFadingOutMusic()
    {
        return fadingOutMusic;
    }

    public void StopMusic()
    {
        fadingOutMusic = false;
        musicFadeSpeed = 0f;
        musicSource.Stop();
        musicSource.clip = null;
    }

    private AudioClip GetClip(string soundName)
    {
        AudioClip clip;
        if (!clips.TryGetValue(soundName, out clip))
        {
            clip = Resources.Load<AudioClip>("Audio/" + soundName);
            if (clip != null)
            {
                clip.name = soundName;
            }
            clips[soundName] = clip;
        }
        return clip;
    }

    private AudioSource GetFreeSource()
    {
        for (int i = 0; i < soundSources.Count; i++)
        {
            if (!soundSources[i].isPlaying)
            {
                return soundSources[i];
            }
        }
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        soundSources.Add(source);
        return source;
    }
}
