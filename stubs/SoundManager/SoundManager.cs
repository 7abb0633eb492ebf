// Stand-in for the Sound Manager plugin: holds the volumes and prints what is played.
using UnityEngine;

/// <summary>
/// PlayCappedSFX drops its cap id, volume and pitch, and SetCrossDuration drops its duration, which
/// the plugin uses for playback and music crossfades.
/// </summary>
public static class SoundManager
{
    private static float volumeSFX = 1f;
    private static float volumeMusic = 1f;

    public static AudioClip Load(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        AudioClip clip = new AudioClip();
        clip.name = name;
        return clip;
    }

    public static void PlayCappedSFX(AudioClip clip, string cappedID)
    {
        PlayCappedSFX(clip, cappedID, 1f, 1f);
    }

    public static void PlayCappedSFX(AudioClip clip, string cappedID, float volume, float pitch)
    {
        if (clip != null)
        {
            Debug.Log("[sound] " + clip.name);
        }
    }

    public static void SetVolumeSFX(float volume)
    {
        volumeSFX = volume;
    }

    public static void SetVolumeMusic(float volume)
    {
        volumeMusic = volume;
    }

    public static float GetVolumeSFX()
    {
        return volumeSFX;
    }

    public static float GetVolumeMusic()
    {
        return volumeMusic;
    }

    public static void SetCrossDuration(float duration)
    {
    }

    public static void SetPitchSFX(float pitch, GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        AudioSource source = obj.GetComponent<AudioSource>();
        if (source != null)
        {
            source.pitch = pitch;
        }
    }
}
