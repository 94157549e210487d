using NightTools.Core;
using UnityEngine;

/// <summary>
/// Plays the dynamic music as four looping stems kept in time with each other.
/// </summary>
public class MusicManager : MonoBehaviour
{
    public static MusicManager main { get; private set; }

    public AudioSource Drums;
    public AudioSource Strings;
    public AudioSource Drone;
    public AudioSource Brass;

    void Awake()
    {
        main = this;
    }

    public void SyncedPlayDrums(AudioClip clip, float crossFadeTime)
    {
        SyncedPlay(Drums, clip, crossFadeTime);
    }

    public void SyncedPlayStrings(AudioClip clip, float crossFadeTime)
    {
        SyncedPlay(Strings, clip, crossFadeTime);
    }

    public void SyncedPlayDrone(AudioClip clip, float crossFadeTime)
    {
        SyncedPlay(Drone, clip, crossFadeTime);
    }

    public void SyncedPlayBrass(AudioClip clip, float crossFadeTime)
    {
        SyncedPlay(Brass, clip, crossFadeTime);
    }

    // The stem starts at the position of a stem already playing and fades in.
    void SyncedPlay(AudioSource stem, AudioClip clip, float crossFadeTime)
    {
        float time = 0f;
        foreach (AudioSource s in new[] { Drums, Strings, Drone, Brass })
        {
            if (s.isPlaying)
            {
                time = s.time;
                break;
            }
        }
        stem.clip = clip;
        stem.loop = true;
        stem.volume = 0f;
        stem.Play();
        stem.time = clip.length > 0f ? time % clip.length : 0f;
        stem.Fade(1f, crossFadeTime);
    }
}
