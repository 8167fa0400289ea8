using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

public class JobTests
{
    [Fact]
    public void PlayersJoinAndEnterTheirNames()
    {
        Game.Start(players: 2);
        Assert.True(Game.Find("NameSelector 1").activeSelf);
        Assert.False(Game.Find("NameSelector 2").activeSelf);
        Assert.False(Game.Find("NameSelector 3").activeSelf);

        // Player 0 turns letter 0 up from A to B, moves right, turns letter 1 down from A to Z,
        // which wraps, and readies with A; player 1 turns its own first letter to B. That gives
        // player 0 the name "BZA".
        Game.Do("0 StickUp", "0 StickRight", "0 StickDown", "0 Button_A", "1 StickUp");

        Assert.False(Game.Find("PressToJoinPanel 0/Prompt").activeSelf);
        Assert.True(Game.Find("NameSelector 0").GetComponent<NameSelector>().isReady);
        Assert.Equal("BZA", Game.Player(0).PlayerName);
        Assert.Equal("B", Game.Text("NameSelector 1/Letter 0"));
        Assert.Equal("B", Game.Text("NameSelector 0/Letter 0"));
        Assert.Equal("Z", Game.Text("NameSelector 0/Letter 1"));
    }

    [Fact]
    public void TheLobbyStartsAMinigameOnceEveryJoinedPlayerIsReady()
    {
        Game.Start(players: 2);
        // With one of two players ready, the lobby is still open two seconds later.
        Game.Do("0 Button_A", "wait 2");
        Assert.Equal(Scenes.Lobby, Game.Scene);

        // Once the second player is ready, the loading screen's panel is fully opaque 0.7 seconds
        // later. After one more second either minigame may be running, because the pick is random.
        Game.Do("1 Button_A", "wait 0.7");
        Assert.Equal(1f, Game.Find("LoadingScreen(Clone)/Panel").GetComponent<UnityEngine.UI.Image>().color.a);
        Game.Do("wait 1");
        Assert.Contains(Game.Scene, new[] { Scenes.BottleShake, Scenes.ButtonMashing });
    }

    [Fact]
    public void TheFasterMasherPopsFirst()
    {
        Game.Start(players: 2);
        SceneManager.LoadScene(Scenes.ButtonMashing);
        // Player 1 presses A six times as often as player 0. With two players, first place scores
        // 2 and second place 1, so player 1 gets 2.
        Game.Mash(fast: 1, slow: 0);
        Game.Do("wait 1");

        Assert.Equal("2nd", Game.Text("Display 1"));
        Assert.Equal("1st", Game.Text("Display 2"));
        Assert.Equal(0f, Game.Find("Scoreboard 1").transform.localPosition.y);
        Assert.Equal(1, Game.Player(0).LastMinigameScore);
        Assert.Equal(2, Game.Player(1).LastMinigameScore);
        Game.WaitFor(Scenes.ScoreScene);
        Assert.Equal(Scenes.ScoreScene, Game.Scene);
    }

    [Fact]
    public void ABottleShakenPastItsMaximumIsOutAndRanksAfterTheOneThatStayedIn()
    {
        Game.Start(players: 2);
        SceneManager.LoadScene(Scenes.BottleShake);
        // Player 0 shakes hard enough to overflow its bottle, while player 1 stays in. Eleven
        // seconds later the one still in ranks first.
        Game.Shake(stays: 1, goesOut: 0);
        Assert.True(Game.Find("BottleContainer 1/Bottle(Clone)").GetComponent<Bottle>().FlowedOver);
        Game.Do("wait 11");

        Assert.Equal("2nd", Game.Text("Display 1"));
        Assert.Equal("1st", Game.Text("Display 2"));
        Assert.Equal(1, Game.Player(0).LastMinigameScore);
        Assert.Equal(2, Game.Player(1).LastMinigameScore);
    }

    [Fact]
    public void TheScoreSceneAddsEachRoundsPointsThenTheNextMinigameFollows()
    {
        Game.Start(players: 2);
        SceneManager.LoadScene(Scenes.ButtonMashing);
        // Player 0 wins the first round for 2 points to 1. The next minigame is random, so the
        // test branches, but player 0 wins it either way, which gives totals of 4 and 2.
        Game.Mash(fast: 0, slow: 1);
        Game.WaitFor(Scenes.ScoreScene);
        Game.Do("wait 2");
        Assert.Equal("2", Game.Text("Score 0"));
        Assert.Equal("1", Game.Text("Score 1"));

        Game.Do("wait 3");
        if (Game.Scene == Scenes.ButtonMashing)
        {
            Game.Mash(fast: 0, slow: 1);
        }
        else
        {
            Assert.Equal(Scenes.BottleShake, Game.Scene);
            Game.Shake(stays: 0, goesOut: 1);
        }

        Game.WaitFor(Scenes.ScoreScene);
        Game.Do("wait 2");
        Assert.Equal("4", Game.Text("Score 0"));
        Assert.Equal("2", Game.Text("Score 1"));
    }

    [Fact]
    public void TeleportDropsThePlayerOnTheGround()
    {
        Game.Start(players: 1);
        Game.Do("0 Teleport");

        // A teleported player lands somewhere within 75 units of the origin on x and z, at a
        // height of 0.5.
        var position = PlayerInput.GetPlayerByIndex(0).transform.position;
        Assert.InRange(position.x, -75f, 75f);
        Assert.InRange(position.z, -75f, 75f);
        Assert.Equal(0.5f, position.y);
    }
}
