using UnityEngine;

public class GameSound
{
    static AudioSource audioSource = null;

    /// <summary>
    /// Plays the AudioClip of that name from Resources once, on one AudioSource that lives across
    /// scenes.
    /// </summary>
    public static void PlaySoundEffect(string soundEffectName)
    {
        AudioClip clip = Resources.Load<AudioClip>(soundEffectName);
        if (clip == null)
        {
            Debug.LogError("Failed to load sound effect " + soundEffectName);
            return;
        }

        if (audioSource == null)
        {
            GameObject go = new GameObject("GameSound");
            Object.DontDestroyOnLoad(go);
            audioSource = go.AddComponent<AudioSource>();
        }
        audioSource.PlayOneShot(clip);
    }
}
