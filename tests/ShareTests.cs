using System.IO;
using UnityEngine;
using Xunit;

public class ShareTests
{
    [Fact]
    public void AScreenshotFromTheRoundIsPostedWithTheTypedMessage()
    {
        TimeTrialTests.StartStageOne(Play.NewFolder());
        Play.Wait(0.5f);
        Play.ThrowAt(Play.All<OneshotTarget>()[0]);
        Play.Wait(31f);
        Play.Tap("share button");
        Play.Tap("highpoint1.png");
        Play.Run("type What a throw!");
        Assert.True(Play.Shows("What a throw!"));
        string printed = Play.Printed(() => { Play.Tap("Post to Facebook!"); Play.Wait(0.1f); });
        Assert.Contains("[facebook] posted " + Path.Combine(Application.persistentDataPath, "highpoint1.png") + " with message: What a throw!", printed);
        Assert.True(Play.Shows("share button"));
    }
}
