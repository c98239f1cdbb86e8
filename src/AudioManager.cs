using UnityEngine;
using System.Collections;

[RequireComponent (typeof (AudioSource))]
public class AudioManager : MonoBehaviour
{
	private static AudioManager instance;
	
	public AudioClip bellSound;
	public AudioClip[] throwSounds;
    public AudioClip warningSound;
	public AudioClip[] startSounds;
    public AudioClip[] buttonSounds;
    public AudioClip coinSound;

	public MusicManager musicManager;
	public AmbientManager ambientManager;
	
	public bool playAmbientOnStart;				// Flag to play ambient music on start
	public bool loopAmbient;					// Flag to loop ambient music
	public bool delayBetweenAmbient;			// Flag to delay the start of ambient music

	public bool playMusicOnStart;				// Flag to play music on start
	public bool loopMusic;						// Flag to loop music
	public bool playRandomMusic;				// Flag to play music in random sequence
	
	public float bellSoundVolume = 1.5f;
	public float throwSoundsVolume = 0.25f;
    public float warningSoundVolume = 1.5f;
    public float buttonSoundVolume = 1.0f;
    public float coinSoundVolume = 1.0f;

    private bool muted;                         // Flag to indicate the mute state.

	// Singleton method 
	public static AudioManager Instance {
		get {
			if (instance == null)
			{
				// Looked up once and cached; returns null and logs an error if the scene has none.
				instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;

				// Make sure one exists in the scene
				if (instance == null) { 
					Debug.LogError("No AudioManager object found!"); 
				}
			}
		
			return instance;		
		}
	}

	public bool isMuted {
		get {
			return muted;	
		}
		set {
			muted = value;
			// Mute is pushed to the music and ambient managers, which own their own audio sources.
			musicManager.isMuted = value;
			ambientManager.isMuted = value;
			if (muted) {
				audio.Stop();
			}
		}
	}
	
	// Use this for initialization
	public void Start ()
	{
		// Uses the saved mute state so muted players never hear the start-up music or ambient.
		isMuted = GameStateManager.Instance.isMuted;
		
		if (playMusicOnStart) {
            PlayMusic(loopMusic, playRandomMusic);
		}
		
		if (playAmbientOnStart) {
			ambientManager.PlayRandomAmbient(loopAmbient, delayBetweenAmbient);
		}
	}
	
    public void PlayMusic(bool loop, bool random) {
		var currentMode = UIManager.Instance.CurrentMode;
		// A notification is sent only from the menu or when no mode is active yet.
		bool sendNotification = currentMode == null || currentMode.CurrentState == StateType.Menu;
        musicManager.PlayMusic(loop, random, sendNotification);
    }

	public void PlayFinale(bool loop) {
		musicManager.PlayFinale(loop);
	}
	
	public void StopMusic () {
		musicManager.Stop();
	}
	
	public void PlayStartSound(int index) {
        if (muted || startSounds.Length == 0) return;
		// Indexes at or past the end are ignored; a negative index would throw.
		if (index < startSounds.Length) {
			audio.PlayOneShot(startSounds[index]);
		}
	}
	
	public void PlayBell(){
        if (muted || bellSound == null) return;
        audio.PlayOneShot(bellSound, bellSoundVolume);
	}

	// Plays a throw sound at random
	public void PlayThrow() {
        if (muted || throwSounds.Length == 0) return;
		int index = Random.Range(0, throwSounds.Length);
        audio.PlayOneShot(throwSounds[index], throwSoundsVolume);
	}

    public void PlayWarning() {
        if (muted || warningSound == null) return;
        audio.PlayOneShot(warningSound, warningSoundVolume);
    }

    public void PlayButtonSound() {
        if (muted || buttonSounds.Length == 0) return;
        int index = Random.Range(0, buttonSounds.Length);
        audio.PlayOneShot(buttonSounds[index], buttonSoundVolume);
    }

    // Plays the coin sound the given number of times, waiting between each
    public IEnumerator PlayCoinSound(int count, float delay)
    {
        for (int i = 0; i < count; i++) 
        {
            if (!muted) audio.PlayOneShot(coinSound, coinSoundVolume);
			// Waits only between plays, so three coins take two delays.
			if (count > 1 && i + 1 < count) yield return new WaitForSeconds(delay);
        }
    }

}
