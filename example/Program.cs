// The start: plays Unity's part for the game. It loads the lobby, reads commands from standard
// input, one a line, and prints what the game logs (see README.md).
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// Runs commands until standard input ends, when ReadLine gives null; each line goes to Execute
    /// in order.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    /// <summary>A fresh game, as entering play mode: the lobby is loaded and its first frame has run.</summary>
    public static void Start()
    {
        Host.Reset();
        Scenes.Register();
        // LoadScene only queues the lobby, so the Frame call below is what builds, wakes and
        // starts it; Register must come first, since loading looks the builder up by name.
        SceneManager.LoadScene(Scenes.Lobby);
        Host.Frame();
    }

    public static void Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A player is looked up only when there are at least two words and the first is an
        // integer, so "1 Button_A" asks for the player with index 1; otherwise, or with no such
        // player, the player guards below fail and the line falls to unknown.
        var player = words.Length > 1 && int.TryParse(words[0], out var index) ? PlayerInput.GetPlayerByIndex(index) : null;
        switch (words)
        {
            case ["join"] when PlayerInputManager.instance:
                PlayerInputManager.instance.JoinPlayer();
                break;
            // At the fixed 0.02 s a frame, "wait 1" runs 50 frames.
            case ["wait", var text] when TryRead(text, out var seconds):
                Host.Run(seconds);
                break;
            case ["show"]:
                Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
                Host.Roots.ForEach(root => Show(root.transform, ""));
                break;
            case [_, "Move", var textX, var textY] when player && TryRead(textX, out var x) && TryRead(textY, out var y):
                Host.Move(player, "Move", new Vector2(x, y));
                break;
            // A bare action name other than Move, taken from InputActions.Action or the extra
            // Teleport, is pressed and released; "0 Move" without both values ends up unknown.
            case [_, var action] when player && action != "Move" && (action == "Teleport" || Enum.GetNames(typeof(InputActions.Action)).Contains(action)):
                Host.Press(player, action);
                break;
            default:
                Console.WriteLine("unknown: " + line);
                break;
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same whatever the machine's locale.
    /// </summary>
    private static bool TryRead(string text, out float value)
    {
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>
    /// Skips an inactive object along with all its children; otherwise prints its name, any text in
    /// quotes, its local position unless it is at the origin, then each child two spaces further
    /// in.
    /// </summary>
    private static void Show(Transform transform, string indent)
    {
        if (!transform.gameObject.activeSelf)
        {
            return;
        }

        var text = transform.GetComponent<TMP_Text>();
        var position = transform.localPosition.magnitude > 0f ? " at " + transform.localPosition : "";
        Console.WriteLine(indent + transform.gameObject.name + (text ? " \"" + text.text + "\"" : "") + position);
        foreach (Transform child in transform)
        {
            Show(child, indent + "  ");
        }
    }
}
