// The host's part that Unity's scene files play: builds each of the game's scenes in code, with the
// objects and serialized values that the scripts need. Art is a blank placeholder object.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// These names are both the keys that Register stores builders under and the values the models
    /// hold, such as the minigame list, so a scene is loaded by passing one of them.
    /// </summary>
    public const string Lobby = "Scenes/Lobby";
    public const string BottleShake = "Scenes/BottleShake";
    public const string ButtonMashing = "Scenes/ButtonMashing";
    public const string ScoreScene = "Scenes/ScoreScene";

    /// <summary>
    /// Must run before any SceneManager.LoadScene, since a scene is loaded by looking up its
    /// builder under this name; registering a name again replaces its builder.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register(Lobby, BuildLobby);
        SceneManager.Register(BottleShake, BuildBottleShake);
        SceneManager.Register(ButtonMashing, BuildButtonMashing);
        SceneManager.Register(ScoreScene, BuildScoreScene);
    }

    /// <summary>
    /// The builders run while the host is building, so no Awake fires until the whole scene is made
    /// and every field below is set.
    /// </summary>
    private static void BuildLobby()
    {
        var models = Make("Models");
        // Four colours, one per player slot.
        var players = Add<PlayersModel>(Make("PlayersModel", models), ("playerColors", new List<Color>
        {
            new Color(1f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 1f), new Color(0.2f, 0.8f, 0.2f), new Color(1f, 0.9f, 0.1f),
        }));
        // Only the two minigames go in this list, so the score scene is never picked as a
        // minigame.
        var minigames = Add<MinigamesModel>(Make("MinigamesModel", models), ("minigameScenes", new List<string> { BottleShake, ButtonMashing }));
        // The loading screen is a prefab: removed from the roots and never woken, it is kept only
        // as the template that SceneTransitionModel holds.
        var loadingScreen = Host.Asset(Make("LoadingScreen"));
        var panel = Make("Panel", loadingScreen).AddComponent<Image>();
        // The panel starts fully transparent, with alpha 0.
        panel.color = new Color(0f, 0f, 0f, 0f);
        var transition = Add<SceneTransitionModel>(Make("SceneTransitionModel", models), ("loadingScreenTemplate",
            Add<LoadingScreen>(loadingScreen, ("loadingScreenPanel", panel), ("fadeTime", 0.5f), ("loadingScreenDelayTime", 0.5f))));
        Add<ModelsModel>(models, ("models", new List<Model> { players, minigames, transition }));

        Add<InputManager>(Make("InputManager"));
        // The player object is likewise a prefab; PlayerInputManager copies it for each joining
        // player, so only the copies wake.
        var player = Host.Asset(Make("Player"));
        player.AddComponent<PlayerInput>();
        player.AddComponent<SimpleMultiplayerPlayer>();
        // playerPrefab is a property, so it is set directly rather than through Host.Set, which
        // only finds fields.
        Make("PlayerInputManager").AddComponent<PlayerInputManager>().playerPrefab = player;

        var nameSelectors = new List<NameSelector>();
        // Four join slots, indices 0 to 3; slots 2 and 3 are upside down.
        for (var i = 0; i < 4; i++)
        {
            var panelObject = Make("PressToJoinPanel " + i);
            // Each NameSelector starts inactive under its panel, and the host wakes only active
            // objects, so its Awake waits until it is switched on.
            var selector = Make("NameSelector " + i, panelObject, active: false);
            // LobbyController looks selectors up by player id, so this list must stay in
            // playerIndex order.
            nameSelectors.Add(Add<NameSelector>(selector, ("playerIndex", i), ("upsideDown", i >= 2),
                ("screenModel", Make("ScreenModel", selector)), ("screenModelUpsideDown", Make("ScreenModelUpsideDown", selector)),
                ("animator", selector.AddComponent<Animator>()), ("letterSelectors", Enumerable.Range(0, 3).Select(j => Letter(selector, j)).ToList()),
                ("audioSource", selector.AddComponent<AudioSource>()), ("readyAudioSource", selector.AddComponent<AudioSource>())));
            Add<PressToJoinPanel>(panelObject, ("playerIndex", i), ("promptImage", Make("Prompt", panelObject).AddComponent<RawImage>()),
                ("nameSelector", nameSelectors[i]));
        }

        Add<LobbyController>(Make("LobbyController"), ("nameSelectors", nameSelectors));
    }

    /// <summary>
    /// Each selector gets three letters, all starting at "A" and blinking every quarter second
    /// while active.
    /// </summary>
    private static LetterSelector Letter(GameObject selector, int index)
    {
        var letter = Text("Letter " + index, selector, "A");
        Add<Blinking>(letter.gameObject, ("interval", 0.25f));
        return Add<LetterSelector>(letter.gameObject, ("letterText", letter), ("audioSource", letter.gameObject.AddComponent<AudioSource>()));
    }

    private static void BuildBottleShake()
    {
        var bottle = Host.Asset(Make("Bottle"));
        var body = Make("BottleBody", bottle);
        // The bottle is a prefab used only as the template; the controller gets it together with
        // four containers and a ten-step game timer.
        BuildMinigame<BottleShakeGameController>(
            ("bottleTemplate", Add<Bottle>(bottle, ("overflowTransform", Make("Overflow", bottle)), ("bottleTransform", body.transform),
                ("minBubbleSize", 0.2f), ("maxBubbleSize", 1f), ("bubbleRenderer", Make("Bubble", body).AddComponent<Renderer>()),
                ("inflationRate", 0.25f), ("deflationRate", 0.05f), ("maxMoveDistance", 1f), ("labelRenderer", Make("Label", body).AddComponent<Renderer>()),
                ("shakeCount", 2), ("shakeDuration", 0.2f), ("bubbleInflateTime", 0.5f), ("outImage", Make("OutImage", bottle, active: false)))),
            ("bottleContainers", Containers("BottleContainer")),
            ("gameTimer", CountDown("GameTimer", Enumerable.Range(1, 10).Reverse().Select(n => n.ToString()).ToArray())));
    }

    private static void BuildButtonMashing()
    {
        var can = Host.Asset(Make("SprayCan"));
        var body = Make("Can", can);
        var bubble = Make("Bubble", can);
        BuildMinigame<ButtonMashingGameController>(
            ("sprayCanTemplate", Add<SprayCan>(can, ("bubbleTransform", bubble.transform), ("canTransform", body.transform),
                ("minBubbleSize", 1f), ("maxBubbleSize", 3f), ("inflationRate", 20f), ("deflationRate", 5f),
                ("shakeCount", 2), ("shakeRotateDuration", 0.2f), ("shakeAngle", 15f), ("bubbleInflateTime", 0.5f),
                ("bubblePopImage", Make("BubblePopImage", can, active: false)), ("bubblePopShowDuration", 0.5f),
                ("BubbleRenderer", bubble.AddComponent<Renderer>()), ("LabelRenderer", Make("Label", body).AddComponent<Renderer>()),
                ("audioSource", can.AddComponent<AudioSource>()))),
            ("sprayCanContainers", Containers("SprayCanContainer")));
    }

    /// <summary>
    /// Puts a T component on an object named after the type, with the caller's fields followed by
    /// the four that every minigame shares, and adds a camera.
    /// </summary>
    private static void BuildMinigame<T>(params (string field, object value)[] fields) where T : Component
    {
        // Fields are set in order, so a name given both by the caller and here ends up with the
        // value listed here.
        Add<T>(Make(typeof(T).Name), fields.Concat(new (string, object)[]
        {
            ("gameCountDownTimer", CountDown("CountDown", "3", "2", "1", "GO!")),
            ("leaderBoard", LeaderBoard()),
            ("scoreSaver", Make("ScoreSaver").AddComponent<ScoreSaver>()),
            ("explanationPanel", Make("ExplanationPanel", active: false)),
        }).ToArray());
        Make("Camera").AddComponent<Camera>();
    }

    /// <summary>
    /// Makes one inactive text object per count, named after that count and showing it;
    /// CountDown("CountDown", "3", "2", "1", "GO!") gives four.
    /// </summary>
    private static GameCountDownTimer CountDown(string name, params string[] counts)
    {
        var timer = Make(name);
        return Add<GameCountDownTimer>(timer, ("timeCounts", counts.Select(count => Text(count, timer, count, active: false).gameObject).ToList()),
            ("audioSource", timer.AddComponent<AudioSource>()));
    }

    /// <summary>
    /// Four scoreboards sit under one board, each with a display label that starts empty; the
    /// board's hidden and visible y positions are -5 and 0, with a 0.5 s fade-in.
    /// </summary>
    private static LeaderBoard LeaderBoard()
    {
        var board = Make("LeaderBoard");
        var containers = Enumerable.Range(0, 4).Select(i => Make("Scoreboard " + i, board)).ToList();
        var displays = containers.Select((container, i) => Text("Display " + i, container, ""))
            .Select(label => Add<LeaderBoardDisplay>(label.gameObject, ("textLabel", label))).ToList();
        return Add<LeaderBoard>(board, ("displays", displays), ("scoreboardContainers", containers.Select(c => c.transform).ToList()),
            ("hiddenYPosition", -5f), ("visibleYPosition", 0f), ("fadeInDuration", 0.5f));
    }

    /// <summary>
    /// The four score labels are roots, one per playerId 0 to 3, each starting empty.
    /// </summary>
    private static void BuildScoreScene()
    {
        for (var i = 0; i < 4; i++)
        {
            var score = Text("Score " + i, null, "");
            Add<DisplayScore>(score.gameObject, ("playerId", i), ("text", score));
        }

        // The score bubble prefab carries a one-second Timer; ScoreSceneController copies it for
        // each joined player into the container of that player's id.
        var bubble = Host.Asset(Make("ScoreBubble"));
        bubble.AddComponent<Rigidbody>();
        Add<Timer>(bubble, ("seconds", 1f));
        bubble.AddComponent<Animator>();
        var scoreBubble = Add<RisingScoreBubble>(bubble, ("bubble", Make("Bubble", bubble).AddComponent<Renderer>()),
            ("popImageCanvas", Make("PopImage", bubble).AddComponent<Canvas>()), ("floatForce", bubble.AddComponent<ConstantForce>()));
        // The 3 s nextMinigameDelay is counted from the controller's Start, set against the
        // bubble's 1 s Timer.
        Add<ScoreSceneController>(Make("ScoreSceneController"), ("scoreBubbleTemplate", scoreBubble),
            ("scoreBubbleContainers", Containers("ScoreBubbleContainer")), ("nextMinigameDelay", 3f));
        Make("Camera").AddComponent<Camera>();
    }

    /// <summary>
    /// ScoreSceneController indexes its list by player id, so entry i, named with suffix i, belongs
    /// to player i.
    /// </summary>
    private static List<Transform> Containers(string name)
    {
        return Enumerable.Range(0, 4).Select(i => Make(name + " " + i).transform).ToList();
    }

    /// <summary>
    /// The parent is set before SetActive, so active: false leaves the object switched off within
    /// that parent.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }

        go.SetActive(active);
        return go;
    }

    private static TextMeshProUGUI Text(string name, GameObject parent, string text, bool active = true)
    {
        var label = Make(name, parent, active).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Sets each named field by reflection through Host.Set, which throws MissingFieldException if
    /// neither the component's type nor any base type declares it; the component is returned so it
    /// can serve as another field's value.
    /// </summary>
    private static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        var component = go.AddComponent<T>();
        foreach (var (field, value) in fields)
        {
            Host.Set(component, field, value);
        }

        return component;
    }
}
