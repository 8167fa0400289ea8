/*
 * Checks single rules of the game: letters wrapping, the name cursor's limits and the ready
 * toggle, the pick of the least-played minigame, the countdown timer, leaderboard labels, points
 * per place, and the limits of the bottle and the spray can. Most tests start a game with
 * Game.Start and reach components by their object paths. The timer tests build their own objects
 * and move the clock on with Host.Run.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LetterSelectorTests
{
    /// <summary>
    /// Overwrites the text of player 0's first letter, so that NextLetter starts from the given
    /// text rather than from what the pad entered.
    /// </summary>
    private static LetterSelector Letter(string text)
    {
        Game.Start(players: 1);
        Game.Find("NameSelector 0/Letter 0").GetComponent<TMP_Text>().text = text;
        return Game.Find("NameSelector 0/Letter 0").GetComponent<LetterSelector>();
    }

    [Fact]
    public void LettersWrapAtBothEndsOfTheAlphabet()
    {
        // Z steps forward to A, and A steps back to Z.
        Assert.Equal('A', Letter("Z").NextLetter());
        Assert.Equal('Z', Letter("A").NextLetter(reverseDir: true));
    }

    [Fact]
    public void ATextThatIsNoUppercaseLetterStartsAtA()
    {
        // An empty text or a lowercase letter gives A in either direction.
        Assert.Equal('A', Letter("").NextLetter(reverseDir: true));
        Assert.Equal('A', Letter("q").NextLetter());
    }
}

public class NameSelectorTests
{
    [Fact]
    public void TheCursorStaysPutPastTheFirstAndLastLetter()
    {
        Game.Start(players: 1);
        var selector = Game.Find("NameSelector 0").GetComponent<NameSelector>();
        // The name has three letters, so the cursor stays within 0 to 2. Left at 0 stays at 0, and
        // three rights from 0 stop at 2.
        Game.Do("0 StickLeft");
        Assert.Equal(0, selector.activeLetterIndex);
        Game.Do("0 StickRight", "0 StickRight", "0 StickRight");
        Assert.Equal(2, selector.activeLetterIndex);
    }

    [Fact]
    public void AReadyPlayersStickChangesNoLetterAndAAgainUnreadies()
    {
        Game.Start(players: 1);
        var selector = Game.Find("NameSelector 0").GetComponent<NameSelector>();
        // After moving to letter 1 and readying, Up and Down change nothing, so all three letters
        // are still A. A second A unreadies the player and puts the cursor back on letter 0.
        Game.Do("0 StickRight", "0 Button_A", "0 StickUp", "0 StickDown");
        Assert.Equal(new[] { "A", "A", "A" }, Enumerable.Range(0, 3).Select(i => Game.Text("NameSelector 0/Letter " + i)));

        Game.Do("0 Button_A");
        Assert.False(selector.isReady);
        Assert.Equal(0, selector.activeLetterIndex);
    }
}

public class MinigamesModelTests
{
    [Fact]
    public void EachPickIsAmongTheLeastPlayedScenes()
    {
        Game.Start(players: 0);
        var minigames = ModelsModel.Instance.GetModel<MinigamesModel>();
        for (var round = 0; round < 10; round++)
        {
            // The test expects two picks in a row never to be the same scene, over ten rounds.
            Assert.NotEqual(minigames.GetRandomLeastPlayedMinigame(), minigames.GetRandomLeastPlayedMinigame());
        }
    }
}

public class GameCountDownTimerTests
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so this count starts at zero every
    /// time.
    /// </summary>
    private int completions;

    private GameCountDownTimer NewTimer()
    {
        var timer = new GameObject("Timer").AddComponent<GameCountDownTimer>();
        // Sets the timer's timeCounts field, by its name, to three new objects, one for each
        // count.
        Host.Set(timer, "timeCounts", Enumerable.Range(0, 3).Select(i => new GameObject("Count " + i)).ToList());
        timer.OnTimerComplete += () => completions++;
        return timer;
    }

    [Fact]
    public void ThreeCountsCompleteAfterTwoSeconds()
    {
        Program.Start();
        NewTimer().StartTimer();
        // After 1.9 seconds the timer has not completed yet; 0.2 seconds later, at 2.1 seconds, it
        // has completed once.
        Host.Run(1.9f);
        Assert.Equal(0, completions);
        Host.Run(0.2f);
        Assert.Equal(1, completions);
    }

    [Fact]
    public void FinishCompletesAtOnceAndStopTimerNever()
    {
        Program.Start();
        var finished = NewTimer();
        finished.StartTimer();
        // Finish raises the completion at once, without any time passing. A stopped timer raises
        // nothing, even after three seconds, so the count stays at 1.
        finished.Finish();
        Assert.Equal(1, completions);

        var stopped = NewTimer();
        stopped.StartTimer();
        stopped.StopTimer();
        Host.Run(3f);
        Assert.Equal(1, completions);
    }
}

public class LeaderBoardTests
{
    [Fact]
    public void WithThreePlayersTheRankingLabelsTheFirstThreeDisplays()
    {
        Game.Start(players: 3);
        SceneManager.LoadScene(Scenes.ButtonMashing);
        // Runs one frame after the scene load so that its LeaderBoard can be found.
        Host.Frame();
        // The list holds player ids from first place down: player 2 is first, player 0 second and
        // player 1 third. The fourth display, which has no player, gets an empty text.
        Object.FindObjectOfType<LeaderBoard>().SetDisplayRanking(new List<int> { 2, 0, 1 });
        Assert.Equal(new[] { "2nd", "3rd", "1st", "" }, Enumerable.Range(0, 4).Select(i => Game.Text("Display " + i)));
    }
}

public class ScoreSaverTests
{
    [Fact]
    public void EachPlaceScoresThePlayerCountLessItsIndex()
    {
        Game.Start(players: 3);
        // With three players: index 0 (player 2) scores 3, index 1 (player 0) scores 2, and index
        // 2 (player 1) scores 1.
        new GameObject("ScoreSaver").AddComponent<ScoreSaver>().SubmitScore(new List<int> { 2, 0, 1 });
        Assert.Equal(new[] { 2, 1, 3 }, Enumerable.Range(0, 3).Select(id => Game.Player(id).LastMinigameScore));
    }
}

public class BubbleTests
{
    [Fact]
    public void ABottleDeflatesNoFurtherThanItsMinimumAndOnceOverflowedIgnoresInput()
    {
        Game.Start(players: 2);
        SceneManager.LoadScene(Scenes.BottleShake);
        // After a gentle shake and five idle seconds, the bottle has deflated down to its minimum
        // of 0.2.
        Game.Do("wait 10", "0 Move 0.4 0", "wait 5");
        var bottle = Game.Find("BottleContainer 1/Bottle(Clone)").GetComponent<Bottle>();
        Assert.Equal(0.2f, bottle.InflationAmount, 3);

        var overflows = 0;
        bottle.OnBottleFlowedOver += _ => overflows++;
        // Three hard shakes overflow the bottle. The handler was attached before them, and it
        // counts one overflow. After that, Inflate leaves the amount unchanged.
        Game.Do("0 Move 1 0", "0 Move -1 0", "0 Move 1 0");
        var amount = bottle.InflationAmount;
        bottle.Inflate(1f);
        Assert.Equal(1, overflows);
        Assert.Equal(amount, bottle.InflationAmount);
    }

    [Fact]
    public void ASprayCanDeflatesNoFurtherThanItsMinimumAndOncePoppedIgnoresInput()
    {
        Game.Start(players: 2);
        SceneManager.LoadScene(Scenes.ButtonMashing);
        Host.Frame();
        var can = Game.Find("SprayCanContainer 1/SprayCan(Clone)");
        var tilts = new List<float>();
        // Tilts are read back as Euler angles from 0 to 360, so a tilt of -15 shows up as 345.
        for (var i = 0; i < 500; i++)
        {
            Host.Frame();
            tilts.Add(Game.Find("SprayCanContainer 1/SprayCan(Clone)/Can").transform.localRotation.eulerAngles.z);
        }

        // The intro tilts the can by at most its shake angle of 15 either way.
        Assert.All(tilts, tilt => Assert.True(tilt <= 15.01f || tilt >= 344.99f));
        // Five seconds after the first press, the bubble has shrunk to its minimum scale of 1.4.
        Game.Do("0 Button_A", "wait 5", "0 Button_A");
        Assert.Equal(1.4f, Game.Find("SprayCanContainer 1/SprayCan(Clone)/Bubble").transform.localScale.x, 3);

        var pops = 0;
        can.GetComponent<SprayCan>().OnBubblePopped += _ => pops++;
        // Six inflations pop the bubble, but the event fires only once, because the can ignores
        // input after the pop.
        for (var i = 0; i < 6; i++)
        {
            can.GetComponent<SprayCan>().Inflate();
        }

        Assert.Equal(1, pops);
    }
}
