/*
 * Plays background music, menu music or a finale on the required AudioSource, either as a one-shot
 * or as looping playback. Looping random playback is kept going by the randomMusicSwap coroutine,
 * which picks a new clip each time the current one ends. The swapChain counter and the looping
 * flag, shared with Stop and isMuted, decide when an old chain stops.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour {

    public AudioClip[] backgroundMusic;
    public AudioClip[] menuMusic;
    public AudioClip finaleLoop;

    private AudioClip[] currentSelection;

    private bool muted;
    private bool playRandom;
    private bool looping;
    // Numbers the random swap chains; only the newest one swaps
    private int swapChain;

    public bool isMuted
    {
        get 
        {
            return muted;
        }
        // Mute only starts or stops looping playback; a one-shot clip that is already playing is
        // not cut off.
        set 
        {
            muted = value;
            if(!muted && looping)
            {
                audio.Play();
            }
            else if (muted && looping)
            {
                audio.Stop();
            }
        }
    }
    
    public void PlayMusic(bool loop, bool random, bool menu)
    {
        playRandom = random;
        looping = loop;
        if (menu)
        {
            currentSelection = menuMusic;
        }
        else
        {
            currentSelection = backgroundMusic;
        }
        // The index is drawn before the empty check but is only used when the selection has clips.
        int index = UnityEngine.Random.Range(0, currentSelection.Length);

        if(currentSelection.Length == 0)
        {
            Debug.LogWarning("Attempting to play music, but none found!");
        } 
        else if (loop)
        {
            audio.clip = currentSelection[index];
            if(!muted)
            {
                audio.Play();
            }

            if (playRandom)
            {
                // Random mode leaves audio.loop as it is and relies on the coroutine to change
                // clips; bumping swapChain retires any chain from an earlier call.
                StartCoroutine(randomMusicSwap(++swapChain));
            }
            else
            {
                audio.loop = true;
            }
        }
        else if (!muted)   
        {
            audio.PlayOneShot(currentSelection[index]);
        }
    }

    public void PlayFinale(bool loop)
    {
        looping = loop;
        if (loop)
        {
            audio.clip = finaleLoop;
            audio.loop = true;
            if(!muted)
            {
                audio.Play();
            }
        }
        else if (!muted)        
        {
            audio.PlayOneShot(finaleLoop);
        }
    }

    public void Stop()
    {
        // Clearing looping ends any random swap chain at its next check and keeps isMuted from
        // restarting playback.
        looping = false;
        audio.Stop();
    }

    //Player music swapping in random order
    private IEnumerator randomMusicSwap(int chain)
    {
        AudioClip current = audio.clip;
        // WaitForSeconds uses scaled time, so while Time.timeScale is 0 (during
        // GameStateManager.Pause) the swap is held back.
        yield return new WaitForSeconds(current.length);
        // Stops the chain if looping was turned off, the clip changed or a newer chain started
        // during the wait, so a newer call isn't overridden by an old coroutine.
        if(looping && playRandom && current == audio.clip && chain == swapChain)
        {          
            // The new index can equal the old one, which replays the same clip.
            int newIndex = UnityEngine.Random.Range(0, currentSelection.Length);
            audio.clip = currentSelection[newIndex];
            if(!muted)
            {
                audio.Play();
            }
            StartCoroutine(randomMusicSwap(chain));
        }
    }
}
