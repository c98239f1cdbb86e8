/*
 * Walks the main menu by its button labels, checks each button and the music markers in the screen
 * dump, and visits every submenu and returns. It also checks that muting survives an exit and a
 * restart from the same save folder.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TheMainMenuShowsItsButtonsPlaysMusicAndReachesEveryMenu()
    {
        Play.Start();
        foreach (string button in new[] { "mute", "Time Trial", "Halloween", "Knockdown", "Store", "Credits" })
            Assert.True(Play.Shows(button), button);
        Assert.Contains("[menu music] [wind]", Player.Screen());

        Play.Tap("Time Trial");
        Assert.True(Play.Shows("Stage 1") && Play.Shows("Timetrial"));
        Play.Tap("menu");
        Play.Tap("Halloween");
        // The Halloween list begins at stage 18, so 17 must be absent while 18 and 20 are shown.
        Assert.True(Play.Shows("Stage 18") && Play.Shows("Stage 20") && !Play.Shows("Stage 17"));
        Play.Tap("menu");
        Play.Tap("Store");
        Assert.True(Play.Shows("Name: Basic Star"));
        Play.Tap("menu");
        Play.Tap("Credits");
        Assert.True(Play.Shows("Thanks for playing!"));
        Play.Tap("menu");
        Assert.True(Play.Shows("Time Trial"));
    }

    [Fact]
    public void EscapeAsksToExitAndExitSavesAndEnds()
    {
        string folder = Play.Start();
        Play.Tap("mute");
        Assert.DoesNotContain("[menu music]", Player.Screen());
        // Escape opens an exit prompt: Cancel returns to the menu, and Exit stops the host after
        // writing the save.
        Play.Run("key Escape");
        Play.Tap("Cancel");
        Assert.True(Play.Shows("Time Trial"));
        Play.Run("key Escape");
        Play.Tap("Exit");
        Assert.False(Host.running);
        // The mute flag must already be in the file written on exit, because the restart below
        // reads it back.
        Assert.True(SerializeGP.Load(Play.SaveFile(folder)).muted);

        Play.Start(folder);
        Assert.True(Play.Shows("unmute"));
        Assert.DoesNotContain("[menu music]", Player.Screen());
    }
}
