using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in holds static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's game through its commands, as players at the pads would.</summary>
internal static class Game
{
    public static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>A fresh game in the lobby with that many pads joined and their name selectors started.</summary>
    public static void Start(int players)
    {
        Program.Start();
        for (var i = 0; i < players; i++)
        {
            Program.Execute("join");
        }

        Program.Execute("wait 0.1");
    }

    public static void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Program.Execute(command);
        }
    }

    /// <summary>An object by its names from the root down, such as "NameSelector 0/Letter 1".</summary>
    public static GameObject Find(string path)
    {
        var found = Host.Roots.Select(root => root.transform);
        foreach (var name in path.Split('/'))
        {
            found = found.SelectMany(Tree).Where(t => t.gameObject.name == name).Take(1);
        }

        return found.Single().gameObject;
    }

    private static IEnumerable<Transform> Tree(Transform transform) => new[] { transform }.Concat(transform.Cast<Transform>().SelectMany(Tree));

    public static string Text(string path) => Find(path).GetComponent<TMP_Text>().text;

    public static PlayerModel Player(int id) => ModelsModel.Instance.GetModel<PlayersModel>().GetPlayerModel(id);

    public static void WaitFor(string scene)
    {
        for (var i = 0; i < 600 && Scene != scene; i++)
        {
            Do("wait 0.1");
        }
    }

    /// <summary>From the minigame's start: past the intro and countdown, one player presses A six times as often.</summary>
    public static void Mash(int fast, int slow)
    {
        Do("wait 10");
        for (var i = 0; i < 60; i++)
        {
            Do($"{fast} Button_A", i % 6 == 0 ? $"{slow} Button_A" : "wait 0", "wait 0.05");
        }
    }

    /// <summary>From the minigame's start: past the intro and countdown, one player shakes the bottle hard.</summary>
    public static void Shake(int stays, int goesOut)
    {
        Do("wait 10", $"{stays} Move 0.1 0");
        for (var i = 0; i < 3; i++)
        {
            Do($"{goesOut} Move 1 0", $"{goesOut} Move -1 0");
        }
    }
}
