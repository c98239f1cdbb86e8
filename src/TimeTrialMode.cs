using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Timed mode: targets spawn at registered spawn points faster as time goes on, combos need quick
/// successive hits on different targets, and completion pays out scrolls and experience and saves
/// progress.
/// </summary>
public class TimeTrialMode : GameMode
{
    // increment to be multiplied into game stage state (levelup), but not used as bonus stages are in the middle of the stage list!
	private const int STAGE_COUNTDOWN_MODIFIER = 2;

	//Tutorial levels (always the same)
	public OneshotTarget[] targetPrefabs;

	// How many targets are currently on screen?
	private int targetCount;
	// Time until next target spawns
	private float spawnTimer;
	// last star that was involved in a hit
	private int lastStarHit;
	// last target that was hit
	private GameObject lastTargetHit;
	// Current combo chained
	private int currentCombo;
	// Longest Combo chained
	private int highestCombo;
	// Number of combos made so far
	private int comboCount;
	// Time of the last hit, for combo detection
	private float lastHitTime;
	// For Pausing the game by setting time scale to 0
	private float timeScale;
	// State the round was in when paused, restored on resume
	private StateType stateBeforePause;
	// Style for the combo display
	private GUIStyle comboStyle;
	// Style for the floating score points
	private GUIStyle floatStyle;

	// Whether a screenshot was taken for the current hit
	private bool screenshotTaken;

	// Variable that notes how long until the game should start
	private float startupCountdown;
	
	// How quickly the targets respawn when time is plentiful, shorter = faster
	public float maxSpawnTime = 4.0f;
	// How quickly the targets respawn when time is low, shorter = faster
	public float minSpawnTime = 2.0f;
	// Factor that modifies how soon the targets start to respawn faster (lower = sooner)
	public float spawnTimeFactor = 10.0f;

	// Known places where the TimeTrial targets can spawn
    protected List<TargetSpawnPoint> spawnPoints = new List<TargetSpawnPoint>();

	// All Game Mode-specific setup that needs to run doesn't really belong in Awake(), so hacky override to the rescue
	public override void InitMode()
	{
		// Needed for game state logic and/or server reports
		gameType = GameStateModel.GameType.TIMETRIAL;

		// find current stage the manual way, since stateManager.CurrentStage picks the first each time and is for local access only
		Stage[] stages = stateManager.currentState.timeTrialStages;
		// A later stage with the same scene name wins; if none match, stage keeps its inspector
		// value.
		for (int i = 0; i < stages.Length; i++)
		{
			if (Application.loadedLevelName == stages[i].sceneName)
				stage = i;
		}

		// Set the stage for the next scene load
		stateManager.CurrentStageIndex = stage;

		// Input detection creation (user/hardware)
		GameObject inputObject = new GameObject();
		input = inputObject.AddComponent<GameInput>();
		input.name = "GameInput";
		
		input.Init(this, hitPlane.transform, 1.0f);
	}

	// Reset level variables
	public override void Reset()
	{
		base.Reset();

        ClearPots();

        ScreenshotManager.Instance.init();
        screenshotTaken = false;
					
		// Store hit info from last star
        lastStarHit = -1;
		// Player score
		score = 0;
		// Targets hit
		hitCount = 0;
		// Shurikens thrown
		throwCount = 0;
		// Combo counter
        comboCount = 0;
		// Current combo chain
        currentCombo = 0;
		// longest combo chain
        highestCombo = 0;
		// time of the last hit
		lastHitTime = 0;
		// how many targets are out (TimeTrial)
		targetCount = 0;
		// Allotted shurikens for the round (TimeTrial)
		throwLimit = settings.ammoLimit;
		// -1 makes the ammo limit in spawnShuriken never finish the round, since it only triggers
		// at exactly 0.
		throwsLeft = -1;
        // time remaining (TimeTrial)
		countdown = settings.countdownDuration;

		score = 0;
		
		// Prepare args to create combo/track display text
		comboStyle = new GUIStyle(UISettings.Instance.LargeCenteredTextStyle);
		comboStyle.normal.textColor = Color.red;
		floatStyle = new GUIStyle(UISettings.Instance.menuTextStyle);
		floatStyle.normal.textColor = Color.white;				
		
		// Number of seconds to wait before spawning stars
		startupCountdown = 3.5f;

		audioManager.StopMusic();

		// Loading holds Tick idle until the UI calls startGame.
		state = StateType.Loading;
	}

	// Method to call when the UI is ready to start the game
	public override void startGame()
	{
		state = StateType.Startup;
		uiManager.startGame(startupCountdown);
		StartCoroutine(spawnShuriken(Vector3.zero));
	}

	// Game-clock, there's no pause atm so update every frame
	public override void Tick ()
	{
		// Decreases in every state, so the first target in the Active state spawns immediately
		// unless the timer was set earlier.
		spawnTimer -= Time.deltaTime;

		// Startup countdown
		if (state == StateType.Startup)
		{
			int lastint = Mathf.FloorToInt(startupCountdown);
			startupCountdown -= Time.deltaTime;

			// Plays a sound each time the countdown crosses a whole second; from 3.5 that gives
			// indices 0, 1, 2, 3 as it passes 3, 2, 1, 0.
			if (lastint != Mathf.FloorToInt(startupCountdown))
				audioManager.PlayStartSound(3 - lastint);

			// Update the UI
			uiManager.UpdateReadyCountdown(startupCountdown);

			if (startupCountdown <= 0.0f)
			{	
				// start accepting input
				state = StateType.Active;				
				audioManager.PlayBell();
				uiManager.showHUD();
				audioManager.PlayMusic(true, false);
			}	
		}
		// Time trial complete?
		else if (state == StateType.Active && countdown > 0)
		{
			// True only on the frame the timer crosses 10 seconds, so the finale starts once per
			// round.
			if (countdown > 10 && countdown-Time.deltaTime < 10)
			{
				audioManager.PlayWarning();
				// Step up the ui audio and spawning to show that there's not much times left
				audioManager.PlayFinale(true);
				// The finale adds to the star respawn delay; base Reset restores it.
				respawnDelay += settings.finaleShurikenRespawnBonus;
			}
			countdown -= Time.deltaTime;
			if (spawnTimer < 0)
			{
				SpawnTarget();
			}
		}
		// TimeTrial countdown timer
		else if (countdown <= 0)
		{
			// Reached in every non-Active state after time runs out, so countdown is clamped to 0;
			// Complete starts only from Active.
			countdown = 0;
			if (state == StateType.Active)
			{
                audioManager.PlayBell();
                audioManager.StopMusic();
				StartCoroutine(Complete());
			}
		}
	}

	public override IEnumerator Complete()
	{
		// Set first so Tick stops calling Complete on later frames while this coroutine waits.
		state = StateType.Completed;

		// destroy star if we happen to be holding one when the timer runs out
		if (shuriken != null)
			Destroy(shuriken.gameObject);
		
		// Celebrate the 2x+ combo not being added to the score until the end of a level
		endCombo();

		// calculate accuracy based on our performance
		if (throwCount == 0 || hitCount == 0)
		{
			accuracy = 0;
		}
		else
		{
			accuracy = Mathf.RoundToInt((float)hitCount / throwCount * 100f);
		}
		
		// Bonus is the accuracy fraction of the score; e.g. a score of 1000 at 80% with a
		// multiplier of 0.5 gives 400.
		bonus = Mathf.CeilToInt(score * (accuracy/100f) * settings.accuracyBonusMultiplier);

		// Calculate current grade with the settings in the GameMode
		grade = Mathf.Max(0, Mathf.Min(Mathf.FloorToInt((score + bonus - settings.minScoreToClear + settings.scoreRequiredPerScroll) / settings.scoreRequiredPerScroll), 3));
		
		Stage stage = stateManager.CurrentStage;
		int highscoreBonus = 0;
		if (score + bonus > stage.highscore)
		{
			stage.highscore = score + bonus;
			highscoreBonus = 1;
			StartCoroutine(Announce(String.Format("Highscore:\n{0}!", stage.highscore), 0));
		}else
		{
            uiManager.endGame();
		}

		if (grade > stage.grade)
		{
			stage.grade = grade;
		}

		if (highestCombo > stage.highcombo)
		{
			stage.highcombo = highestCombo;
		}

		// Grade is divided by how far the player's level is above the stage's, at least 1, plus
		// one scroll for a new highscore; e.g. grade 3, player level 5, stage level 3 gives ceil(3
		// / 3) = 1, plus the highscore bonus.
		int scrollReward = Mathf.Max(0, Mathf.CeilToInt((float)grade / Mathf.Max(stateManager.currentState.user.level - stage.level + 1, 1))) + highscoreBonus;
		// The experience reward uses the same divisor; a new highscore adds one full scroll's
		// worth of experience on top.
		int expReward = Mathf.CeilToInt(grade * settings.xpRewardPerScroll / Mathf.Max(stateManager.currentState.user.level - stage.level + 1, 1)) + highscoreBonus * settings.xpRewardPerScroll;

		stateManager.ScrollCount += scrollReward;
		bool levelup = stateManager.currentState.user.addExperience(expReward);

		ScreenshotManager.Instance.LoadScreenshots(4);

		yield return new WaitForSeconds(1.5f);

		uiManager.showScoreScreen();

        uiManager.rewardScrolls(scrollReward);
        uiManager.rewardXP(expReward);

		StartCoroutine(audioManager.PlayCoinSound(scrollReward, 0.1f));
		if (levelup)
		{
            uiManager.levelUp();
		}

		// Progress is saved only after all rewards are applied.
		stateManager.saveData();

		yield break;
	}

	public override void pause(bool pause)
	{
        // Both branches require a state change, so repeated pause calls cannot overwrite the saved
        // time scale with 0.
        if (state != StateType.Paused && pause)
		{
			stateBeforePause = state;
			state = StateType.Paused;
			timeScale = Time.timeScale;
			Time.timeScale = 0;
			uiManager.showPauseScreen();
		}
		else if (state == StateType.Paused && !pause)
		{
			state = stateBeforePause;
			Time.timeScale = timeScale;
			if (state == StateType.Startup)
				uiManager.startGame(startupCountdown);
			else
				uiManager.showHUD();
		}
	}

	// Bind a spawn point to this level (3d Target Pot Plant)
    public override void registerTargetSpawnPoint(TargetSpawnPoint spawnPoint)
	{
		spawnPoints.Add(spawnPoint);
	}

    public override BaseTarget[] getTargetPrefabList()
	{
		return targetPrefabs;
	}

	public override int highscore()
	{
		return stateManager.CurrentTimeTrialHighscore;
	}

	public override int highcombo()
	{
        if (stateManager.CurrentStage.highcombo > highestCombo)
        {
            return stateManager.CurrentStage.highcombo;
        }
        return highestCombo;
	}

    public override bool isActive()
	{
        return (state == StateType.Active);
	}

    public override void clearLevel()
    {
        // Reset() to cancel out the gameMode.pause(false);
        pause(false);
        state = StateType.Menu;
        // Start the Sway
        audioManager.PlayMusic(true, true);
        ClearPots();
        if (shuriken != null)
            Destroy(shuriken.gameObject);
    }

    public override void replayLevel()
    {
        // Reset() to cancel out the gameMode.pause(false);
        pause(false);
        // Manually intervene with level loading, because loading mode would be wrong...
        uiManager.showLoadingScreen(false);
        Application.LoadLevel(Application.loadedLevel);
    }

    public override void nextLevel()
    {
        // Manually intervene with level loading, because loading mode would be wrong...
        uiManager.showLoadingScreen(false);
        Application.LoadLevel(stateManager.getStage(stage + 1, GameStateModel.GameType.TIMETRIAL).sceneName);
    }

    public override string menuName()
    {
        return "MainMenu";
    }

    // This is the master hit detection method...
	public override void targetHit(BaseTarget hit, float hitValue, Shuriken star)
	{
		// A hit with no star, e.g. a star that is no longer active, scores half of this below.
		int newScore = Mathf.RoundToInt(hitValue + settings.targetHitValue);
		if (star != null)
		{
			int curseqnum = star.Sequence;
			stateManager.ActiveStar.hits++;
			if (star.HitCount > 1)
			{
				screenshotTaken = ScreenshotManager.Instance.takeDoubleHitScreenshot();
			}

			// Update Combo counter
			float newHitTime = this.GameTime - lastHitTime;
			// A combo needs a previous hit, a short enough gap, a target that allows combos, the
			// same or the next throw, and a different target from the last one.
			if (lastHitTime != 0.0f &&
				newHitTime < settings.maxTimeBetweenComboHits &&
				hit.allowCombo &&
				curseqnum <= lastStarHit + 1 &&
				lastTargetHit != hit.gameObject)    // If this is a different target, and you've hit a new throw, and you've hit quickly, combo
			{
				currentCombo++;
				announceCombo();
                // give a bonus for a combo for ever 10 hits!
                newScore += Mathf.CeilToInt(hitValue * comboMultiplier() * settings.comboBonusMultiplier);
			}
			else    // otherwise you probably hit the same pot, waited too long, or missed, combo broken, add combo to counter
			{
				endCombo();
			}
			lastStarHit = curseqnum;
			lastHitTime = this.GameTime;
			lastTargetHit = hit.gameObject;
		}
		else
		{
			newScore = newScore / 2;
			screenshotTaken = ScreenshotManager.Instance.takeTargetHitScreenshot();
		}

		// Update hit counter after score to avoid overshooting targetCount.
		if (hitValue > 0)        
		{
			if (!screenshotTaken)
			{
				screenshotTaken = ScreenshotManager.Instance.takeHighPointScreenshot(newScore);
			}
			Vector3 pos = new Vector3(hit.transform.position.x, hit.transform.position.y + hit.collider.bounds.size.y * 1.5f, hit.transform.position.z);
			uiManager.fltManager.displayTextAtPosition(pos, newScore.ToString(), floatStyle, Color.black);

            score += newScore;

            // Only scoring hits free a target slot in the count.
            targetCount--;
            hitCount++;
        }

		// The screenshot flag covers only this one hit, so the next hit may take another
		// screenshot.
		screenshotTaken = false;
    }
    
    // Display combo with multiplier if more than a single combo
    void announceCombo()
    {
        // Announce combo
        if (currentCombo > 1)
        {
            string comboMsg = String.Format("{0}x", currentCombo);
            uiManager.fltManager.AddFloatingText(announcementRect, comboMsg, comboStyle, 40, 3f, Color.white);
			if (!screenshotTaken)
			{
				screenshotTaken = ScreenshotManager.Instance.takeComboScreenshot(currentCombo);
			}
        }
    }

    int comboMultiplier()
    {
        // Multiplier is the chain length minus one, capped at maxComboCount, plus 1 for every 10
        // hits; e.g. a chain of 12 with a cap of 5 gives 5 + 1 = 6.
        return Mathf.Min(currentCombo - 1, settings.maxComboCount) + Mathf.FloorToInt(currentCombo / 10);
    }

    void endCombo()
    {
        // only track comboCount for combos 2x+, not single-hits
        if (currentCombo > 1)
        {
            comboCount++;
            // New round records also update the global best and the best for the active star.
            if (currentCombo > highestCombo)
            {
                highestCombo = currentCombo;
                if (highestCombo > stateManager.HighestCombo)
                {
                    stateManager.HighestCombo = highestCombo;
                }
                if (highestCombo > stateManager.ActiveStar.highestCombo)
                {
                    stateManager.ActiveStar.highestCombo = highestCombo;
                }
            }
        }
        // clear the combo counter
        currentCombo = 1;
    }

    // Destroy any targets that may be present
    private void ClearPots()
    {
        foreach (TargetSpawnPoint plant in spawnPoints)
        {
            plant.destroyTarget();
        }
        targetCount = 0;
    }

    private void SpawnTarget()
    {
        if (!isActive())
            return;

        // How many targets are spawned?
        targetCount++;
        // get spawn point at random
        List<TargetSpawnPoint> open = new List<TargetSpawnPoint>();
        foreach (TargetSpawnPoint point in spawnPoints)
        {
            if (point.isOpen())
            {
                open.Add(point);
            }
        }

        if (open.Count > 0)
        {
            int idx = UnityEngine.Random.Range(0, open.Count);
            open[idx].spawnTarget();
            spawnTimer = CalculateNextSpawnTime();
        }
        else
        {
            // With no open point, the next attempt comes one second later.
            spawnTimer = 1.0f;
        }
    }

    private float CalculateNextSpawnTime()
    {
        float time = 1.0f;
        // keep spawn time at a fixed factor, instead of linear
        if (spawnTimeFactor > 0)
        {
            // The divisor grows with elapsed time and never drops below 1; with a factor of 10, at
            // 30 s spawns come three times faster.
            time = GameTime / spawnTimeFactor;
            if (time < 1.0f)
                time = 1.0f;
        }
        // Go the extra mile at the end to make things spicy
        if (countdown < 10 && time < 10)
        {
            // The last 10 seconds divide by at least 10, so a 2 to 4 s range becomes 0.2 to 0.4 s.
            time = 10;
        }

        return UnityEngine.Random.Range(minSpawnTime, maxSpawnTime) / time;
    }
}
