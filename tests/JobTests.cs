/*
 * Drives the whole game through Scenes.Do as the example's input loop does, asserting on the
 * status line each command returns and on the lines AudioSource printed. xUnit builds a new
 * JobTests for every test, so the constructor resets Game's static pause flags, points Console
 * output at a fresh StringWriter and reloads Menu each time. Engine, Input, Time and Game keep
 * static state between tests, so the tests rely on that reset and on xUnit running one class's
 * tests one after another.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test starts the game anew (the Menu scene, Game's pause state as at launch), plays it through the example's
// commands and checks the line the screen shows and what the speakers played.
public class JobTests
{
    readonly StringWriter speakers = new();

    public JobTests()
    {
        // Reflection puts both static flags back to their launch values, since an earlier test may
        // have left them otherwise.
        typeof(Game).GetProperty("isPaused").SetValue(null, true);
        typeof(Game).GetProperty("canShowPauseMenu").SetValue(null, false);
        // Debug.Log writes to standard error, so only standard output, where AudioSource prints,
        // is captured.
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
    /// <summary>
    /// The ten-second smash round runs out within the 11-second wait, and the 31-second wait
    /// outlasts the repair round.
    /// </summary>
    static string Finish() => Play("click start", "click ready", "wait 11", "click ready", "wait 31");
    int Heard(string sound) => speakers.ToString().Split('\n').Count(l => l.Contains(sound));

    [Fact]
    public void StartLoadsTheGame() => Assert.StartsWith("scene Game | screens: pre-smash |", Play("click start"));

    [Fact]
    public void QuitFromTheMenuAndTheFinishedScreen()
    {
        int quits = 0;
        Action count = () => quits++;
        // quitting is static, so the counter is removed again before another test could raise it.
        Application.quitting += count;
        Play("click quit");
        Assert.Equal(1, quits);
        Finish();
        Play("click exit");
        Application.quitting -= count;
        Assert.Equal(2, quits);
    }

    [Fact]
    public void ClickOnThePlateSplitsIt() => Assert.Equal("scene Menu | plate split, 3 pieces", Play("click plate"));

    [Fact]
    public void SmashRoundCountsDownToTheRepairScreen()
    {
        Assert.Contains("timer '10' | no score | running | cursor Locked hidden | sledge", SmashRound());
        Assert.Equal(1, Heard("speaker Game: plays smashing music"));
        Assert.Contains("timer '5'", Play("wait 5"));
        // Five plus six seconds after ready is past the 10-second timer: the repair screen is up,
        // the timer text is empty and the score shows.
        var line = Play("wait 6");
        Assert.Contains("screens: pre-repair | timer '' | Score: ", line);
        Assert.Contains("paused | cursor None | duct tape", line);
    }

    [Fact]
    public void RepairRoundEndsOnTheFinishedScreen()
    {
        Assert.Contains("screens: finished | timer '' |", Finish());
        Assert.Equal(1, Heard("speaker Game: plays repairing music"));
    }

    [Fact]
    public void EscapePausesTheRoundAndGoesOn()
    {
        SmashRound();
        Assert.Contains("paused | cursor None |", Play("wait 2.6", "esc"));
        Assert.Contains("screens: pause | timer '7' |", Play("wait 1"));
        Assert.Equal(1, Heard("speaker Game: pauses smashing music"));
        Assert.Contains("running | cursor Locked hidden", Play("click resume"));
        // A second esc straight after the first resumes, since each esc ends with the key up.
        Assert.Contains("running", Play("esc", "esc"));
    }

    [Fact]
    public void PauseHoldsEverythingStillAndNeedsARound()
    {
        Assert.Contains("screens: pre-smash | timer '' | no score | paused", Play("click start", "esc"));
        // While paused, walking and clicking change nothing: the player stays at 0.0 0.0 and no
        // hammer sound plays.
        var line = Play("click ready", "esc", "walk 1 0 1", "click");
        Assert.Contains("timer '10' | no score | paused", line);
        Assert.Contains("sledge Resting | vase whole, chair whole | player at 0.0 0.0,", line);
        Assert.Equal(0, Heard("plays hammer"));
    }

    [Fact]
    public void ClickSwingsTheSledgeAndBack()
    {
        SmashRound();
        Assert.Contains("sledge Swinging", Play("click"));
        Assert.Equal(1, Heard("speaker sledge: plays hammer"));
        Assert.Contains("sledge Resting", Play("wait 1.5"));
    }

    [Fact]
    public void HammerSwingsOnceIn0_7sAndBreaksNothingAtRest()
    {
        SmashRound();
        Assert.Contains("vase whole", Play("hit vase"));
        // A click 0.3 seconds into the swing starts no second swing, so one hammer sound in all.
        Assert.Contains("sledge Returning", Play("click", "wait 0.3", "click"));
        Assert.Equal(1, Heard("plays hammer"));
    }

    [Fact]
    public void SwingBreaksTheObjectItTouches()
    {
        SmashRound();
        Assert.Contains("vase broken, 0/3 set, chair whole", Play("click", "hit vase"));
        Assert.Equal(1, Heard("speaker vase: plays once porcelain smash"));
        Assert.All(Engine.objects.Where(o => o.name.StartsWith("vase.")), piece => {
            Assert.True(piece.GetComponent<Renderer>().enabled && piece.GetComponent<Collider>().enabled);
            Assert.Equal(5, piece.GetComponent<Rigidbody>().velocity.magnitude, 3);
        });
    }

    [Fact]
    public void PieceCarriedToItsPlaceIsSetAndScores()
    {
        Play("click start", "click ready", "click", "hit vase", "wait 11", "click ready");
        Assert.Contains("goal shown", Play("press vase.1"));
        Assert.Contains("vase broken, 1/3 set", Play("walk 0 1 2", "release"));
        float first = Game.score;
        Assert.InRange(first, 200, 250);
        Play("walk 0 -1 2", "wait 20", "press vase.2", "walk 0 1 2", "release");
        // The second piece scores the same as the first, to three decimals.
        Assert.Equal(first, Game.score - first, 3);
        Assert.Contains("Score: 0 |", Play("wait 31", "click again", "click ready", "wait 11"));
    }

    [Fact]
    public void PieceIsTakenOnlyInTheRepairRoundUntilSet()
    {
        Play("click start", "click ready", "click", "hit vase");
        Assert.DoesNotContain("goal shown", Play("press vase.1"));
        Play("release", "wait 11", "click ready");
        float before = Game.score;
        // A 0.05-second walk does not reach the place, so the piece is not set and the score
        // stays; the 1-second walk below does.
        Assert.Contains("vase broken, 0/3 set", Play("press vase.1", "walk 0 1 0.05", "release"));
        Assert.Equal(before, Game.score);
        Assert.Contains("vase broken, 1/3 set", Play("press vase.1", "walk 0 1 1", "release"));
        Assert.DoesNotContain("goal shown", Play("wait 1", "press vase.1"));
    }

    [Fact]
    public void ScoreShowsRounded()
    {
        Play("click start");
        Game.score = 0.6f;
        Assert.Contains("Score: 1 |", Play("click ready", "wait 11"));
    }

    [Fact]
    public void MouseTurnsAndAxesWalk()
    {
        SmashRound();
        // One second of full Horizontal input moves the player 12 units along x.
        Assert.Contains("player at 12.0 0.0, looks 0 0", Play("walk 1 0 1"));
        Assert.Contains("player at 12.0 0.0, looks 8 5", Play("look 5 -3"));
    }

    [Fact]
    public void PitchStaysWithin90Degrees() => Assert.Contains("looks 0 90", Play("click start", "click ready", "look 0 -100"));

    [Fact]
    public void FinishedScreenGoesToTheMenu()
    {
        Finish();
        Assert.Equal("scene Menu | plate whole", Play("click menu"));
    }

    [Fact]
    public void PlayAgainPausesTheNewRoundOnce()
    {
        Finish();
        Assert.Contains("screens: pre-smash | timer '' | no score | paused", Play("click again"));
        Play("click ready", "esc");
        // Only the esc in the new round printed a pauses line; the finished first round printed
        // none.
        Assert.Equal(1, Heard("pauses"));
    }
}
