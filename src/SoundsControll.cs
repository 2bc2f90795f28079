/*
 * Persistent singleton holding the snap, button and bones sound sources; each Play method skips
 * playback when mute_ is set or its source is unassigned. mute_ starts from the saved SoundsMute
 * preference and the main menu flips it directly.
 */
using UnityEngine;

public class SoundsControll : MonoBehaviour
{
    public AudioSource snapAudioSource_;
	public AudioSource buttonAudioSource_;
    public AudioSource bonesAudioSource_;

    public bool mute_;

    // STATIC INSTANCE
    private static SoundsControll instance = null;
    public static SoundsControll Instance { get { return instance; } }

    // Only One SoundsControll Exists
    void Awake()
    {
        // SINGLETON
        if (instance != null && instance != this) { Destroy(this.gameObject); return; }
        else { instance = this; DontDestroyOnLoad(this.gameObject); }
        
        // SET MUTE SETTINGS
        if(SPlayerPrefs.GetInt("SoundsMute", 0) == 0) { mute_ = false; } else { mute_ = true; }

    }

    // Play sound when something snapped
    public void PlaySnap() 
	{
        // mute_ only gates new Play calls; a sound already playing keeps playing.
        if (mute_) return;
        if (!snapAudioSource_) return;
        snapAudioSource_.Play();
	}

    public void PlayBones()
    {
        if (mute_) return;
        if (!bonesAudioSource_) return;
        bonesAudioSource_.Play();
    }

    public void PlayButton()
	{
        if (mute_) return;
        if (!buttonAudioSource_) return;
        buttonAudioSource_.Play();
	}
}
