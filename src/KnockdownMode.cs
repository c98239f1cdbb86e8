using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Stack mode: one stack per stage index with limited ammo; the round ends when the stack falls or
/// the ammo runs out, and the score rewards speed and unused throws.
/// </summary>
public class KnockdownMode : GameMode 
{
    public KnockdownStack[] stackPrefabs;
    public Transform stackSpawnPoint;

    private KnockdownStack currentStack;
    private int lastHit;
    private int currentCombo;
    private int highestCombo;
    private int comboCount;

    // For pausing the game by setting time scale to 0
    private float timeScale = 1f;

    // Variable that notes how long until the game should start
    private float startupCountdown;

    // State the round was in when paused, restored on resume
    private StateType stateBeforePause;

    #region Implementation of GameMode
    public override void InitMode()
    {
        // Set local game type variable
        gameType = GameStateModel.GameType.KNOCKDOWN;

        // Input lives on its own new GameObject named GameInput and is bound to the hit plane.
        GameObject inputObject = new GameObject();
        input = inputObject.AddComponent<GameInput>();
        input.name = "GameInput";
        input.Init(this, hitPlane.transform, 1.0f);

        // how many throws do we have
        throwLimit = settings.ammoLimit;
        // Ammo is filled only here, once per scene; Reset keeps whatever throwsLeft holds and
        // saves it so replayLevel can restore it.
        throwsLeft = throwLimit;
    }

    // Reset level variables
    public override void Reset()
	{
		// The old stack is cleared before a new one is spawned so only one stack ever exists.
		base.Reset();
        clearStack();
		// Store current ammo count for replay
		lastThrowsLeft = throwsLeft;		
		// Store hit info from last star
        lastHit = -1;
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
        // time remaining (TimeTrial)
		countdown = 0;

		score = 0;

        state = StateType.Startup;
        // Number of seconds to wait before spawning stars
        startupCountdown = 3f;

		// The UI countdown and the startupCountdown field both start from 3 seconds.
		uiManager.startGame(startupCountdown);

        // The stack comes from the current stage index, so nextLevel increments that index before
        // calling Reset.
        spawnCurrentStack();

        // Start the game now
        StartCoroutine(spawnShuriken(Vector3.zero));
    }

    public override bool isCountdownEnabled()
    {
        return false;
    }

    public override void Tick()
    {
        // Startup countdown
        if (state == StateType.Startup)
        {
            startupCountdown -= Time.deltaTime;

            // Update the UI
            uiManager.UpdateReadyCountdown(startupCountdown);

            if (startupCountdown <= 0.0f)
            {
                // start accepting input
                state = StateType.Active;
                uiManager.showHUD();
            }
        }
        else if (!currentStack.isStanding() && state == StateType.Active)
        {
            StartCoroutine(Complete());
        }
    }

    public override IEnumerator Complete()
    {
        state = StateType.Completed;
        // Complete sets Completed first, so Tick stops calling it again while this coroutine
        // waits.
        yield return new WaitForSeconds(1.0f); // to find endgame position

        // destroy our star if the player is holding one
        if (shuriken != null)
            Destroy(shuriken.gameObject);

        // wait for all pieces to stop moving
        while (currentStack.isStanding() && currentStack.isInMotion())
        {
            yield return new WaitForSeconds(1.0f);
        }

        // calculate accuracy based on our performance
        if (throwCount == 0 || hitCount == 0)
        {
            accuracy = 0;
        }
        else
        {
            // The accuracy multiplier is applied here, so accuracy can exceed 100; e.g. 8 hits in
            // 10 throws with a multiplier of 1.5 gives 120.
            accuracy = Mathf.RoundToInt((float)hitCount / throwCount * 100f * settings.accuracyBonusMultiplier);
        }

        // Calculate time bonus (faster is better).  Not zero-summed
        float timeBonus = Mathf.Max((settings.maxDurationForTimeBonus - GameTime), 0) * settings.timeBonusMultiplier;

        // Calculate ammo bonus (don't throw more shurikens than necessary).  Not zero-summed
        float ammoBonus = throwsLeft * settings.unusedAmmoBonusMultiplier;

        // Total Bonus
        bonus = Mathf.RoundToInt(timeBonus + ammoBonus);

        // Calculate current grade with the settings in the GameMode
        grade = Mathf.Min(Mathf.FloorToInt((score + bonus - settings.minScoreToClear + settings.scoreRequiredPerScroll) / settings.scoreRequiredPerScroll), 3);

        if (score + bonus > GameStateManager.Instance.CurrentKnockdownHighscore)
        {
            GameStateManager.Instance.CurrentKnockdownHighscore = score + bonus;
        }

        // Clearing with at least grade 1 unlocks the next stage of the time trial.
        if (grade > 0)
        {
            // unlock the next Stage of the next Game Type for normal levels (<=10), the bonus level continues the main stream
            GameStateManager.Instance.unlock(stage + 1, GameStateModel.GameType.TIMETRIAL);
        }
        
        uiManager.showScoreScreen();
    }

    public override void pause(bool pause)
    {
        // Both branches require a state change, so a second pause cannot save 0 as the time scale.
        if (state != StateType.Paused && pause)
        {
            stateBeforePause = state;
            state = StateType.Paused;
            // The previous time scale is saved so unpausing restores it rather than forcing 1.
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

    public override void registerTargetSpawnPoint(TargetSpawnPoint spawnPoint)
    {
        // do nothing
    }

    public override BaseTarget[] getTargetPrefabList()
    {
        return new BaseTarget[] { };
    }

    public override bool isActive()
    {
        return (state == StateType.Active && currentStack.isStanding());
    }

    public override int highscore()
    {
        return GameStateManager.Instance.CurrentKnockdownHighscore;
    }

    public override int highcombo()
    {
        return stateManager.CurrentStage.highcombo;
    }

    public override void clearLevel()
    {
        // quit usual way so ads show
        pause(false);
        Application.LoadLevel("MainMenu");
    }

    public override void replayLevel()
    {
        pause(false);
        throwsLeft = lastThrowsLeft;
        Reset();
    }

    public override void nextLevel()
    {
        GameStateManager.Instance.CurrentStageIndex++;
        stage = GameStateManager.Instance.CurrentStageIndex;
        Reset();
    }

    public override string menuName()
    {
        return "MainMenu";
    }

    // This is the master hit detection method...
    public override void targetHit(BaseTarget hit, float hitValue, Shuriken star)
    {
		// Update Combo counter
        int curseqnum = star != null ? star.Sequence : lastHit;
		// Combo continues only if this star's sequence is no more than one past the last scoring
		// star's, i.e. the same or the very next throw.
		if (hit.allowCombo && curseqnum <= lastHit + 1)    // If the target allows combo and we've hit a new throw, combo
		{
            currentCombo++;
		}            
		else    // otherwise you probably hit the same pot or missed, combo broken, add combo to counter
		{
            // Only chains of 3 or more count as combos.
            if (currentCombo > 1)	// You're not going to impress anyone with two... well you could impress people 
                                    // if they don't like that many combos (liars)
			{
				comboCount++;
                // Record highest chain
                if (currentCombo > highestCombo)
                {
                    highestCombo = currentCombo;
                }
                announceCombo();
            }
            // A broken chain restarts at 1, counting this hit.
            currentCombo = 1;
        }	
		if (hitValue > 0)		// You got something (co co ca-choooo)
        { 
            int newScore = 0;
            if (star != null) // Were you the one that did it?
            { 
                // Hit value is multiplied by the combo length, so the third hit in a chain scores
                // triple.
                newScore = Mathf.CeilToInt(hitValue * currentCombo);
            }
            else	// Apparently you didn't do it
            {
                newScore = Mathf.CeilToInt(hitValue);
            }
            score += newScore;
            hitCount++;
            // Only scoring hits move lastHit forward, so zero-value hits never extend the combo
            // window.
            lastHit = curseqnum;
        }
    }
    #endregion

    void announceCombo()
    {
    }

    void clearStack()
    {
        if (currentStack != null)
        {
            currentStack.cleanup();
            currentStack = null;
        }
    }

    void spawnCurrentStack()
    {
        // The stack prefab list is indexed by stage; a stage index beyond the array throws.
        KnockdownStack prefab = stackPrefabs[GameStateManager.Instance.CurrentStageIndex];

        currentStack = (KnockdownStack)Instantiate(prefab, stackSpawnPoint.position, prefab.transform.rotation);

        currentStack.Init(this, stackSpawnPoint.position.y, settings.targetHitValue);
    }
}
