/*
 * Checks GameStateManager and model rules directly, without taps: stage indexes past the end,
 * levelling by experience, star accuracy rounding, and the counters each new round updates. Only
 * the first and last tests start the game, and they do so only to get the manager instance.
 */
using GameStateModel;
using Xunit;

public class RuleTests
{
    [Fact]
    public void OutOfRangeStagesAreAnsweredWithoutThrowing()
    {
        Play.Start();
        GameStateManager manager = GameStateManager.Instance;
        int past = manager.TimeTrialStageCount;
        // One past the last stage answers each query with a neutral value: not locked, highscore
        // 0, cost 0, scene mainMenu, no stage. Unlocking it does nothing.
        Assert.False(manager.isLocked(past, GameType.TimeTrial));
        Assert.Equal(0, manager.getHighscore(past, GameType.TimeTrial));
        Assert.Equal(0, manager.getCost(past, GameType.Knockdown));
        Assert.Equal("mainMenu", manager.getSceneName(past, GameType.TimeTrial));
        Assert.Null(manager.getStage(manager.KnockdownStageCount, GameType.Knockdown));
        manager.unlock(past, GameType.TimeTrial);

        // The out-of-range unlock above must leave real stages untouched, so index 1 is still
        // locked.
        Assert.True(manager.isLocked(1, GameType.TimeTrial));
        manager.unlock(1, GameType.TimeTrial);
        Assert.False(manager.isLocked(1, GameType.TimeTrial));
    }

    [Fact]
    public void ExperienceRaisesOneLevelAtATime()
    {
        UserInfo user = new UserInfo();
        // 999 is short of the first level; adding 1501 makes 2500, which reaches level 2 and
        // leaves 1500, so the first level took 1000. Then 1500 + 499 = 1999 falls short, and one
        // more point reaches level 3 with 0 left.
        Assert.False(user.addExperience(999));
        Assert.True(user.addExperience(1501));
        Assert.Equal(2, user.level);
        Assert.Equal(1500, user.experience);
        Assert.False(user.addExperience(499));
        Assert.True(user.addExperience(1));
        Assert.Equal(3, user.level);
        Assert.Equal(0, user.experience);
    }

    [Fact]
    public void AccuracyRoundsUpAndIsZeroWithoutThrows()
    {
        Assert.Equal(0, new DataShuriken().accuracy());
        // 1 hit in 3 throws is 33.3%, rounded up to 34; with zero throws the result is 0.
        Assert.Equal(34, new DataShuriken { hits = 1, throws = 3 }.accuracy());
        Assert.Equal(100, new DataShuriken { hits = 4, throws = 4 }.accuracy());
    }

    [Fact]
    public void ARoundCountsItsPlayAndRunsTheRatingCountdownUntilRated()
    {
        Play.Start();
        GameStateManager manager = GameStateManager.Instance;
        manager.CurrentGameType = GameType.Knockdown;
        manager.CurrentStageIndex = 1;
        manager.currentState.user.playsUntilRating = 1;
        // StartNewRound counts a play on the stage at CurrentStageIndex of CurrentGameType and
        // raises totalPlays and playsSinceVideoView. It also lowers the countdown from 1 to 0,
        // which makes a rating prompt due.
        manager.StartNewRound();
        Assert.Equal(1, manager.currentState.knockdownStages[1].playCount);
        Assert.Equal(1, manager.currentState.user.totalPlays);
        Assert.Equal(1, manager.currentState.playsSinceVideoView);
        Assert.True(manager.shouldAskForRating());

        manager.currentState.user.hasRated = true;
        manager.StartNewRound();
        // Once the user has rated, the countdown stays at 0 rather than going negative, and no
        // prompt is due.
        Assert.Equal(0, manager.currentState.user.playsUntilRating);
        Assert.False(manager.shouldAskForRating());
    }
}
