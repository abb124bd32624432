/*
 * Plays the game through text commands. Program.Run takes one command such as press, click, key or
 * wait, and Program.Show returns the screen as text. Everything the game prints goes to Console
 * and is captured, so tests can count sound lines. The constructor gives each test the same start:
 * no saved file, time at normal speed, a fixed random seed, and a fresh Program.Setup. Console,
 * Time, Random and FallDownGame.Instance are shared statics, so parallel runs are turned off. One
 * test starts the program as a separate process to check that the best score survives a restart.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, played through the scenes that example/ builds, then the rules they rest on.
/// </summary>
public class JobTests : IDisposable
{
    /// <summary>
    /// Holds every line printed since this test's constructor ran, so Count totals are cumulative
    /// within a test.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test.
    /// </summary>
    public JobTests()
    {
        // Deleting the saved file before Setup keeps an earlier test's best score from showing;
        // the settings test expects txt_MaxScore: 0.
        File.Delete("PlayerPrefs.txt");
        Console.SetOut(output);
        // The settings and tip panels set timeScale to 0, and it is static, so a failed test could
        // otherwise leave the next one paused.
        Time.timeScale = 1;
        // The piece order checked by the launch test depends on this seed.
        UnityEngine.Random.InitState(1);
        Program.Setup();
    }

    public void Dispose()
    {
        File.Delete("PlayerPrefs.txt");
    }

    /// <summary>
    /// Runs the commands in order and fails with the command's text if Run returns false. It
    /// returns the screen after the last command, or the current screen when no commands are given.
    /// </summary>
    private static string Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.True(Program.Run(command), command);
        }
        return Program.Show();
    }

    private static GameObject[] Pieces(string tag)
    {
        return GameObject.FindGameObjectsWithTag(tag);
    }

    /// <summary>
    /// Tests trim a trailing '0' or '1' from this name, so "ringball1" compares as "ringball".
    /// </summary>
    private static string Sprite(GameObject piece)
    {
        return piece.GetComponent<SpriteRenderer>().sprite.name;
    }

    /// <summary>
    /// The digit or operator sprites that the piece shows.
    /// </summary>
    private static string Shows(GameObject piece)
    {
        // Joins the sprite names of the active children in child order, so a ball showing twelve
        // gives "12". It returns an empty string when no child is active.
        string shown = "";
        foreach (Transform child in piece.transform)
        {
            if (child.gameObject.activeSelf)
                shown += child.GetComponent<SpriteRenderer>().sprite.name;
        }
        return shown;
    }

    private static void Click(GameObject piece)
    {
        // Converts the piece's world position to screen pixels and truncates it to whole pixels,
        // so the click lands on the piece's centre.
        Vector3 point = Camera.main.WorldToScreenPoint(piece.transform.position);
        Do($"click {(int)point.x} {(int)point.y}");
    }

    private int Count(string line)
    {
        // Trims each line, which also drops a '\r', and counts exact matches across all captured
        // output.
        return output.ToString().Split('\n').Count(l => l.Trim() == line);
    }

    [Fact]
    public void MainMenuButtonLoadsTheGame()
    {
        string screen = Do("press btn_FallDownGame");

        Assert.Contains("txt_Score: 0", screen);
        Assert.DoesNotContain("btn_FallDownGame", screen);
    }

    [Fact]
    public void PiecesLaunchEveryTickAsBallOrCandyUntilGameOver()
    {
        Do("press btn_FallDownGame");
        // Traced with numbers n and operators o: 0≤0 gives B, 1≤0 gives C, 1≤2 B, 2≤2 B, 3≤2 C,
        // 3≤4 B, 4≤4 B, 5≤4 C. A tick counts as a ball only if the number count rose.
        string order = "";
        for (int i = 0; i < 8; i++)
        {
            int balls = Pieces("Number").Length;
            Do("wait 2.8");
            order += Pieces("Number").Length > balls ? "B" : "C";
        }

        // A ball while the numbers are at most twice the operators.
        Assert.Equal("BCBBCBBC", order);
        Assert.False(FallDownGame.Instance.IsGameOver);
        // One launch sound for each of the eight ticks.
        Assert.Equal(8, Count("sound: launch"));
        Assert.All(Pieces("Number"), ball => Assert.InRange(int.Parse(Shows(ball)), 1, 10));
        Assert.All(Pieces("Operation"), candy => Assert.Contains(Shows(candy), new[] { "+", "-", "x", "/" }));

        // After game over, six more seconds add no launch sound, so launching stops.
        Do("wait 30");
        Assert.True(FallDownGame.Instance.IsGameOver);
        int launched = Count("sound: launch");
        Do("wait 6");
        Assert.Equal(launched, Count("sound: launch"));
    }

    [Fact]
    public void ClickingSelectsUnselectsAndReplacesPieces()
    {
        // Fourteen seconds leaves enough balls and candies on screen to index two of each.
        Do("press btn_FallDownGame", "wait 14");
        GameObject[] balls = Pieces("Number");
        GameObject[] candies = Pieces("Operation");

        // One click plays one button sound. Clicking a selected piece clears its ring, and
        // selecting a second piece of the same kind moves the ring to it.
        Click(balls[0]);
        Assert.Equal("ringball", Sprite(balls[0]).TrimEnd('0', '1'));
        Assert.Equal(1, Count("sound: button"));
        Click(balls[0]);
        Assert.Equal("ball", Sprite(balls[0]).TrimEnd('0', '1'));

        Click(balls[0]);
        Click(balls[1]);
        Assert.Equal("ball", Sprite(balls[0]).TrimEnd('0', '1'));
        Assert.Equal("ringball", Sprite(balls[1]).TrimEnd('0', '1'));

        Click(candies[0]);
        Click(candies[1]);
        Assert.Equal("candy", Sprite(candies[0]).TrimEnd('0', '1'));
        Assert.Equal("ringcandy", Sprite(candies[1]).TrimEnd('0', '1'));
    }

    [Fact]
    public void MakingTwentyFourClearsThePiecesAndScores()
    {
        // Reseeding after the constructor makes the first ball, candy and ball read 4, x and 6,
        // which the next assertion checks before the clicks rely on it.
        UnityEngine.Random.InitState(1343);
        Do("press btn_FallDownGame", "wait 6");
        GameObject[] balls = Pieces("Number");
        Assert.Equal("4x6", Shows(balls[0]) + Shows(Pieces("Operation")[0]) + Shows(balls[1]));

        Click(balls[0]);
        Click(Pieces("Operation")[0]);
        Click(balls[1]);
        // Click has already run the commands, so the screen is read directly.
        string screen = Program.Show();

        Assert.Empty(Pieces("Number"));
        Assert.Empty(Pieces("Operation"));
        // Three pieces break, giving three break sounds and three CandyBreak clones. The score
        // goes up by 1 and the bomb meter gains one fifth.
        Assert.Equal(3, Count("sound: break"));
        Assert.Equal(3, screen.Split('\n').Count(line => line.StartsWith("CandyBreak(Clone)")));
        Assert.Contains("txt_Score: 1", screen);
        Assert.Contains("Img_BombFill fill 0.2", screen);
    }

    [Fact]
    public void FiveChargesEnableTheBomb()
    {
        // Each X adds a fifth: four give 0.8 with the button off, and the fifth gives 1 and turns
        // it on.
        string screen = Do("press btn_FallDownGame", "key X", "key X", "key X", "key X");
        Assert.Contains("Img_BombFill fill 0.8", screen);
        Assert.Contains("btn_BombUse [off]", screen);
        Assert.DoesNotContain("img_Light", screen);

        screen = Do("key X");
        Assert.Contains("Img_BombFill fill 1", screen);
        Assert.Contains("btn_BombUse [on]", screen);
        Assert.Contains("img_Light", screen);
        Assert.Contains("txt_CanUseBombTip", screen);
    }

    [Fact]
    public void TheBombClearsItsColumnAndScoresWithoutCharging()
    {
        // Six seconds launches pieces and five X presses fill the meter. Pressing the bomb starts
        // aiming, shown by Txt_BombTip, and turns the button off.
        Do("press btn_FallDownGame", "wait 6", "key X", "key X", "key X", "key X", "key X");
        string screen = Do("press btn_BombUse");
        Assert.Contains("btn_BombUse [off]", screen);
        Assert.Contains("Txt_BombTip", screen);
        // Taken before the click, so the check can show that none of these pieces remain
        // afterwards.
        GameObject[] pieces = Pieces("Number").Concat(Pieces("Operation")).ToArray();

        screen = Do("click 540 960");
        // No ring on screen means the bomb click selected nothing.
        Assert.DoesNotContain("ring", screen);
        Assert.DoesNotContain("Txt_BombTip", screen);
        screen = Do("wait 2.5");

        Assert.Empty(pieces.Intersect(Pieces("Number").Concat(Pieces("Operation"))));
        // One point for each cleared piece, and the meter empties instead of gaining a charge.
        Assert.Contains($"txt_Score: {pieces.Length}", screen);
        Assert.Contains("Img_BombFill fill 0", screen);
        // The meter starts again from empty after use.
        Assert.Contains("Img_BombFill fill 0.2", Do("key X"));
    }

    [Fact]
    public void GameOverKeepsTheBestScoreAcrossRestarts()
    {
        // Both runs share this working directory, apart from the test's own.
        string folder = Directory.CreateTempSubdirectory().FullName;
        try
        {
            string first = Play(folder, "press btn_FallDownGame", "wait 6", "key X", "key X", "key X", "key X", "key X",
                "press btn_BombUse", "click 540 960", "wait 40");
            // The prefix "txt_CurScore: " is 14 characters, so the slice leaves the score of the
            // last result shown.
            string best = first.Split('\n').Last(line => line.StartsWith("txt_CurScore: "))[14..];
            Assert.NotEqual("0", best);
            Assert.Contains("txt_MaxScore: " + best, first);

            // The second run scores 0 yet shows the first run's best, so the best score was stored
            // between processes.
            string second = Play(folder, "press btn_FallDownGame", "wait 40");
            Assert.Contains("txt_CurScore: 0", second);
            Assert.Contains("txt_MaxScore: " + best, second);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// Runs the start as a program of its own in the folder and returns what it printed.
    /// </summary>
    private static string Play(string folder, params string[] commands)
    {
        // Starts the assembly that holds Program under dotnet, feeding commands through standard
        // input.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location)
        {
            WorkingDirectory = folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using Process process = Process.Start(start);
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        // Closing input marks the end of the commands for the child.
        process.StandardInput.Close();
        // Output is read to the end before WaitForExit, so a full output pipe cannot block the
        // child.
        string printed = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return printed;
    }

    [Fact]
    public void ResultPanelPlaysAgainOrReturnsToTheMenu()
    {
        // Forty idle seconds reach game over with a score of 0.
        string screen = Do("press btn_FallDownGame", "wait 40");
        Assert.Contains("txt_CurScore: 0", screen);

        // After Play Again, one ball is on screen within 0.1 seconds and the result panel is gone.
        screen = Do("press btn_PlayAgain", "wait 0.1");
        Assert.DoesNotContain("txt_CurScore", screen);
        Assert.False(FallDownGame.Instance.IsGameOver);
        Assert.Single(Pieces("Number"));

        screen = Do("wait 40", "press btn_ReturnMain");
        Assert.Contains("btn_FallDownGame", screen);
    }

    [Fact]
    public void SettingsPauseAndLeaveWithTimeRunning()
    {
        Do("press btn_FallDownGame", "wait 1");
        Vector3 falling = Pieces("Number")[0].transform.position;
        // Settings pauses the game: the ball stays put and nothing launches for three seconds.
        string screen = Do("press btn_Setting", "wait 3");
        Assert.Contains("txt_MaxScore: 0", screen);
        Assert.Equal(falling, Pieces("Number")[0].transform.position);
        Assert.Single(Pieces("Number"));

        // After Continue, three more seconds bring the total to two pieces. Play Again from
        // settings also restarts with time running.
        screen = Do("press btn_Continue", "wait 3");
        Assert.DoesNotContain("btn_Continue", screen);
        Assert.Equal(2, Pieces("Number").Length + Pieces("Operation").Length);

        Do("press btn_Setting", "press btn_PlayAgain", "wait 3");
        Assert.Equal(2, Pieces("Number").Length + Pieces("Operation").Length);

        screen = Do("press btn_Setting", "press btn_ReturnMain");
        Assert.Contains("btn_FallDownGame", screen);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PlayTipsPageThroughFourAndClose()
    {
        // Opening the tips shows page one and stops time.
        string screen = Do("press btn_FallDownGame", "press btn_PlayTip");
        Assert.Contains("tip1", screen);
        Assert.Contains("buttonText: 下一步", screen);
        Assert.Equal(0, Time.timeScale);

        screen = Do("press btn_Next", "press btn_Next");
        Assert.Contains("tip3", screen);
        Assert.DoesNotContain("tip1", screen);
        Assert.Contains("buttonText: 下一步", screen);
        // The third Next reaches page four, where the button text changes.
        screen = Do("press btn_Next");
        Assert.Contains("tip4", screen);
        Assert.Contains("buttonText: 关闭", screen);

        // A fourth Next closes the panel and restores time. Reopening starts again at page one.
        screen = Do("press btn_Next");
        Assert.DoesNotContain("btn_Next", screen);
        Assert.Equal(1, Time.timeScale);

        screen = Do("press btn_PlayTip");
        Assert.Contains("tip1", screen);
        Assert.Contains("buttonText: 下一步", screen);
    }

    [Fact]
    public void CameraShowsSixAndThreeQuarterUnitsAcross()
    {
        // One short wait lets a frame run before the camera size is read. The value is checked to
        // four decimal places.
        Do("press btn_FallDownGame", "wait 0.02");

        Assert.Equal(6, Camera.main.orthographicSize, 4);
    }

    [Fact]
    public void ErrorTipAndBreakEffectsClearThemselves()
    {
        Do("press btn_FallDownGame", "wait 6");
        // Pieces are selected directly instead of by clicks. 9 x 9 = 81 is out of range, so the
        // error tip is still showing at 0.9 seconds and gone by 1.1.
        FallDownGame.Instance.SelectedAction(true, 1, 9);
        FallDownGame.Instance.SelectedAction(false, 2, (int)OperationType.Mul);
        FallDownGame.Instance.SelectedAction(true, 3, 9);
        Assert.Contains("tip fill", Do("wait 0.9"));
        Assert.DoesNotContain("tip fill", Do("wait 0.2"));

        // 9 + 9 = 18 is valid. The break effect is present at 0.4 seconds and gone by 0.6.
        FallDownGame.Instance.SelectedAction(true, 1, 9);
        FallDownGame.Instance.SelectedAction(false, 2, (int)OperationType.Add);
        FallDownGame.Instance.SelectedAction(true, 3, 9);
        Assert.Contains("CandyBreak(Clone)", Do("wait 0.4"));
        Assert.DoesNotContain("CandyBreak(Clone)", Do("wait 0.2"));
    }

    [Fact]
    public void CalculationTakesTheFirstNumberFirstAndShowsTwoDigits()
    {
        Do("press btn_FallDownGame", "wait 14");
        FallDownGame game = FallDownGame.Instance;

        // 7 / 2 shows "3": the left number is the one chosen first, and the result drops its
        // remainder. The three pieces are replaced by one number.
        game.SelectedAction(true, 1, 7);
        game.SelectedAction(false, 2, (int)OperationType.Div);
        game.SelectedAction(true, 3, 2);
        Do("wait 0.02");
        Assert.Equal(2, Pieces("Number").Length);
        Assert.Single(Pieces("Operation"));
        Assert.Equal("3", Shows(Pieces("Number")[0]));

        // The 3 from the step before times 4 gives 12, shown as the two digits "12".
        game.SelectedAction(true, 4, 4);
        game.SelectedAction(false, 5, (int)OperationType.Mul);
        game.SelectedAction(true, 3, 3);
        Do("wait 0.02");
        Assert.Equal("12", Shows(Pieces("Number")[0]));
    }

    [Fact]
    public void ResultsOutsideZeroToTwentyFourShowTheErrorAndDropTheSelection()
    {
        Do("press btn_FallDownGame", "wait 6");
        FallDownGame game = FallDownGame.Instance;
        (int, OperationType, int)[] wrong = { (4, OperationType.Red, 5), (5, OperationType.Mul, 5), (7, OperationType.Div, 0) };
        foreach ((int left, OperationType operation, int right) in wrong)
        {
            game.SelectedAction(true, 1, left);
            game.SelectedAction(false, 2, (int)operation);
            game.SelectedAction(true, 3, right);
            string screen = Do("wait 0.02");
            Assert.Contains("tip fill", screen);
            Assert.DoesNotContain("ring", screen);
            Do("wait 1.1");
        }
        Assert.Equal(0, Count("sound: break"));

        // Selection still works after the errors, and none of them broke a piece.
        game.SelectedAction(true, 3, 2);
        Assert.StartsWith("ring", Sprite(Pieces("Number")[1]));
    }

    [Fact]
    public void EventCenterCallsEveryListenerUntilRemoved()
    {
        int first = 0;
        int second = 0;
        CallBack<int> one = value => first += value;
        CallBack<int> two = value => second += value;

        // A broadcast with no listeners reaches nothing. A broadcast of 2 reaches both listeners,
        // and 3 reaches only the second, so first is 2 and second is 2 + 3 = 5.
        EventCenter.Broadcast(EventType.DestroyCandy, 1);
        EventCenter.AddListener(EventType.DestroyCandy, one);
        EventCenter.AddListener(EventType.DestroyCandy, two);
        EventCenter.Broadcast(EventType.DestroyCandy, 2);
        EventCenter.RemoveListener(EventType.DestroyCandy, one);
        EventCenter.Broadcast(EventType.DestroyCandy, 3);
        EventCenter.RemoveListener(EventType.DestroyCandy, two);

        Assert.Equal(2, first);
        Assert.Equal(5, second);
    }
}
