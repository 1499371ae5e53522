using UnityEngine;

public class SoundController : MonoBehaviour {
    public AudioSource audioSource;
    public SoundClips[] sounds;

    //####### STATIC METHODS & SINGLETON #######
    private static SoundController _instance;
    public static SoundController instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<SoundController>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Plays clip index of the type's list; an index past the end plays the last clip.
    /// </summary>
    public void Play(SoundType type, int index = 0) {
        foreach (var sound in sounds) {
            if (sound.type == type) {
                audioSource.PlayOneShot(sound.clips[Mathf.Clamp(index, 0, sound.clips.Length - 1)]);
            }
        }
    }
}

[System.Serializable]
public class SoundClips {
    public SoundType type;
    public AudioClip[] clips;
}
