using UnityEngine;
using System.Collections;

[RequireComponent (typeof (AudioSource))]
public class AmbientManager : MonoBehaviour {
    public AudioClip[] ambientSounds;			// List of ambient clips

	public float ambientDelayMin = 1.0f;		// Min random amount of time to delay the start of ambient track
	public float ambientDelayMax = 3.0f;		// Max random amount of time to delay the start of ambient track

    private bool muted;                         // Flag to mute music
	private bool playRandom;					// Flag to indicate that the music is to be played in a random sequence
	private bool looping;						// Flag to indicate the music is to be looped

	// Accessor for the muted state.  Controls the music.
	public bool isMuted {
		get {
			return muted;	
		}
		set {
			muted = value;
			// Only looping playback is started again here; muting stops a one-shot too.
			if (!muted && looping)
				audio.Play();
			else if (muted)
				audio.Stop();
		}
	}

	// Plays ambient music in a random sequence.
	// @param loop Specifies whether or not the music is looped.
	// @param delay Specifies whether or not to delay the start time of the music.
	public void PlayRandomAmbient(bool loop, bool delay) {
		playRandom = true;
		looping = loop;

		// Load a random ambient track
		int index = Random.Range(0, ambientSounds.Length);
        // Throws if ambientSounds is empty, since Random.Range(0, 0) returns 0.
        audio.clip = ambientSounds[index];
        audio.loop = loop;

        if (!muted) {
			if (looping) {
				audio.Play();
				StartCoroutine(randomMusicSwap(delay));
			}
			else {
				// Non-looping playback goes through PlayOneShot.
				audio.PlayOneShot(ambientSounds[index]);
			}
		}
	}

	// Plays a specific ambient track.
	// @param clipID The index into the list of ambient clips to determine which clip to play.
	// @param loop Specifies whether or not the music is looped.
	public void PlayAmbient(int clipID, bool loop) {
		playRandom = false;
		looping = loop;
		
		// Load the ambient sound specified at the index.
		audio.clip = ambientSounds[clipID];
        audio.loop = loop;
		
		if (!muted) {
			if (looping) audio.Play();
			else audio.PlayOneShot(ambientSounds[clipID]);
		}
	}

	// a Coroutine for looping ambient tracks.  Automatically determines when a new random
	// track is to be loaded into the AudioSource.
	private IEnumerator randomMusicSwap(bool delay) {
		AudioClip curr = audio.clip;

        // Wait for the clip to complete
        yield return new WaitForSeconds(curr.length);

        // Swaps only if no other call changed the clip or mode during the wait; otherwise this
        // chain ends, so only one swap chain stays active.
        if (looping && playRandom && curr == audio.clip) {
            if (delay) {
                // With delay set, the old clip is stopped so the random gap below is silent;
                // without it the loop keeps playing until the new clip starts.
                audio.Stop();
            }

			// Load a new clip to play
			int index = Random.Range(0, ambientSounds.Length);
	        audio.clip = ambientSounds[index];
	        audio.loop = true;

			if (!muted) {
                // Wait some random amount of time before playing the clip
                yield return new WaitForSeconds(Random.Range(ambientDelayMin, ambientDelayMax));
                audio.Play();
			}

			// Starts the next wait even while muted, so the chain keeps running and a clip is
			// ready when sound returns.
			StartCoroutine(randomMusicSwap(delay));
		}

	}


}
