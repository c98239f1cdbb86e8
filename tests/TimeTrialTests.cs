/*
 * Checks Time Trial scoring: hit values, combos, accuracy and its bonus, grade, the coins and
 * experience a round pays, and the slant of a thrown star. StartStageOne is shared with other test
 * classes: it goes from the menu through Tap to Continue and the 3.5-second Get Ready countdown
 * and returns the mode with 30 seconds on the clock. PlayStageOneWithTwoHits continues from there
 * and waits past the clock until the score screen shows.
 */
using GameStateModel;
using UnityEngine;
using Xunit;

public class TimeTrialTests
{
    internal static TimeTrialMode StartStageOne(string folder)
    {
        Play.Start(folder);
        Play.Tap("Time Trial");
        Play.Tap("Stage 1");
        Assert.True(Play.Shows("Tap to Continue"));
        Play.Tap("Tap to Continue");
        Assert.True(Play.Shows("Get\nReady!"));
        Play.Wait(3.5f);
        Assert.True(Play.Shows("PAUSE") && Play.Shows("Time: 30"));
        return (TimeTrialMode)UIManager.Instance.CurrentMode;
    }

    // Stage 1 with two hits, played until the score screen
    internal static void PlayStageOneWithTwoHits()
    {
        StartStageOne(Play.NewFolder());
        // Four seconds gives targets time to appear before they are looked up.
        Play.Wait(4f);
        OneshotTarget[] targets = Play.All<OneshotTarget>();
        Play.ThrowAt(targets[0]);
        Play.Wait(0.6f);
        Play.ThrowAt(targets[1]);
        // About 25 seconds remain on the clock, so 31 more ends the round and reaches the score
        // screen.
        Play.Wait(31f);
    }

    [Fact]
    public void ARoundOfHitsThenTimeUpScoresGradesAndSaves()
    {
        string folder = Play.NewFolder();
        TimeTrialMode mode = StartStageOne(folder);
        Play.Wait(4f);
        OneshotTarget[] targets = Play.All<OneshotTarget>();
        Assert.True(targets.Length >= 2, Player.Screen());
        Play.ThrowAt(targets[0]);
        Play.Wait(0.6f);
        Play.ThrowAt(targets[1]);
        Play.Wait(0.4f);
        // 100 for each target plus the mode's 50, and half the second hit's value for the 2x combo.
        Assert.Equal(350, mode.Score);
        Assert.True(Play.Shows("2x"));

        Play.Wait(30f);
        // The bonus of 175 is half of 350, and the total of 525 becomes the stage highscore, saved
        // with grade 1, 2 coins, 100 experience and a best combo of 2.
        Assert.True(Play.Shows("Score: 350") && Play.Shows("Bonus: 175") && Play.Shows("Total: 525") && Play.Shows("New Highscore!"), Player.Screen());
        SerializableGameState save = SerializeGP.Load(Play.SaveFile(folder));
        Assert.Equal(525, save.timeTrialStages[0].highscore);
        Assert.Equal(1, save.timeTrialStages[0].grade);
        Assert.Equal(2, save.user.coinCount);
        Assert.Equal(100, save.user.experience);
        Assert.Equal(2, save.user.highestCombo);
    }

    [Fact]
    public void AStarThrownToTheRightSlantsOppositeToTheThrow()
    {
        StartStageOne(Play.NewFolder());
        // The swipe ends to the right of its start, from x 480 to x 900.
        Play.Run("swipe 480 480 900 200 0.1");
        Shuriken star = System.Array.Find(Play.All<Shuriken>(), s => s.InFlight());
        // Euler z runs 0 to 360: a negative slant reads just under 360.
        Assert.InRange(star.transform.eulerAngles.z, 180f, 360f);
    }

    [Fact]
    public void ARoundFarBelowTheClearScoreGradesZeroAndTakesNoExperience()
    {
        TimeTrialMode mode = StartStageOne(Play.NewFolder());
        // The clear score is raised after the round starts, so an untouched round falls far below
        // it.
        mode.settings.minScoreToClear = 1000;
        Play.Wait(31f);
        Assert.Equal(0, mode.Grade);
        Assert.Equal(0, GameStateManager.Instance.currentState.user.experience);
    }

    private static Shuriken Star(int sequence)
    {
        Shuriken star = (Shuriken)Object.Instantiate(GameStateManager.Instance.ActiveStar.starPrefab);
        // The two stars get sequence numbers 0 and 1, making them consecutive throws.
        star.Init(1f, sequence);
        return star;
    }

    [Theory]
    [InlineData(false, 1f, 350)]
    [InlineData(true, 1f, 300)]
    [InlineData(false, 3f, 300)]
    public void AComboNeedsADifferentTargetHitSoonByTheNextStar(bool sameTarget, float gap, int score)
    {
        // A different target 1 second later scores 350. Hitting the same target again, or waiting
        // 3 seconds, scores 300, so the 50 difference is the combo.
        TimeTrialMode mode = StartStageOne(Play.NewFolder());
        OneshotTarget first = (OneshotTarget)Object.Instantiate(mode.targetPrefabs[0]);
        OneshotTarget second = sameTarget ? first : (OneshotTarget)Object.Instantiate(mode.targetPrefabs[0]);
        mode.targetHit(first, 100, Star(0));
        Play.Wait(gap);
        mode.targetHit(second, 100, Star(1));
        Assert.Equal(score, mode.Score);
    }

    [Fact]
    public void MissesLowerTheAccuracyAndItsBonus()
    {
        TimeTrialMode mode = StartStageOne(Play.NewFolder());
        Play.Wait(4f);
        OneshotTarget[] targets = Play.All<OneshotTarget>();
        Play.ThrowAt(targets[0]);
        Play.Wait(0.6f);
        Play.Run("swipe 480 480 480 100 0.1");
        Play.Wait(30f);
        // One hit in two throws is 50% accuracy, which gives a bonus of 38.
        Assert.Equal(50, mode.Accuracy);
        Assert.Equal(38, mode.Bonus);
    }

    [Theory]
    [InlineData(1, 4, 200)]
    [InlineData(3, 2, 100)]
    public void TheGradeStopsAtThreeAndRewardsShrinkWithTheLevelAboveTheStage(int level, int coins, int experience)
    {
        TimeTrialMode mode = StartStageOne(Play.NewFolder());
        // The level is set after the round has started, so the rewards paid at the end use it.
        GameStateManager.Instance.currentState.user.level = level;
        for (int i = 0; i < 20; i++)
            mode.targetHit((OneshotTarget)Object.Instantiate(mode.targetPrefabs[0]), 100, null);
        Play.Wait(31f);
        // Twenty hits of 100 score far above what grade 3 needs, but the grade stays capped at 3.
        // At level 1 the round pays 4 coins and 200 experience; at level 3 it pays 2 coins and 100
        // experience.
        Assert.Equal(3, mode.Grade);
        Assert.Equal(coins, GameStateManager.Instance.ScrollCount);
        Assert.Equal(experience, GameStateManager.Instance.currentState.user.experience);
    }
}
