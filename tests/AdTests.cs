/*
 * Drives whole rounds through the menus on a prepared save and checks the ad and rating flows by
 * what the game prints and what it stores. Each test starts from a save edited through
 * Play.StartWithSaved, taps screens by their labels, and wraps only the tap that should trigger a
 * video or a link in Play.Printed, so the captured text comes from that step alone.
 */
using GameStateModel;
using UnityEngine;
using Xunit;

public class AdTests
{
    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 0)]
    public void AnInterstitialPausesTheRoundStartOnceEnoughRoundsHavePlayed(bool masterEdition, int views)
    {
        // With playsSinceVideoView saved at 3, this round is the one that makes an interstitial
        // due, unless masterEdition is set: row (false, 1) expects one view and row (true, 0)
        // expects none.
        GameStateManager manager = Play.StartWithSaved(state => { state.playsSinceVideoView = 3; state.masterEdition = masterEdition; });
        Play.Tap("Time Trial");
        string printed = Play.Printed(() => Play.Tap("Stage 1"));
        Assert.Equal(views == 1, printed.Contains("[ad] video started in zone YOUR_INTERSTITIAL_ZONE_ID: time scale 0"));
        Assert.Equal(views, manager.currentState.intersitialVideosViewed);
        // A shown video resets the counter, so this round leaves it at 1; without a video it
        // climbs from 3 to 4.
        Assert.Equal(views == 1 ? 1 : 4, manager.currentState.playsSinceVideoView);
        // The print shows time scale 0 while the video plays, but once it is done time must run at
        // 1 again and sound must not be muted.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(manager.isMuted);
    }

    [Fact]
    public void FreeScrollsPlaysAVideoThatRewardsScrolls()
    {
        GameStateManager manager = Play.StartWithSaved(state => state.user.coinCount = 3);
        Play.Tap("Time Trial");
        string printed = Play.Printed(() => Play.Tap("Free Scrolls"));
        Assert.Contains("[ad] rewarded 5 Scrolls", printed);
        // The 3 saved coins plus the 5 rewarded give 8.
        Assert.Equal(8, manager.ScrollCount);
        Assert.Equal(5, manager.currentState.currencyRewardedFromVideos);
        Assert.Equal(1, manager.currentState.v4vcVideosViewed);
        Assert.True(Play.Shows("8"));

        // A failed reward callback arriving afterwards must leave the count at 8.
        AdColony.OnV4VCResult(false, "Scrolls", 5);
        Assert.Equal(8, manager.ScrollCount);
    }

    [Theory]
    [InlineData("Sure!")]
    [InlineData("Later")]
    public void TheScoreScreenAsksForARatingWhenDue(string answer)
    {
        // A countdown of 1 makes the rating prompt due after this single round.
        GameStateManager manager = Play.StartWithSaved(state => state.user.playsUntilRating = 1);
        Play.Tap("Time Trial");
        Play.Tap("Stage 1");
        Play.Tap("Tap to Continue");
        // Waits past the 30-second round so that the score screen is up.
        Play.Wait(36f);
        Play.Tap("menu button");
        Assert.Contains(GUI.record, e => e.text.StartsWith("Enjoying our game?"));
        string printed = Play.Printed(() => Play.Tap(answer));

        SerializableUserInfo saved = SerializeGP.Load(Play.SaveFile(Application.persistentDataPath)).user;
        Assert.Equal(answer == "Sure!", saved.hasRated);
        // Accepting sets hasRated and a countdown of 0; declining leaves the user unrated and
        // restarts the countdown at 15, and both results must reach the save file.
        Assert.Equal(answer == "Sure!" ? 0 : 15, saved.playsUntilRating);
        Assert.Equal(answer == "Sure!", printed.Contains("[open url] https://play.google.com/store/apps/"));
        Play.Tap("menu button");
        Assert.True(Play.Shows("Stage 1"));
    }
}
