/*
 * Checks that game state survives the save file: through a restart of the game, through
 * protobuf-net's own RuntimeTypeModel in both directions, from a missing or garbled file, and from
 * an older save that has no totalPlays. Sample and AssertSample are a pair: AssertSample checks
 * most of the fields Sample sets, plus masterEdition, which Sample leaves unset and which must
 * read back as false. A new saved field needs an entry in both.
 */
using System.IO;
using GameStateModel;
using ProtoBuf.Meta;
using Xunit;

public class SaveTests
{
    [Fact]
    public void SavedProgressComesBackOnTheNextStart()
    {
        string folder = Play.Start();
        GameStateManager manager = GameStateManager.Instance;
        manager.ScrollCount = 42;
        // Only index 3 is unlocked, and index 2 must still be locked after the reload, so unlocks
        // are stored per stage.
        manager.unlock(3, GameType.TimeTrial);
        manager.currentState.timeTrialStages[0].highscore = 900;
        manager.currentState.stars[0].hits = 7;
        manager.currentState.stars[0].throws = 9;
        manager.isMuted = true;
        manager.saveData();

        Play.Start(folder);
        manager = GameStateManager.Instance;
        Assert.Equal(42, manager.ScrollCount);
        Assert.False(manager.isLocked(3, GameType.TimeTrial));
        Assert.True(manager.isLocked(2, GameType.TimeTrial));
        Assert.Equal(900, manager.getHighscore(0, GameType.TimeTrial));
        Assert.Equal(7, manager.currentState.stars[0].hits);
        Assert.Equal(9, manager.currentState.stars[0].throws);
        Assert.True(manager.isMuted);
        // After loading, the mute flag must reach AudioManager as well as the manager's own
        // property.
        Assert.True(AudioManager.Instance.isMuted);
    }

    private static SerializableGameState Sample()
    {
        // totalPlays is above the int range and playsUntilRating is negative, so both a 64-bit
        // value and a negative one must survive the round trip.
        return new SerializableGameState
        {
            muted = true, playsSinceVideoView = 2, currencyRewardedFromVideos = 15,
            timeTrialStages = new[] { new SerializableStage { sceneName = "TimeTrial1", highscore = 1200, grade = 3, unlocked = true, playCount = 4 } },
            knockdownStages = new[] { new SerializableStage { type = GameType.Knockdown, sceneName = "Knockdown", highcombo = 3 } },
            stars = new[] { new SerializableDataShuriken { starName = "Basic Star", unlocked = true, hits = 5, throws = 8, highestCombo = 2 } },
            user = new SerializableUserInfo { userName = "Player", level = 3, coinCount = 77, totalPlays = 5000000000L, playsUntilRating = -2, hasRated = true }
        };
    }

    private static void AssertSample(SerializableGameState state)
    {
        Assert.True(state.muted);
        Assert.False(state.masterEdition);
        Assert.Equal(2, state.playsSinceVideoView);
        Assert.Equal(15, state.currencyRewardedFromVideos);
        Assert.Equal("TimeTrial1", state.timeTrialStages[0].sceneName);
        Assert.Equal(new[] { 1200, 3, 4 }, new[] { state.timeTrialStages[0].highscore, state.timeTrialStages[0].grade, state.timeTrialStages[0].playCount });
        Assert.True(state.timeTrialStages[0].unlocked);
        Assert.Equal(GameType.Knockdown, state.knockdownStages[0].type);
        Assert.Equal(3, state.knockdownStages[0].highcombo);
        Assert.Equal("Basic Star", state.stars[0].starName);
        Assert.Equal(new[] { 5, 8, 2 }, new[] { state.stars[0].hits, state.stars[0].throws, state.stars[0].highestCombo });
        Assert.Equal("Player", state.user.userName);
        Assert.Equal(new[] { 3, 77, -2 }, new[] { state.user.level, state.user.coinCount, state.user.playsUntilRating });
        Assert.Equal(5000000000L, state.user.totalPlays);
        Assert.True(state.user.hasRated);
    }

    [Fact]
    public void SaveFilesReadBackWithProtobufNetsOwnModelBothWays()
    {
        string file = Path.Combine(Play.NewFolder(), "save.data");
        // First direction: SerializeGP writes the file and a fresh RuntimeTypeModel reads it.
        // Below, a fresh model writes the file and SerializeGP reads it.
        Assert.True(SerializeGP.Save(Sample(), file));
        using (FileStream stream = File.OpenRead(file))
            AssertSample((SerializableGameState)RuntimeTypeModel.Create().Deserialize(stream, null, typeof(SerializableGameState)));

        // File.Create truncates the file, so the second write fully replaces the first.
        using (FileStream stream = File.Create(file))
            RuntimeTypeModel.Create().Serialize(stream, Sample());
        AssertSample(SerializeGP.Load(file));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AMissingOrCorruptSaveKeepsTheConfiguredDefaults(bool corrupt)
    {
        string folder = Play.NewFolder();
        // The corrupt case puts plain text where the save belongs, and the missing case leaves the
        // folder empty. Both must start with defaults: 0 coins, level 1, only the first stage
        // open, Basic Star active.
        if (corrupt)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Play.SaveFile(folder)));
            File.WriteAllText(Play.SaveFile(folder), "not a save file");
        }
        Play.Start(folder);
        GameStateManager manager = GameStateManager.Instance;
        Assert.Equal(0, manager.ScrollCount);
        Assert.Equal(1, manager.currentState.user.level);
        Assert.False(manager.isLocked(0, GameType.TimeTrial));
        Assert.True(manager.isLocked(1, GameType.TimeTrial));
        Assert.Equal("Basic Star", manager.ActiveStar.starName);
    }

    [Theory]
    [InlineData(5, 7, 0)]
    [InlineData(1, 2, 7)]
    public void AnOldSaveRebuildsTotalPlaysAndLowersTheRatingCountdown(int firstPlays, int secondPlays, int playsUntilRating)
    {
        string folder = Play.NewFolder();
        // totalPlays is rebuilt as the sum of the time trial play counts only, leaving out the
        // knockdown 9, and the countdown of 10 is lowered by that sum and stops at 0. For example,
        // 5 + 7 = 12 gives 0 and 1 + 2 = 3 gives 7.
        SerializableGameState old = new SerializableGameState
        {
            timeTrialStages = new[] { new SerializableStage { unlocked = true, playCount = firstPlays }, new SerializableStage { playCount = secondPlays } },
            knockdownStages = new[] { new SerializableStage { unlocked = true, playCount = 9 } },
            user = new SerializableUserInfo { level = 1, playsUntilRating = 10 }
        };
        Directory.CreateDirectory(Path.GetDirectoryName(Play.SaveFile(folder)));
        SerializeGP.Save(old, Play.SaveFile(folder));

        Play.Start(folder);
        UserInfo user = GameStateManager.Instance.currentState.user;
        Assert.Equal(firstPlays + secondPlays, user.totalPlays);
        Assert.Equal(playsUntilRating, user.playsUntilRating);
    }
}
