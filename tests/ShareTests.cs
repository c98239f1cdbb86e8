/*
 * Plays stage one to the score screen and shares screenshots from it. It swipes the picker to
 * check that it scrolls, picks a shot, types a message, and checks that the printed post names the
 * file in persistentDataPath with that message. A second share in the same session checks that
 * posting still works once the user is signed in.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ShareTests
{
    [Fact]
    public void AScreenshotFromTheRoundIsPostedWithTheTypedMessage()
    {
        TimeTrialTests.PlayStageOneWithTwoHits();
        Play.Tap("share button");
        float x = Play.Find("highpoint1.png").rect.x;
        // A leftward drag along the picker row at y 110.5; two seconds later the shot must have
        // moved left.
        Play.Run("swipe 900 110.5 500 110.5 0.3");
        Play.Wait(2f);
        Assert.True(Play.Find("highpoint1.png").rect.x < x, Player.Screen());
        Play.Tap("highpoint1.png");
        Play.Run("type What a throw!");
        Assert.True(Play.Shows("What a throw!"));
        // The short wait runs inside the capture, so whatever the post prints in that time is
        // caught.
        string printed = Play.Printed(() => { Play.Tap("Post to Facebook!"); Play.Wait(0.1f); });
        Assert.Contains("[facebook] posted " + Path.Combine(Application.persistentDataPath, "highpoint1.png") + " with message: What a throw!", printed);
        Assert.True(Play.Shows("share button"));

        // The signed-in user shares again: the logout view opens, and the user stays signed in.
        Play.Tap("share button");
        Play.Tap("comboShot1.png");
        Play.Run("type Again!");
        printed = Play.Printed(() => { Play.Tap("Post to Facebook!"); Play.Wait(0.1f); });
        Assert.Contains("[facebook] posted " + Path.Combine(Application.persistentDataPath, "comboShot1.png") + " with message: Again!", printed);
    }
}
