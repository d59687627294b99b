using UnityEngine;

/// <summary>
/// One per scene. Plays the sound effects on the AudioSource beside it.
/// </summary>
public class SoundManager : MonoBehaviour
{
    static SoundManager instance;
    AudioSource audioSource;

    void Awake() {
        instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public static SoundManager GetInstance() {
        return instance;
    }

    public void PlaySFX(AudioClip clip, float volume) {
        audioSource.PlayOneShot(clip, volume);
    }
}
