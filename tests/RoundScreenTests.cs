/*
 * Checks the in-round screens of Time Trial: pausing, muting, continuing, replaying and leaving,
 * the score screen's replay and its purchase of the next stage, and the gravity slider. Most tests
 * begin through TimeTrialTests.StartStageOne or PlayStageOneWithTwoHits, so any change to those
 * helpers changes the starting point of every test here.
 */
using UnityEngine;
using Xunit;

public class RoundScreenTests
{
    [Fact]
    public void PauseStopsTimeMutesContinuesReplaysAndLeavesForTheStageList()
    {
        TimeTrialTests.StartStageOne(Play.NewFolder());
        Play.Tap("PAUSE");
        // Pausing freezes time at scale 0, and continue brings it back to 1.
        Assert.Equal(0f, Time.timeScale);
        Play.Tap("mute");
        Assert.True(Play.Shows("unmute"));
        Assert.DoesNotContain("[game music]", Player.Screen());
        Play.Tap("continue button");
        Assert.Equal(1f, Time.timeScale);

        // Escape pauses exactly as the PAUSE button does.
        Play.Run("key Escape");
        Assert.Equal(0f, Time.timeScale);
        Play.Tap("replay button");
        Assert.True(Play.Shows("Tap to Continue"), Player.Screen());
        Play.Tap("Tap to Continue");
        // 3.5 seconds covers the Get Ready countdown, so the Escape below pauses a round that is
        // already running.
        Play.Wait(3.5f);
        Play.Run("key Escape");
        Play.Tap("menu button");
        Assert.True(Play.Shows("Stage 1") && Play.Shows("Stage 2"), Player.Screen());
    }

    [Fact]
    public void ContinuingResumesTheRoundInTheStateItWasPausedIn()
    {
        Play.Start();
        Play.Tap("Time Trial");
        Play.Tap("Stage 1");
        Play.Tap("Tap to Continue");
        Play.Run("key Escape");
        Play.Tap("continue button");
        TimeTrialMode mode = (TimeTrialMode)UIManager.Instance.CurrentMode;
        // Continuing during the countdown must leave the mode in Startup rather than skipping
        // ahead.
        Assert.Equal(StateType.Startup, mode.CurrentState);
        Play.Wait(3.5f);
        Assert.Contains("[game music]", Player.Screen());

        // A new highscore keeps the HUD up for a moment after time runs out; a pause there
        // must not end the round a second time.
        for (int i = 0; i < 4; i++)
            mode.targetHit((OneshotTarget)Object.Instantiate(mode.targetPrefabs[0]), 100, null);
        // Four hits of 100 give this round a new highscore; 30.5 seconds reaches time-up, when the
        // HUD stays up for a moment and the pause is tapped.
        Play.Wait(30.5f);
        Play.Tap("PAUSE");
        Play.Tap("continue button");
        Play.Wait(2f);
        // The round's coins are credited once, so the count stays at 2 and is not paid again when
        // the round resumes.
        Assert.Equal(2, GameStateManager.Instance.ScrollCount);
    }

    [Fact]
    public void TheScoreScreenReplaysAndBuysTheNextStageWithTheCoinsTheRoundEarned()
    {
        TimeTrialTests.PlayStageOneWithTwoHits();
        // Two hits earn 2 coins.
        Assert.Equal(2, GameStateManager.Instance.ScrollCount);

        Play.Tap("replay button");
        Assert.True(Play.Shows("Tap to Continue"), Player.Screen());
        Play.Tap("Tap to Continue");
        // 36 seconds covers the countdown, the 30-second round and the score screen appearing.
        Play.Wait(36f);
        Play.Tap("next button");
        // The next stage costs 2, exactly the coins held, so buying it leaves 0 and loads
        // TimeTrial2.
        Assert.True(Play.Shows("Unlock new level for\n2 coins"), Player.Screen());
        Play.Tap("Yes");
        Assert.Equal("TimeTrial2", Application.loadedLevelName);
        Assert.Equal(0, GameStateManager.Instance.ScrollCount);
    }

    [Fact]
    public void TheGravitySliderSetsTheGravityTheGameApplies()
    {
        TimeTrialTests.StartStageOne(Play.NewFolder());
        // The slider runs from 10 to 50 across (25, 525, 320, 15): its middle is 30.
        Play.TapAt(185, 532);
        Assert.True(Play.Shows("Gravity = 30"), Player.Screen());
        // The slider's value is applied as a downward gravity, so 30 becomes -30 on y.
        Assert.Equal(-30f, Physics.gravity.y);
    }
}
