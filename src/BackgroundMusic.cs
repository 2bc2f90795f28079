/*
 * Keeps one music player alive across scene loads: the first instance registers itself, later
 * copies destroy their own object, and the stored MusicMute flag sets the audio source's mute
 * state on startup.
 */
using UnityEngine;

public class BackgroundMusic : MonoBehaviour {
    // Singleton pattern
    private static BackgroundMusic instance = null;
    public static BackgroundMusic Instance {
        get { return instance; }
    }

    public AudioSource audioSource;

    void Awake() {
        audioSource = GetComponent<AudioSource>();
        if (instance != null && instance != this) {
            Destroy(gameObject);
            return;
        } else {
            instance = this;
        }
        DontDestroyOnLoad(gameObject);
        // Zero or a missing key leaves music on, and any other stored value mutes it.
        if (SPlayerPrefs.GetInt("MusicMute", 0) == 0)
            audioSource.mute = false;
        else
            audioSource.mute = true;
    }
}
