using System.Collections;
using UnityEngine;

/// <summary>
/// Sound on or off (kept in PlayerPrefs "AudioState") and the sound effects, by AudioClipName as
/// the index into clips.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    public AudioClip[] clips = new AudioClip[0];
    public AudioSource sfxSource;

    public AudioState State
    {
        get { return (AudioState)PlayerPrefs.GetInt("AudioState", (int)AudioState.PlayAll); }
        set
        {
            PlayerPrefs.SetInt("AudioState", (int)value);
            if (sfxSource != null)
            {
                sfxSource.mute = value == AudioState.MuteAll;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        if (sfxSource == null)
        {
            sfxSource = gameObject.AddComponent<AudioSource>();
        }
        sfxSource.mute = State == AudioState.MuteAll;
    }

    /// <summary>Plays the clip after delay seconds over whatever plays already, unless muted.</summary>
    public void PlaySFX_WithoutStop(AudioClipName clipName, float delay)
    {
        int index = (int)clipName;
        if (index < clips.Length && clips[index] != null)
        {
            StartCoroutine(PlayLater(clips[index], delay));
        }
    }

    private IEnumerator PlayLater(AudioClip clip, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        if (State == AudioState.PlayAll)
        {
            sfxSource.PlayOneShot(clip);
        }
    }
}
