using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base for both play modes: owns the held star, throw counting and the shared stats, while each
/// subclass supplies its own tick, scoring, completion and pause rules. Registers itself with every
/// active target at Start so hits arrive through targetHit.
/// </summary>
public abstract class GameMode : MonoBehaviour, TargetObserver
{
	// Prefab to actually spawn
	public Shuriken shurikenBase;
	// Object that indicates where the stars should come from
	public Transform spawnPoint;
	// Collider that defines where the target can be hit
	public GameObject hitPlane;
	// Stage that we are playing
	public int stage;
    // Game Mode Settings, mostly for balance
    public GameModeSettings settings;

    // Currently active game state
    protected GameStateManager stateManager;
	// UI Manager to display stats
	protected UIManager uiManager;
    // Audio Playback Manager
    protected AudioManager audioManager;
    // UserInput storage
    protected GameInput input;

	// Shuriken that is currently spawned
	protected Shuriken shuriken;
	// Game Score
	protected int score;	
	// Bonus Score 
	protected int bonus;
	// Grade of round (0-3)
	protected int grade;
	// Amount of shurikens thrown
	protected int throwCount;
	// Amount of targets that were hit
	protected int hitCount;
	// Percentage of targets that were hit
	protected int accuracy;

	// Allotted number of throws at start of level (TimeTrial)
	protected int throwLimit;	
	// How many throws are left in the current level
	protected int throwsLeft;	
	// How many throws were left at the start of the level
	protected int lastThrowsLeft;	
	// The countdown for the current level (TimeTrial)
	protected float countdown;
	// Current delay before a new star spawns (after it's hit/missed)
	protected float respawnDelay;

	// The type of game this is (logging purposes)
	protected GameStateModel.GameType gameType;
	// furthest extent of dir.x when flicking
	protected float maxDirX;
	
	/// <summary>
	/// Seconds since the last Reset, advanced every frame in Update; it keeps running through
	/// Startup and after completion, so time bonuses and spawn pacing include the ready countdown.
	/// </summary>
	private float gameTime;

	// State of current game
	protected StateType state;
	// Switch for pause state
	protected bool paused;

	protected bool startup;

	protected bool completed;

	// Style used to generate GUI text in the center (level complete/failed)
	protected GUIStyle announcementStyle;
	// Rectangle to center the announcement in
	protected Rect announcementRect;

	#region Game Mode Implementation
	public abstract void InitMode();
	public abstract IEnumerator Complete();
	public abstract void Tick();
	public abstract void registerTargetSpawnPoint(TargetSpawnPoint spawnPoint);
	public abstract BaseTarget[] getTargetPrefabList();
	public abstract int highscore();
	public abstract int highcombo();
	public abstract string menuName();
	public abstract bool isActive();
	public abstract void clearLevel();
	public abstract void replayLevel();
	public abstract void nextLevel();
	public abstract void pause(bool pause);
	#endregion
	
	#region Public Properties
	public float GameTime
	{
		get { return gameTime; }
	}

	public StateType CurrentState
	{
		get { return state; }
	}	
	
	public int Score
	{
		get { return score; }
	}

	public int Grade
	{
		get { return grade; }
	}

	public int Bonus 
	{
		get { return bonus; } 
	}

	public int Accuracy
	{
		get { return accuracy; } 
	}

	public int Hits 
	{
		get { return hitCount; } 
	}

	public int Throws 
	{
		get { return throwCount; } 
	}

	public float Countdown 
	{
		get { return countdown; } 
	}

	public int ThrowLimit 
	{
		get { return throwLimit; } 
	}

	public int ThrowsLeft 
	{
		get { return throwsLeft; } 
	}

	public GameStateModel.GameType GameType
	{
		get { return gameType; }
	}
	#endregion

	// Use this for initialization
	public void Start () 
	{	
		// Cleared before InitMode and Reset run so nothing in them reads a stale time from a
		// previous scene.
		gameTime = 0.0f;
		// Distances for the end points of the swipe, based on the tangent of 30 degrees
		maxDirX = hitPlane.transform.position.z * Mathf.Tan(30.0f * Mathf.Deg2Rad);
		// Current state for the current game
		stateManager = GameStateManager.Instance;
		// The stage is pushed to the state manager before InitMode, so TimeTrialMode must
		// overwrite the stage index itself once it finds the scene's real stage.
		stateManager.CurrentStageIndex = stage;
		// Sound system to play music/sfx with
		audioManager = AudioManager.Instance;
		// Init needs to happen here, since some stuff depends on the gameType
		InitMode();
		// InitMode sets gameType, so it is pushed to the state manager only now.
		stateManager.CurrentGameType = gameType;
		uiManager = UIManager.Instance;
		// UI is initialised after InitMode because it reads the mode's settings and game type
		// through this instance.
		uiManager.Init(this);
		uiManager.showLoadingScreen(true);

		// GUI element setup for announcements (combos/level win/level lose)
		announcementStyle = new GUIStyle(UISettings.Instance.LargeCenteredTextStyle);
		announcementStyle.normal.textColor = uiManager.announcementColor;
		// Centred band one third down the screen, two font heights tall; with a 40 px font on a
		// 960 px screen it spans y 280 to 360.
		announcementRect = new Rect(0, Screen.height/3f - announcementStyle.fontSize, Screen.width, announcementStyle.fontSize * 2);

		// Scan the level for targets and subscribe to their events
		foreach (BaseTarget target in FindObjectsOfType(typeof(BaseTarget)))
		{
			// Only targets active at scene start get the observer; anything enabled or spawned
			// later has to register itself.
			if (target.gameObject.active)
				target.registerObserver(this);
		}
		
		// Reset runs before the interstitial check and StartNewRound, so the round counters are
		// cleared before the manager begins counting a new round.
		Reset();

        Debug.Log(string.Format("Max {0} <= Plays {1}", stateManager.maxPlaysPerVideoView, stateManager.currentState.playsSinceVideoView));
        // Shows an interstitial once the plays since the last video reach the configured maximum.
        if (stateManager.maxPlaysPerVideoView <= stateManager.currentState.playsSinceVideoView)
        {
            stateManager.PlayInterstitial();
        }

		stateManager.StartNewRound();
	}
	
	// Update is called once per frame
	public void Update () 
	{
		// Update our Time trial play counter
		gameTime += Time.deltaTime;
		Tick();
	}

	public Shuriken getCurrentStar()
	{
		return shuriken;
	}

	public virtual void targetHit(BaseTarget hit, float hitValue, Shuriken star)
	{
		// Each mode overrides this; the base only logs if a subclass forgets.
		Debug.LogError("Must override this message!");
	}

	public virtual bool isCountdownEnabled()
	{
		return true;
	}

	public virtual void Reset()
	{
		gameTime = 0.0f;
		// Restores the base delay, undoing any finale bonus added during the last round.
		respawnDelay = settings.baseShurikenRespawnDelay;
	}

	public virtual void startGame()
	{
		state = StateType.Startup;
		StartCoroutine(spawnShuriken(Vector3.zero));
	}

	// Latency between spawning star and launching it
	public virtual IEnumerator spawnShuriken(Vector3 touchPos, float wait = 0)
	{
		// No new star after completion, so a pending spawn coroutine cannot put a star into a
		// finished round.
		if (state == StateType.Completed)
			yield break;

		// Make sure that we haven't spent our star allowance (if we have one) and complete a level if so
		if (throwLimit > 0 && throwsLeft == 0)
		{
			// Both Complete and the return below depend on throwLimit being positive; a limit of 0
			// (or TimeTrial's throwsLeft of -1) never ends the round here.
			StartCoroutine(Complete());
		}
		// Spawn new star after delay
		else
		{
			// The wait is skipped entirely when the total delay is zero, so the star appears in
			// the same frame.
			if (wait + stateManager.ActiveStar.spawnDelay > 0)
				yield return new WaitForSeconds(wait + stateManager.ActiveStar.spawnDelay);

			Shuriken prefab = stateManager.ActiveStar.starPrefab;
			if (prefab == null)
			{
				// Stars without their own prefab fall back to the scene default.
				prefab = shurikenBase;
			}
			shuriken = (Shuriken)Instantiate(prefab, spawnPoint.position, Quaternion.identity);
			// Sequence is throwCount before the throw is counted, so the first star is Star-1 with
			// sequence 0; combo checks compare these sequences.
			shuriken.gameObject.name = string.Format("Star-{0}", throwCount+1);
			shuriken.Init(maxDirX, throwCount);
		}		
	}

	// Perform the linear transformation from Touch position "angle" to a 3d position on the linear plane the star can hit
	public virtual void FlingShuriken(Vector3 touchPos, float startTime)
	{		
		// Flick duration in seconds; a shorter flick gives more power, and a zero duration would
		// divide by zero below.
		float totalTime = Time.time - startTime;
		// Figure out where the flick ended out.
		Vector3 endPos = Camera.main.ScreenToWorldPoint(touchPos);
		// Create direction and line it up with the star.
		Vector3 dir = endPos - spawnPoint.position;
		// Power calculations
		float power = GameSettings.Instance.speed / totalTime * stateManager.ActiveStar.speedModifier;
		shuriken.Fling( dir * power );
		// update stats
		throwCount++;
		// Per-star statistics in the state manager grow alongside the round's throwCount.
		stateManager.ActiveStar.throws++;
		// Ammo only drains in modes with a limit.
		if (throwLimit > 0)
			throwsLeft--;
		// release star
		shuriken = null;
		// Spawn new shuriken
		StartCoroutine(spawnShuriken(Vector3.zero));
	}
	
	/// <summary>
	/// Shows a message in the shared announcement band after the given delay, in seconds of scaled
	/// time.
	/// </summary>
	public virtual IEnumerator Announce(string message, float delay)
	{
		yield return new WaitForSeconds(delay);
		uiManager.fltManager.AddFloatingText(announcementRect, message, announcementStyle, 40, 3f, Color.white);
	}
}
