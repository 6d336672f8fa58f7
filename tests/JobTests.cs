using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test starts the game anew (the Menu scene, Game's pause state as at launch), plays it through the example's
// commands and checks the line the screen shows and what the speakers played. Game.score is static: tests compare what they add.
public class JobTests
{
    readonly StringWriter speakers = new();

    public JobTests()
    {
        typeof(Game).GetProperty("isPaused").SetValue(null, true);
        typeof(Game).GetProperty("canShowPauseMenu").SetValue(null, false);
        Console.SetOut(speakers);
        Scenes.Start();
    }

    static string Play(params string[] commands)
    {
        string line = null;
        foreach (var command in commands) line = Scenes.Do(command);
        return line;
    }
    static string SmashRound() => Play("click start", "click ready");
    int Heard(string sound) => speakers.ToString().Split('\n').Count(l => l.Contains(sound));

    [Fact]
    public void SmashRoundCountsDownToTheRepairScreen()
    {
        Assert.Contains("timer '10' | no score | running | cursor Locked hidden | sledge", SmashRound());
        Assert.Equal(1, Heard("speaker Game: plays smashing music"));
        Assert.Contains("timer '5'", Play("wait 5"));
        var line = Play("wait 6");
        Assert.Contains("screens: pre-repair | timer '' | Score: ", line);
        Assert.Contains("paused | cursor None | duct tape", line);
    }
}
