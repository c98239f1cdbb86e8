/*
 * Keeps one scene-surviving instance that writes PNG captures for five kinds of moments
 * (highscore, double hit, target hit, best combo and highest point) and later loads them into
 * texture slots. The take methods capture only while not disabled, and they record what was taken
 * in flags or best values. LoadScreenshots reads those records in a fixed priority, clears each
 * one it uses and starts a coroutine per file. Reset and unloadScreenshots replace the slot
 * arrays, and LoadScreenshotInToSlot checks them to drop loads that finish too late.
 * ShareScreenshotWithMessage hands a loaded file name to FBManager.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Captures screenshots of game moments and loads them back as textures for sharing. init makes
/// captures ready for a round.
/// </summary>
public class ScreenshotManager : MonoBehaviour {

    private static ScreenshotManager instance;
    /// <summary>
    /// -1 until the first Reset; LoadScreenshots also sets it back to -1 after loading combo shots,
    /// and only values above 0 mark a combo shot.
    /// </summary>
    private int currentComboCount = -1;

    /// <summary>
    /// Files kept per kind; indexes wrap, so no kind has more numbered files than this.
    /// </summary>
    private const int maxImgCount = 1;

    private int comboImgCount;
    private string comboFilename = "comboShot{0}.png";

    private bool hasHighscore;
    private string highscoreFilename = "highscore.png";

    private int highestPoint;
    private int highestPointImgCount;
    private string highPointFilename = "highpoint{0}.png";

    private bool hasTargetHit;
    private int targetHitImgCount;
    private string targetHitFilename = "targethit{0}.png";

    private bool hasDoubleHit;
    private int doubleHitImgCount;
    private string doubleHitFilename = "doublehit{0}.png";

    /// <summary>
    /// Prefix for capture file names; init sets it to empty, so captures use the bare file names.
    /// </summary>
    private string path;
    private bool disabled;

    public Texture[] loadedScreenshots;
    public string[] loadedScreenshotFilenames;
    public int screenshotCount;

    private static object syncRoot = new object();
    /// <summary>
    /// Finds or creates the single instance the same way GameStateManager.Instance does.
    /// </summary>
    public static ScreenshotManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ScreenshotManager)) as ScreenshotManager;
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            GameObject manager = new GameObject();
                            instance = manager.AddComponent<ScreenshotManager>();
                            manager.name = "ScreenshotManager";
                        }
                    }
                }
            }
            return instance;
        }
    }

    // Use this for initialization
    public void Awake()
    {
        // A duplicate destroys itself, so only the instance that Instance returns persists.
        if (ScreenshotManager.Instance != this)
        {
            Debug.LogWarning("Duplicate ScreenshotManager found!  Deleting duplicate.");
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(transform.gameObject);
        }
    }

    /// <summary>
    /// Must run before a round's captures, because it re-enables capturing and, through Reset,
    /// clears earlier records and loaded textures.
    /// </summary>
    public void init()
    {
        disabled = false;
        path = string.Empty;
        
	    Reset();
    }

    public bool takeComboScreenshot(int comboCount)
    {
        if (disabled)
        {
            return false;
        }
        // Captures only on a new best; e.g. combo counts 3, 2, 5 capture at 3 and 5 only, and the
        // second file overwrites the first.
        if(comboCount > currentComboCount)
        {
            Debug.Log("Taking screenshot for combo count: " + comboCount + " - at: "  + path + comboFilename);
            currentComboCount = comboCount;
            comboImgCount++;
            int imgIndex = comboImgCount;
            // With maxImgCount 1 the index always ends up 1: the 2nd shot gives (2 % 1) + 1 = 1,
            // so each new shot overwrites the previous file.
            if(comboImgCount > maxImgCount)
            {
                imgIndex = (comboImgCount % maxImgCount) + 1;
            }
            Application.CaptureScreenshot(path + string.Format(comboFilename, imgIndex));
            return true;
        }
        return false;
    }

    public bool takeHighscoreScreenshot()
    {
        if (disabled)
        {
            return false;
        }
        Debug.Log("taking screenshot for highscore at " + path + highscoreFilename);
        hasHighscore = true;
        // Captured after a 0.2 second delay through a coroutine, unlike the combo and high-point
        // shots, which are taken at once.
        StartCoroutine(captureScreenshotAfterDelay(highscoreFilename, .2f));
        return true;
    }

    public bool takeDoubleHitScreenshot()
    {
        if (disabled)
        {
            return false;
        }
        // The flag tells LoadScreenshots to load this kind, and the counter bounds how many
        // numbered files it tries.
        hasDoubleHit = true; 
        doubleHitImgCount++;
        int imgIndex = doubleHitImgCount;
        if (doubleHitImgCount > maxImgCount)
        {
            imgIndex = (doubleHitImgCount % maxImgCount) + 1;
        }
        StartCoroutine(captureScreenshotAfterDelay(string.Format(doubleHitFilename, imgIndex), 0f));
        return true;
    }

    public bool takeTargetHitScreenshot()
    {
        if (disabled)
        {
            return false;
        }
        hasTargetHit = true;
        targetHitImgCount++;
        int imgIndex = targetHitImgCount;
        if (targetHitImgCount > maxImgCount)
        {
            imgIndex = (targetHitImgCount % maxImgCount) + 1;
        }
        StartCoroutine(captureScreenshotAfterDelay(string.Format(targetHitFilename, imgIndex), 0f));
        return true;
    }

    public bool takeHighPointScreenshot(int points)
    {
        if (disabled)
        {
            return false;
        }
        // As with combo shots, only a new best triggers a capture, and highestPoint above 0 is the
        // marker that LoadScreenshots checks.
        if (points > highestPoint)
        {
            Debug.Log("Taking screenshot for highest point: " + points + " - at: "  + path + highPointFilename);
            highestPoint = points;
            highestPointImgCount++;
            int imgIndex = highestPointImgCount;
            if (highestPointImgCount > maxImgCount)
            {
                imgIndex = (highestPointImgCount % maxImgCount) + 1;
            }
            Application.CaptureScreenshot(path + string.Format(highPointFilename, imgIndex));
            return true;
        }
        return false;
    }

    public void LoadScreenshots(int count)
    {
        bool keepGoing = true;
        // Starts from fresh arrays of length count and destroys the textures from an earlier load.
        unloadScreenshots(count);
        while (keepGoing && screenshotCount < count)
        {
            // Priority order is highscore, double hit, target hit, combo, then high point. Each
            // branch clears its marker so the next pass moves on, and the loop ends when count
            // slots are filled or nothing is left. E.g. count 2 with a highscore and a combo shot:
            // slot 0 gets the highscore, slot 1 the combo, and a high-point shot stays marked for
            // a later call.
            if (hasHighscore)
            {
                hasHighscore = false;
                StartCoroutine(LoadScreenshotInToSlot(highscoreFilename, screenshotCount));
                screenshotCount++;
            }
            else if (hasDoubleHit)
            {
                hasDoubleHit = false;
                for (int i = 1; i <= maxImgCount && i <= doubleHitImgCount; i++)
                {
                    StartCoroutine(LoadScreenshotInToSlot(string.Format(doubleHitFilename, i), screenshotCount));
                    screenshotCount++;
                }
            }
            else if (hasTargetHit)
            {
                hasTargetHit = false;
                for (int i = 1; i <= maxImgCount && i <= targetHitImgCount; i++)
                {
                    StartCoroutine(LoadScreenshotInToSlot(string.Format(targetHitFilename, i), screenshotCount));
                    screenshotCount++;
                }
            }
            else if(currentComboCount > 0)
            {
                currentComboCount = -1;
                for(int i = 1; i <= maxImgCount && i <= comboImgCount; i++)
                {
                    StartCoroutine(LoadScreenshotInToSlot(string.Format(comboFilename, i), screenshotCount));
                    screenshotCount++;
                }
            }
            else if(highestPoint > 0)
            {
                highestPoint = 0;
                for(int i = 1; i <= maxImgCount && i <= highestPointImgCount; i++)
                {
                    StartCoroutine(LoadScreenshotInToSlot(string.Format(highPointFilename, i), screenshotCount));
                    screenshotCount++;
                }
            }
            else
            {
                keepGoing = false;
            }
        }

        // The inner loops don't check count, so screenshotCount can pass it; here it is capped to
        // the slot array length.
        if (screenshotCount > count)
        {
            screenshotCount = count;
        }
    }

    /// <summary>
    /// The slot's texture is destroyed right away and the post works from the stored file name, so
    /// the slot no longer holds a usable texture afterwards.
    /// </summary>
    public void ShareScreenshotWithMessage(int i, string message)
    {
        Debug.Log(loadedScreenshotFilenames[i]);
        DestroyImmediate(loadedScreenshots[i]);
        StartCoroutine(shareScreenshotAfterDelay(loadedScreenshotFilenames[i], message, 0f));
    }

    /// <summary>
    /// Clears the best values and flags and empties the slot arrays; the per-kind image counters
    /// are kept.
    /// </summary>
    public void Reset()
    {
        currentComboCount = 0;
        highestPoint = 0;
        
        hasHighscore = false;
        hasDoubleHit = false;
        hasTargetHit = false;
        unloadScreenshots(0);
    }

    private void unloadScreenshots(int count)
    {
        if (loadedScreenshots != null)
        {
            for (int i = 0; i < loadedScreenshots.Length; i++)
            {
                if (loadedScreenshots[i] != null)
                {
                    Destroy(loadedScreenshots[i]);
                }
            }
        }
        screenshotCount = 0;

        // New arrays rather than cleared ones: a pending LoadScreenshotInToSlot compares its saved
        // array reference against these to find out it is stale.
        loadedScreenshots = new Texture[count];
        loadedScreenshotFilenames = new string[count];
        screenshotCount = 0;
    }

    IEnumerator shareScreenshotAfterDelay(string filename, string message, float delay)
    {
         yield return new WaitForSeconds(delay);
         FBManager.Instance.PostScreenshotToFB(filename, message);
    }

    IEnumerator captureScreenshotAfterDelay(string filename, float delay)
    {
        yield return new WaitForSeconds(delay);
        Application.CaptureScreenshot(path + filename);
    }

    IEnumerator LoadScreenshotInToSlot(string filename, int slot)
    {
        Texture[] slots = loadedScreenshots;
        // The file name is recorded before loading finishes, so it is in place for sharing while
        // the texture is still pending.
        loadedScreenshotFilenames[slot] = filename;

        string fullPath = Application.persistentDataPath + "/" + filename;
        Debug.Log("Async screenshot load: " + fullPath); // For debugging
        WWW loadProc = new WWW("file://" + fullPath);
        yield return loadProc;
        // A Reset or newer load in the meantime has replaced the slots: this texture is not shown.
        if (slots != loadedScreenshots)
        {
            Destroy(loadProc.texture);
            yield break;
        }
        loadedScreenshots[slot] = loadProc.texture;
        Debug.Log(loadedScreenshots[slot]);
    }
}
