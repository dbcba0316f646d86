/*
 * Gives each inspector clip its own AudioSource in Awake and plays sounds by clip name, looping
 * only the music clip, which starts in Start. The mute flags live in PlayerPrefs as 1 or 0 and are
 * read on each play call, so muting affects later plays but stops nothing already playing.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds and music, each clip through an AudioSource of its own, and keeps the mute states
/// in PlayerPrefs
/// </summary>
public class AudioManager : MonoBehaviour
{
    private const string MUSIC_MUTE_KEY = "musicMute";
    private const string SOUND_MUTE_KEY = "soundMute";
    private const string MUSIC_NAME = "danger_music";

    public static AudioManager instance;

    /// <summary>
    /// Each clip is played by the name it has in the inspector
    /// </summary>
    [SerializeField]
    private AudioClip[] sounds;

    private AudioSource[] sources;

    void Awake()
    {
        instance = this;
        // The sources are built in Awake, so the sounds array must already be set when the object
        // activates, as Scene does.
        sources = new AudioSource[sounds.Length];
        for (int i = 0; i < sounds.Length; i++)
        {
            sources[i] = gameObject.AddComponent<AudioSource>();
            sources[i].clip = sounds[i];
            sources[i].loop = sounds[i].name == MUSIC_NAME;
        }
    }

    void Start()
    {
        PlayMusic(MUSIC_NAME);
    }

    public void PlaySound(string name)
    {
        if (!IsSoundMuted())
        {
            GetSource(name).Play();
        }
    }

    public void PlayMusic(string name)
    {
        // The isPlaying check keeps a repeated PlayMusic call from restarting the track.
        if (!IsMusicMuted() && !GetSource(name).isPlaying)
        {
            GetSource(name).Play();
        }
    }

    public void StopMusic(string name)
    {
        GetSource(name).Stop();
    }

    public void MuteMusic(bool mute)
    {
        PlayerPrefs.SetInt(MUSIC_MUTE_KEY, mute ? 1 : 0);
    }

    public void MuteSound(bool mute)
    {
        PlayerPrefs.SetInt(SOUND_MUTE_KEY, mute ? 1 : 0);
    }

    public bool IsMusicMuted()
    {
        // An unset key reads as 0, so music and sound both start unmuted.
        return PlayerPrefs.GetInt(MUSIC_MUTE_KEY) == 1;
    }

    public bool IsSoundMuted()
    {
        return PlayerPrefs.GetInt(SOUND_MUTE_KEY) == 1;
    }

    private AudioSource GetSource(string name)
    {
        foreach (AudioSource source in sources)
        {
            if (source.clip.name == name)
            {
                return source;
            }
        }
        // An unknown name throws. PlaySound skips the lookup while sound is muted, so a bad name
        // fails only when sound is on.
        throw new System.Exception("No sound found with name: " + name);
    }
}
