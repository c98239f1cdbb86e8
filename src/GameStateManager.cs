/*
 * Keeps the single persistent copy of the game's state and exposes it to the rest of the game:
 * stage data looked up by index and game type, coin and combo totals, mute and pause, and the
 * rating prompt. Awake builds the state, loads the protobuf save through SerializeGP and hooks up
 * the AdColony callbacks. saveData writes the state back when the app is backgrounded or quits,
 * and after each rating choice. The per-stage queries share one pattern: they pick the
 * timeTrialStages or knockdownStages array by GameType and return a fallback value when the index
 * is past its end. Pause and Resume form a pair, which ad videos drive through OnVideoStarted and
 * OnVideoFinished.
 */
using UnityEngine;
using GameStateModel;

public class GameStateManager : MonoBehaviour {

    private static GameStateManager instance;
    public  GameState currentState;
    public string[] shareMessages;

    /// <summary>
    /// Index into whichever stage array currentGameType selects; it is set through
    /// CurrentStageIndex and read by CurrentStage, StartNewRound and the Current...Highscore
    /// properties.
    /// </summary>
    private int currentStage;
    private GameStateModel.GameType currentGameType;
    private bool paused;

    /// <summary>
    /// Time scale in effect when Pause ran, which Resume puts back.
    /// </summary>
    private float timeScale;
    private bool wasMuted;
    private float loadStart;
    private int loadScreenIndex;
    private bool loadFromHalloween;
    /// <summary>
    /// saveFile and savePath are assigned only in Awake of the instance that survives; saveData
    /// writes nothing while saveFile is still null.
    /// </summary>
    private string saveFile;
    private string savePath;
    /// <summary>
    /// Name of the menu to return to; loadData resets it to mainMenu on every load.
    /// </summary>
    private string lastMenu = "mainMenu";
    public int maxPlaysPerVideoView = 3;

	//AdColony IDs
	private string interstitialZone;
	private string v4vcZone;

    public bool interstitialVideosEnabled = true;

    public bool loadDataFromFile = true;

    private static object syncRoot = new object();
    /// <summary>
    /// Returns the cached instance, else the first one found in the loaded scenes, else creates a
    /// new GameObject named GameStateManager that holds one; the second null check inside the lock
    /// keeps two threads from both creating one.
    /// </summary>
    public static GameStateManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameStateManager)) as GameStateManager;
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            GameObject manager = new GameObject();
                            instance = manager.AddComponent<GameStateManager>();
                            manager.name = "GameStateManager";
                        }
                    }
                }
            }
            return instance;
        }
    }

    public int TimeTrialStageCount
    {
        get
        {
            // Upper bound for the time-trial index checks in the per-stage getters below.
            return currentState.timeTrialStages.Length;
        }
    }

    public int KnockdownStageCount
    {
        get
        {
            return currentState.knockdownStages.Length;
        }
    }

    public int LoadScreenIndex
    {
        get
        {
            return loadScreenIndex;
        }
        set
        {
            loadScreenIndex = value;
        }
    }

    public float LoadStart
    {
        get
        {
            return loadStart;
        }
        set
        {
            loadStart = value;
        }
    }

    /// <summary>
    /// Reads and writes the user's coinCount in the saved state.
    /// </summary>
    public int ScrollCount
    {
        get
        {
            return currentState.user.coinCount;
        }
        set
        {
            currentState.user.coinCount = value;
        }
    }

    public int HighestCombo
    {
        get
        {
            return currentState.user.highestCombo;
        }
        set
        {
            currentState.user.highestCombo = value;
        }
    }

    /// <summary>
    /// Indexes stars by the user's currentStar, so currentStar must be a valid index into stars;
    /// unlockMasterEdition may set it to 3.
    /// </summary>
    public DataShuriken ActiveStar
    {
        get
        {
            return currentState.stars[currentState.user.currentStar];
        }
    }

    /// <summary>
    /// Indexes the time-trial array with currentStage whatever currentGameType is.
    /// </summary>
    public int CurrentTimeTrialHighscore
    {
        get
        {
            return currentState.timeTrialStages[currentStage].highscore;
        }
        set
        {
            currentState.timeTrialStages[currentStage].highscore = value;
        }
    }

    public int CurrentKnockdownHighscore
    {
        get
        {
            return currentState.knockdownStages[currentStage].highscore;
        }
        set
        {
            currentState.knockdownStages[currentStage].highscore = value;
        }
    }

    public GameStateModel.GameType CurrentGameType
    {
        get
        {
            return currentGameType;
        }
        set
        {
            currentGameType = value;
        }
    }

    public int CurrentStageIndex
    {
        get
        {
            return currentStage;
        }
        set
        {
            currentStage = value;
        }
    }

    /// <summary>
    /// Returns null for any game type other than TimeTrial and Knockdown.
    /// </summary>
    public Stage CurrentStage
    {
        get
        {
            switch (currentGameType)
            {
                case GameStateModel.GameType.TimeTrial:
                    return currentState.timeTrialStages[currentStage];
                case GameStateModel.GameType.Knockdown:
                    return currentState.knockdownStages[currentStage];
                default:
                    return null;
            }
        }
    }

    public string LastMenu
    {
        get
        {
            return lastMenu;
        }
        set
        {
            lastMenu = value;
        }
    }

    /// <summary>
    /// The setter both stores the flag in the saved state and forwards it to AudioManager, so one
    /// assignment persists the mute and applies it.
    /// </summary>
    public bool isMuted
    {
        get
        {
            return currentState.muted;
        }
        set
        {
            currentState.muted = value;
            AudioManager.Instance.isMuted = value;
        }
    }

    public bool LoadFromHalloween
    {
        get
        {
            return loadFromHalloween;
        }
        set
        {
            loadFromHalloween = value;
        }
    }

    /// <summary>
    /// A stage index past the end logs a warning and counts as not locked; e.g. with 5 time-trial
    /// stages, isLocked(5, TimeTrial) returns false. Unknown types also return false, without a
    /// warning.
    /// </summary>
    public bool isLocked(int stage, GameStateModel.GameType type)
    {
        switch (type)
        {
            case GameStateModel.GameType.TimeTrial:
                if (stage >= TimeTrialStageCount)
                {
                    Debug.LogWarning(string.Format("Attempting to access non-existent stage {0}, only {1} stages exist", stage, TimeTrialStageCount));
                    return false;
                }
                return !currentState.timeTrialStages[stage].unlocked;
            case GameStateModel.GameType.Knockdown:
                if (stage >= KnockdownStageCount)
                {
                    Debug.LogWarning(string.Format("Attempting to access non-existent stage {0}, only {1} stages exist", stage, KnockdownStageCount));
                    return false;
                }
                return !currentState.knockdownStages[stage].unlocked;
            default:
                return false;
        }
    }

    /// <summary>
    /// An index past the end only logs a warning and unlocks nothing; unknown types are ignored.
    /// </summary>
    public void unlock(int stage, GameStateModel.GameType type)
    {
        switch (type)
        {
            case GameStateModel.GameType.TimeTrial:
                if(stage >= TimeTrialStageCount)
                {
                    Debug.LogWarning(string.Format("Attempting to access non-existent stage {0}, only {1} stages exist", stage, TimeTrialStageCount));
                }
                else
                {
                    currentState.timeTrialStages[stage].unlocked = true;
                }
                break;
            case GameStateModel.GameType.Knockdown:
                if (stage >= KnockdownStageCount)
                {
                    Debug.LogWarning(string.Format("Attempting to access non-existent stage {0}, only {1} stages exist", stage, KnockdownStageCount));
                }
                else
                {
                    currentState.knockdownStages[stage].unlocked = true;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// An index past the end gives 0 after a warning; an unknown type gives 0 without one.
    /// </summary>
    public int getHighscore(int stage, GameStateModel.GameType type)
    {
        switch (type)
        {
            case GameStateModel.GameType.TimeTrial:
                if (stage >= TimeTrialStageCount)
                {
                    Debug.LogWarning(string.Format("Attempting to access non-existent stage {0}, only {1} stages exist", stage, TimeTrialStageCount));
                    return 0;
                }
                return currentState.timeTrialStages[stage].highscore;
            case GameStateModel.GameType.Knockdown:
                if (stage >= KnockdownStageCount)
                {
                    Debug.LogWarning(string.Format("Attempting to access non-existent stage {0}, only {1} stages exist", stage, KnockdownStageCount));
                    return 0;
                }
                return currentState.knockdownStages[stage].highscore;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Same lookup as getHighscore, but an index past the end returns 0 without a warning; getCost
    /// and getDifficulty below follow the same pattern.
    /// </summary>
    public int getGrade(int stage, GameStateModel.GameType type)
    {
        switch (type)
        {
            case GameStateModel.GameType.TimeTrial:
                if (stage >= TimeTrialStageCount)
                {
                    return 0;
                }
                return currentState.timeTrialStages[stage].grade;
            case GameStateModel.GameType.Knockdown:
                if (stage >= KnockdownStageCount)
                {
                    return 0;
                }
                return currentState.knockdownStages[stage].grade;
            default:
                return 0;
        }
    }

    public int getCost(int stage, GameStateModel.GameType type)
    {
        switch (type)
        {
            case GameStateModel.GameType.TimeTrial:
                if (stage >= TimeTrialStageCount)
                {
                    return 0;
                }
                return currentState.timeTrialStages[stage].cost;
            case GameStateModel.GameType.Knockdown:
                if (stage >= KnockdownStageCount)
                {
                    return 0;
                }
                return currentState.knockdownStages[stage].cost;
            default:
                return 0;
        }
    }

    public int getDifficulty(int stage, GameStateModel.GameType type)
    {
        switch (type)
        {
            case GameStateModel.GameType.TimeTrial:
                if (stage >= TimeTrialStageCount)
                {
                    return 0;
                }
                return currentState.timeTrialStages[stage].difficulty;
            case GameStateModel.GameType.Knockdown:
                if (stage >= KnockdownStageCount)
                {
                    return 0;
                }
                return currentState.knockdownStages[stage].difficulty;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Falls back to the mainMenu scene name when the index or type has no stage, so a caller that
    /// loads the returned name lands on mainMenu.
    /// </summary>
    public string getSceneName(int stage, GameStateModel.GameType type)
    {
        switch (type)
        {
            case GameStateModel.GameType.TimeTrial:
                if (stage >= TimeTrialStageCount)
                {
                    return "mainMenu";
                }
                return currentState.timeTrialStages[stage].sceneName;
            case GameStateModel.GameType.Knockdown:
                if (stage >= KnockdownStageCount)
                {
                    return "mainMenu";
                }
                return currentState.knockdownStages[stage].sceneName;
            default:
                return "mainMenu";
        }
    }

    /// <summary>
    /// Returns null for an index past the end or an unknown type.
    /// </summary>
    public Stage getStage(int stage, GameStateModel.GameType type)
    {
        switch (type)
        {
            case GameStateModel.GameType.TimeTrial:
                if (stage >= TimeTrialStageCount)
                {
                    return null;
                }
                return currentState.timeTrialStages[stage];
            case GameStateModel.GameType.Knockdown:
                if (stage >= KnockdownStageCount)
                {
                    return null;
                }
                return currentState.knockdownStages[stage];
            default:
                return null;
        }
    }

    /// <summary>
    /// CurrentGameType and CurrentStageIndex must point at a real stage first, because playCount is
    /// incremented through CurrentStage. Each round adds to totalPlays and playsSinceVideoView and,
    /// until the player has rated, moves playsUntilRating one step closer to the prompt that
    /// shouldAskForRating checks.
    /// </summary>
    public void StartNewRound()
    {
        CurrentStage.playCount++;
        currentState.user.totalPlays++;
        if(!currentState.user.hasRated)
        {
          currentState.user.playsUntilRating--;
        }
        currentState.playsSinceVideoView++;
        
    }

    public void Pause()
    {
        paused = true;
        // The scale is saved rather than assumed to be 1, so Resume returns to whatever scale was
        // in use.
        timeScale = Time.timeScale;
        Time.timeScale = 0f;
        wasMuted = isMuted;
        // Goes through the property, so AudioManager is muted too; serializeState saves the
        // player's own choice (wasMuted) while paused.
        isMuted = true;
    }

    public void Resume()
    {
        paused = false;
        Time.timeScale = timeScale;
        isMuted = wasMuted;
    }

    // Use this for initialization
    public void Awake()
    {
        // Instance may already point at another GameStateManager, such as one carried over from an
        // earlier scene by DontDestroyOnLoad; in that case this copy removes itself and none of
        // the setup below runs for it.
        if (GameStateManager.Instance != this)
        {
            Debug.LogWarning("Duplicate GameStateManager found!  Deleting duplicate.");
            Destroy(gameObject);
        }
        else
        {
            // Keeps this manager and its state alive across scene loads.
            DontDestroyOnLoad(transform.gameObject);
            
           
            // The save goes in a dot-named folder under the platform's persistent data path.
            savePath = Application.persistentDataPath + "/.appdata/";
            saveFile = "bstab.data";
            
            // The public currentState may already be set on the component, and only a null one is
            // replaced, which gives loadData an object to deserialize into.
            if (currentState == null)
            {
                currentState = new GameState();
            }
			
            // With loadDataFromFile off, neither the save file nor unlockMasterEdition is applied.
            if(loadDataFromFile)
			{
			    loadData();
			}
			
            //AdColony setup

            AdColony.OnVideoStarted = OnVideoStarted;
            // Ad playback pauses the game (time scale and sound) through Pause and Resume, and a
            // successful rewarded video credits its amount through RewardCurrency.
            AdColony.OnVideoFinished = OnVideoFinished;
			AdColony.OnV4VCResult = OnV4VCResult;
            FBManager.Instance.Init();

            interstitialZone = "YOUR_INTERSTITIAL_ZONE_ID";
        	v4vcZone = "YOUR_V4VC_ZONE_ID";
        	// Both zones are registered in one Configure call; PlayInterstitial and PlayV4VC later
        	// choose between them.
        	AdColony.Configure( 
        		"1.0", 
        		"YOUR_ADCOLONY_APP_ID", 
        		new string[] { interstitialZone, v4vcZone });

        }
    }
	
	
	public void Update()
    {
        // escape button
        if( Input.GetKeyDown(KeyCode.Escape) )
        {
            // Outside menus, Escape pauses a mode that is active or in Startup and otherwise opens
            // the menu; when there is no mode, or the mode is in its Menu state, it closes the
            // current menu instead.
            if(UIManager.Instance.CurrentMode != null && 
               UIManager.Instance.CurrentMode.CurrentState != StateType.Menu)
            {
                if(UIManager.Instance.CurrentMode.isActive() || 
                   UIManager.Instance.CurrentMode.CurrentState == StateType.Startup)
                {
                    UIManager.Instance.CurrentMode.pause(true);
                }
                else
                {
                    UIManager.Instance.showMenu();
                }
            }
            else
            {
                UIManager.Instance.menu.CurrentMenu.Close();
            }
        }
    }
    
    public void OnApplicationPause(bool pause)
    {
        // Saves only when the app goes to the background; resuming (pause false) does nothing
        // here.
        if(pause)
            saveData();
    }
    
    public void OnApplicationQuit()
    {
        saveData();
    }

    /// <summary>
    /// Creates the folder on the first save, then serializes a snapshot built by serializeState.
    /// SerializeGP.Save catches and logs any write error, and its result is ignored here.
    /// </summary>
    public void saveData()
    {
        if (saveFile != null)
        {
            if (!System.IO.Directory.Exists(savePath))
            {
                System.IO.Directory.CreateDirectory(savePath);
            }

            Debug.Log("Saving game state to " + savePath + saveFile);

            SerializeGP.Save(serializeState(), savePath + saveFile);
        }
    }

    /// <summary>
    /// A null result from SerializeGP.Load, for a missing or unreadable file, leaves currentState
    /// as Awake built it.
    /// </summary>
    private void loadData()
    {
        GameStateModel.SerializableGameState state = SerializeGP.Load(savePath + saveFile);
        Debug.Log("Load data from file: " +  savePath + saveFile);
        if (state != null)
        {
            currentState.deserialize(state);

            // When the loaded totalPlays is 0, it is rebuilt from time-trial play counts and
            // charged against playsUntilRating. E.g. playCounts 4 and 6 with playsUntilRating 8
            // give totalPlays 10 and playsUntilRating -2, which is clamped to 0, so
            // shouldAskForRating turns true at once.
            if(currentState.user.totalPlays == 0)
            {
                for(int i = 0; i < currentState.timeTrialStages.Length; i++)
                {
                    currentState.user.totalPlays += currentState.timeTrialStages[i].playCount;
                }

                currentState.user.playsUntilRating -= (int)currentState.user.totalPlays;
                currentState.user.playsUntilRating = Mathf.Max(currentState.user.playsUntilRating, 0);
            }
        }
        else if (currentState == null)
        {
            Debug.LogError("Data is null!");
        }
        // Runs whether or not a save was read, so the master-edition unlocks are applied again on
        // every load.
        unlockMasterEdition();
        lastMenu = "mainMenu";
    }

    /// <summary>
    /// Acts only when masterEdition is set. It unlocks star 3 and every time-trial stage but leaves
    /// knockdown stages as they are. It selects star 3 only for a player with no plays yet, so an
    /// existing player keeps their chosen star.
    /// </summary>
    public void unlockMasterEdition()
    {
        if (currentState.masterEdition)
        {
            currentState.stars[3].unlocked = true;
            for (int i = 0; i < currentState.timeTrialStages.Length; i++)
            {
                currentState.timeTrialStages[i].unlocked = true;
            }
            
            if(currentState.user.totalPlays == 0)
            {
                currentState.user.currentStar = 3;
            }
        }
    }

    /// <summary>
    /// Copies the live state field by field into the serializable types; each stage and star array
    /// is rebuilt at the live array's length, so the save matches the current counts.
    /// </summary>
    private SerializableGameState serializeState()
    {
        SerializableGameState state = new SerializableGameState();
        state.muted = paused ? wasMuted : currentState.muted;
        state.masterEdition = currentState.masterEdition;
        state.playsSinceVideoView = currentState.playsSinceVideoView;
        state.intersitialVideosViewed = currentState.intersitialVideosViewed;
        state.v4vcVideosViewed = currentState.v4vcVideosViewed;
        state.currencyRewardedFromVideos = currentState.currencyRewardedFromVideos;

        state.timeTrialStages = new SerializableStage[currentState.timeTrialStages.Length];
        for (int i = 0; i < state.timeTrialStages.Length; i++)
        {
            state.timeTrialStages[i] = serializeStage(currentState.timeTrialStages[i]);
        }
        state.knockdownStages = new SerializableStage[currentState.knockdownStages.Length];
        for (int i = 0; i < state.knockdownStages.Length; i++)
        {
            state.knockdownStages[i] = serializeStage(currentState.knockdownStages[i]);
        }
        state.stars = new SerializableDataShuriken[currentState.stars.Length];
        for (int i = 0; i < state.stars.Length; i++)
        {
            state.stars[i] = serializeShuriken(currentState.stars[i]);
        }
        state.user = serializeUser();
        return state;
    }

    /// <summary>
    /// A field added to Stage is not saved unless it is also copied here and exists in
    /// SerializableStage.
    /// </summary>
    private SerializableStage serializeStage(Stage stage)
    {
        GameStateModel.SerializableStage serializable = new GameStateModel.SerializableStage
        {
            type = stage.type,
            sceneName = stage.sceneName,
            highscore = stage.highscore,
            highcombo = stage.highcombo,
            grade = stage.grade,
            cost = stage.cost,
            unlocked = stage.unlocked,
            difficulty = stage.difficulty,
            playCount = stage.playCount
        };
        return serializable;
    }

    /// <summary>
    /// Copies each shuriken's unlock state and hit statistics; new DataShuriken fields need adding
    /// here to be saved.
    /// </summary>
    private SerializableDataShuriken serializeShuriken(DataShuriken data)
    {
        GameStateModel.SerializableDataShuriken serializable = new GameStateModel.SerializableDataShuriken
        {
            starName = data.starName,
            unlocked = data.unlocked,
            hits = data.hits,
            throws = data.throws,
            highestCombo = data.highestCombo
        };
        return serializable;
    }

    /// <summary>
    /// Copies the user fields from currentState.user; rating progress and totalPlays are included,
    /// so the rating countdown survives restarts.
    /// </summary>
    private SerializableUserInfo serializeUser()
    {
        GameStateModel.SerializableUserInfo serializable = new GameStateModel.SerializableUserInfo
        {
            userName = currentState.user.userName,
            level = currentState.user.level,
            coinCount = currentState.user.coinCount,
            experience = currentState.user.experience,
            highestCombo = currentState.user.highestCombo,
            currentStar = currentState.user.currentStar,
            totalPlays = currentState.user.totalPlays,
            playsUntilRating = currentState.user.playsUntilRating,
            hasRated = currentState.user.hasRated
        };
        return serializable;
    }
    
    void OnVideoStarted()
    {
        Pause();
    }

    void OnVideoFinished()
    {   
        Resume();
    }

    /// <summary>
    /// The credited amount comes from the ad result; a failed result only logs a warning.
    /// </summary>
    void OnV4VCResult(bool success, string name, int amount)
    {
        if (success)
        {
            currentState.RewardCurrency(amount);
        }
        else
        {
        	Debug.LogWarning("V4VC FAILED!");
        }
    }

    public void PlayInterstitial()
    {   
        // Plays only when interstitials are enabled, the master edition is off and the zone has a
        // video ready.
        if (interstitialVideosEnabled && !currentState.masterEdition && interstitialZone != null && AdColony.IsVideoAvailable(interstitialZone))
		{
			currentState.ShowVideo();
			AdColony.ShowVideoAd(interstitialZone);
        }
    }

    /// <summary>
    /// Unlike interstitials, rewarded videos are not blocked by the master edition.
    /// </summary>
    public void PlayV4VC()
    {
        if (v4vcZone != null && AdColony.IsVideoAvailable(v4vcZone))
		{
            currentState.ShowV4VCVideo();
        	// Ask users to confirm watching the video.
        	bool userMustConfirm = true;
        	AdColony.ShowV4VC( userMustConfirm, v4vcZone );
		}
    }

    /// <summary>
    /// Same readiness test that PlayV4VC uses, without showing anything.
    /// </summary>
    public bool v4vcVideoAvailable()
    {
    	return v4vcZone != null && AdColony.IsVideoAvailable(v4vcZone);
    }

    /// <summary>
    /// True once the countdown kept by StartNewRound reaches 0 or below and the player has not
    /// rated; cancelRating restarts it at 15.
    /// </summary>
    public bool shouldAskForRating()
    {
        return !currentState.user.hasRated && currentState.user.playsUntilRating <= 0;
    }

    public void showRatingPopup()
    {
        string message = "Enjoying our game? Please support us by giving Shoot!! Ninja a good rating on the App Store!";
        // confirmRating and cancelRating are passed as the modal's two actions, for the Sure! and
        // Later buttons in that order.
        UIManager.Instance.showNewModalWithActions(message, "Sure!", "Later", confirmRating, cancelRating);
    }

    /// <summary>
    /// Chooses the store page by masterEdition and marks the player as rated, so shouldAskForRating
    /// stays false from then on. It also zeroes playsSinceVideoView and saves before leaving the
    /// app for the store.
    /// </summary>
    public void confirmRating()
    {
        string url = "https://play.google.com/store/apps/details?id=com.obnetix.shootninjahalloweenfree";
        if(currentState.masterEdition)
        {
          url = "https://play.google.com/store/apps/details?id=com.obnetix.shootninjahalloween";
        }
        
        currentState.user.hasRated = true;
        currentState.playsSinceVideoView = 0;
        saveData();
        
        Application.OpenURL(url);
    }

    /// <summary>
    /// Postpones the prompt by 15 more rounds, which StartNewRound counts down, and saves so the
    /// delay survives a restart.
    /// </summary>
    public void cancelRating()
    {
        currentState.user.playsUntilRating = 15;
        saveData();
    }
}
