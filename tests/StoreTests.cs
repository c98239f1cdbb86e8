/*
 * Checks buying with coins: unlocking stages from the stage list, buying and equipping stars in
 * the Store, and refusing a stage when coins or level are too low. Each test sets coins and level
 * in a save through StartWithSavedCoins. TapArrow taps the recorded entry labelled arrow at the
 * given position, where 0 steps back through the stars and 1 steps forward.
 */
using System.Linq;
using GameStateModel;
using UnityEngine;
using Xunit;

public class StoreTests
{
    private static GameStateManager StartWithSavedCoins(int coins, int level)
    {
        return Play.StartWithSaved(state => { state.user.coinCount = coins; state.user.level = level; });
    }

    private static void TapArrow(int which)
    {
        // The position counts matching entries in recording order, so the arrows must be recorded
        // in the same order every time.
        GUIEntry arrow = GUI.record.Where(e => e.text == "arrow").ElementAt(which);
        Play.TapAt(arrow.rect.x + arrow.rect.width / 2, arrow.rect.y + arrow.rect.height / 2);
    }

    [Fact]
    public void SavedCoinsBuyALockedStageAndAStar()
    {
        GameStateManager manager = StartWithSavedCoins(30, 2);
        Play.Tap("Time Trial");
        Play.Tap("Stage 2");
        Assert.True(Play.Shows("Unlock new level for\n2 coins"));
        Play.Tap("Yes");
        Assert.False(manager.isLocked(1, GameType.TimeTrial));
        // Stage 2 costs 2, so 30 - 2 = 28 coins remain on display.
        Assert.True(Play.Shows("Stage 2") && Play.Shows("28"));

        Play.Tap("menu");
        Play.Tap("Store");
        TapArrow(1);
        Assert.True(Play.Shows("Name: Heavy Star"));
        Play.Tap("Buy!");
        // Heavy Star takes 28 down to 18, and buying it also equips it as star 1.
        Assert.Equal(18, manager.ScrollCount);
        Assert.Equal(1, manager.currentState.user.currentStar);
        // A newly bought star with no throws shows 100.0% and 0/0.
        Assert.True(Play.Shows("Equiped") && Play.Shows("Hit %: 100.0%\t(0/0)"));
        TapArrow(0);
        Play.Tap("Equip");
        Assert.Equal("Basic Star", manager.ActiveStar.starName);
    }

    [Theory]
    [InlineData(1, false, "You must have 2 coins to unlock this level.\nEarn more coins by playing more or watching videos!")]
    [InlineData(100, true, "You must be level 2 to unlock this level.\nPlay more to level up!")]
    public void ALockedStageOffersNoBuyWithTooFewCoinsOrTooLowALevel(int coins, bool scroll, string message)
    {
        // Row one has 1 coin, below the 2 that stage 2 costs. Row two has 100 coins but level 1,
        // below the level 2 that stage 6 needs, and stage 6 is reached by swiping the list. In
        // both cases only No is offered and the coins stay unchanged.
        GameStateManager manager = StartWithSavedCoins(coins, 1);
        Play.Tap("Time Trial");
        if (scroll)
            Play.Run("swipe 900 270 300 270 0.3");
        Play.Wait(1f);
        Play.Tap(scroll ? "Stage 6" : "Stage 2");
        Assert.True(Play.Shows(message), Player.Screen());
        Assert.False(Play.Shows("Yes"));
        Play.Tap("No");
        Assert.True(Play.Shows("Stage 1") || Play.Shows("Stage 6"));
        Assert.Equal(coins, manager.ScrollCount);
    }

    [Fact]
    public void ADragAlongTheStageListsTopEdgeScrollsIt()
    {
        Play.Start();
        Play.Tap("Time Trial");
        // The drag runs along y 110.5, the list's top edge; 600 pixels to the left brings stage 6
        // into view and moves stage 1 out.
        Play.Run("swipe 900 110.5 300 110.5 0.3");
        Play.Wait(1f);
        Assert.True(Play.Shows("Stage 6") && !Play.Shows("Stage 1"), Player.Screen());
    }

    [Fact]
    public void TheStoreArrowsWrapRoundBothEnds()
    {
        Play.Start();
        Play.Tap("Store");
        Transform model = Play.All<Rotation>().Single().transform;
        // The store's star model turns by itself: its forward direction must shift by more than
        // 0.1 within one second.
        Vector3 before = model.rotation * Vector3.forward;
        Play.Wait(1f);
        Assert.True((model.rotation * Vector3.forward - before).magnitude > 0.1f);
        // Stepping back from the first star wraps round to Master Star, and stepping forward from
        // there wraps back to Basic Star.
        TapArrow(0);
        Assert.True(Play.Shows("Name: Master Star"));
        TapArrow(1);
        Assert.True(Play.Shows("Name: Basic Star"));
    }
}
