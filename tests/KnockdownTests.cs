/*
 * Exercises Knockdown by throwing at every stack piece in the scene, then checks score, grade,
 * unlocks, play counts and highscore. StartKnockdown is the shared entry point: it starts on the
 * given folder, opens the mode, waits out the 3.2-second countdown, asserts six throws and returns
 * the current mode cast to KnockdownMode. The remaining tests call targetHit directly, pause
 * during the countdown, or swipe into empty space to check the scoring rules and how a round ends.
 */
using GameStateModel;
using UnityEngine;
using Xunit;

public class KnockdownTests
{
    private static KnockdownMode StartKnockdown(string folder)
    {
        Play.Start(folder);
        Play.Tap("Knockdown");
        // The wait covers the countdown before throws are counted; on failure the assert message
        // is the screen dump.
        Play.Wait(3.2f);
        Assert.True(Play.Shows("Throws: 6"), Player.Screen());
        return (KnockdownMode)UIManager.Instance.CurrentMode;
    }

    [Fact]
    public void KnockingTheStackDownCompletesTheRoundOnTheKnockdownStage()
    {
        KnockdownMode mode = StartKnockdown(Play.NewFolder());
        GameStateManager manager = GameStateManager.Instance;
        // On a fresh folder Time Trial index 1 starts locked; clearing the knockdown stage is what
        // unlocks it here.
        Assert.True(manager.isLocked(1, GameType.TimeTrial));
        foreach (BaseTarget piece in Play.All<BaseTarget>())
        {
            Play.ThrowAt(piece);
            Play.Wait(0.6f);
        }
        Play.Wait(3f);
        // Successive stars multiply the mode's 50 a piece: 50 + 100 + 150.
        Assert.True(Play.Shows("Score: 300") && Play.Shows("New Highscore!"), Player.Screen());
        // The bonus is checked only against the range 61 to 360, and the highscore expected below
        // is 300 plus whatever bonus the mode reports.
        Assert.InRange(mode.Bonus, 61, 360);
        Assert.Equal(3, mode.Grade);
        Assert.False(manager.isLocked(1, GameType.TimeTrial));
        Assert.Equal(1, manager.currentState.knockdownStages[0].playCount);
        // The round counts a play for the knockdown stage only, not for the time trial stage at
        // the same index.
        Assert.Equal(0, manager.currentState.timeTrialStages[0].playCount);
        Assert.Equal(300 + mode.Bonus, manager.getHighscore(0, GameType.Knockdown));

        // Next brings the second, last stack with the throws left; its score screen offers no Next.
        Play.Tap("next button");
        Play.Wait(3.2f);
        // The first stack took three throws (the three stars scored above), so 6 - 3 = 3 are
        // carried over.
        Assert.True(Play.Shows("Throws: 3"), Player.Screen());
        foreach (BaseTarget piece in Play.All<BaseTarget>())
        {
            Play.ThrowAt(piece);
            Play.Wait(0.6f);
        }
        Play.Wait(3f);
        Assert.True(Play.Shows("replay button") && !Play.Shows("next button"), Player.Screen());
        // Clearing the second stack also unlocks Time Trial index 2.
        Assert.False(manager.isLocked(2, GameType.TimeTrial));

        Play.Tap("menu button");
        // Leaving from the score screen must restore a time scale of 1, and a new knockdown round
        // must still start.
        Assert.Equal(1f, Time.timeScale);
        Play.Tap("Knockdown");
        Play.Wait(3.2f);
        Assert.True(((KnockdownMode)UIManager.Instance.CurrentMode).isActive());
    }

    [Fact]
    public void AHitWithNoStarScoresThePlainValue()
    {
        KnockdownMode mode = StartKnockdown(Play.NewFolder());
        // With a null star there is no combo multiplier, so the hit counts only its plain 50.
        mode.targetHit(Play.All<BaseTarget>()[0], 50, null);
        Assert.Equal(50, mode.Score);
    }

    [Fact]
    public void PausingTwiceThenContinuingGoesOnWithTheCountdown()
    {
        Play.Start();
        Play.Tap("Knockdown");
        // Escape pauses during the countdown and the PAUSE button is tapped on top of it;
        // continuing must leave the mode in Startup so the countdown runs out normally.
        Play.Run("key Escape");
        Play.Tap("PAUSE");
        Play.Tap("continue button");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(StateType.Startup, UIManager.Instance.CurrentMode.CurrentState);
        Play.Wait(3.2f);
        Assert.True(UIManager.Instance.CurrentMode.isActive() && Play.Shows("Throws: 6"), Player.Screen());
    }

    [Fact]
    public void SpendingEveryThrowEndsTheRound()
    {
        KnockdownMode mode = StartKnockdown(Play.NewFolder());
        // The struck piece falls off the stack for good while the others stand still.
        Play.ThrowAt(Play.All<BaseTarget>()[0]);
        // Five swipes straight up at x 480 miss every piece and use up the rest of the six throws:
        // 1 + 5 = 6.
        for (int i = 0; i < 5; i++)
        {
            Play.Wait(0.6f);
            Play.Run("swipe 480 480 480 100 0.1");
        }
        Play.Wait(3f);
        Assert.Equal(StateType.Completed, mode.CurrentState);
        Assert.Equal(0, mode.ThrowsLeft);
        // Only the first throw hit, so the score stays at that single 50.
        Assert.True(Play.Shows("Score: 50") && Play.Shows("replay button"), Player.Screen());
    }
}
