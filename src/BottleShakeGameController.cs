/*
 * Runs the bottle-shaking minigame. Awake spawns one Bottle per player. At Start an explanation
 * panel shows for five seconds, then every bottle plays its intro, and the first bottle's
 * completion starts the countdown. When the countdown ends, move input is routed to each player's
 * bottle and the game timer starts. The round ends when that timer completes, or when every bottle
 * has overflowed and the timer is told to finish; the controller then builds and submits the
 * ranking, shows the leaderboard and moves to the score scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public class BottleShakeGameController : MonoBehaviour
{
    [SerializeField] private Bottle bottleTemplate;
    [SerializeField] private List<Transform> bottleContainers;
    [SerializeField] private GameCountDownTimer gameCountDownTimer;
    [SerializeField] private LeaderBoard leaderBoard;
    [SerializeField] private GameCountDownTimer gameTimer;
    [SerializeField] private ScoreSaver scoreSaver;
    [SerializeField] private GameObject explanationPanel;

    private List<Bottle> bottleInstances;
    private List<int> playerRanking;
    /// <summary>
    /// Player ids in the order their bottles overflowed.
    /// </summary>
    private List<int> ejectedPlayers;

    private void Awake()
    {
        PrepareGame();
    }

    private void Start()
    {
        StartCoroutine(StartSequence());
    }

    private void PrepareGame()
    {
        bottleInstances = new List<Bottle>();
        playerRanking = new List<int>();
        ejectedPlayers = new List<int>();

        var model = ModelsModel.Instance.GetModel<PlayersModel>();
        // Two players use containers 1 and 2; any other count starts at container 0, so four
        // players fill 0 to 3. The list needs at least containerI + PlayerCount entries.
        int containerI = model.PlayerCount == 2 ? 1 : 0;
        for (int i = 0; i < model.PlayerCount; i++)
        {
            var bottleInstance = Instantiate(bottleTemplate, bottleContainers[containerI + i]);
            // Bottle list index equals player id, which HandleOnPlayerAction relies on.
            bottleInstance.Init(i);
            bottleInstance.OnBottleFlowedOver += HandleBottleFlowedOver;
            bottleInstances.Add(bottleInstance);
        }

        leaderBoard.Init();
        gameCountDownTimer.OnTimerComplete += HandleGameCountDownComplete;
        gameTimer.OnTimerComplete += HandleGameTimerComplete;
    }

    private IEnumerator StartSequence()
    {
        explanationPanel.SetActive(true);
        yield return new WaitForSeconds(5f);
        explanationPanel.SetActive(false);

        bool first = true;
        foreach (var bottle in bottleInstances)
        {
            if (first)
            {
                // One countdown start is enough, so only the first bottle gets a callback; the
                // others run their intros alongside it.
                bottle.StartStartSequenceRoutine(() => gameCountDownTimer.StartTimer());
                first = false;
            }
            else
            {
                bottle.StartStartSequenceRoutine(null);
            }
        }
    }
    private IEnumerator FinishGameRoutine()
    {
        // Input is detached so no late move changes a level after the ranking was built.
        InputManager.Instance.OnPlayerAction -= HandleOnPlayerAction;

        foreach (var bottle in bottleInstances)
        {
            // Stopping the drains keeps the final levels on screen while the leaderboard shows.
            bottle.StopDeflation();
        }

        yield return new WaitForSeconds(1f);
        yield return StartCoroutine(ShowScoreBoardRoutine());
        yield return new WaitForSeconds(3);
        ModelsModel.Instance.GetModel<SceneTransitionModel>().TransitionToScoreOverviewScene();
    }

    private IEnumerator ShowScoreBoardRoutine()
    {
        leaderBoard.SetDisplayRanking(playerRanking);
        yield return StartCoroutine(leaderBoard.ShowScoreBoardRoutine());
    }

    private void HandleGameCountDownComplete()
    {
        InputManager.Instance.OnPlayerAction += HandleOnPlayerAction;
        gameTimer.StartTimer();
    }

    private void HandleOnPlayerAction(PlayerInput source, int playerId, InputAction.CallbackContext context)
    {
        // Indexes by player id, so ids must run 0 to PlayerCount-1.
        var bottle = bottleInstances[playerId];
        if (bottle.FlowedOver)
        {
            return;
        }
        // Only the Move action counts; other actions from the same player are ignored.
        if (context.action == InputActions.GetAction(InputActions.Action.Move, source))
        {
            var move = context.ReadValue<Vector2>();
            bottle.MoveBottle(move);
        }
    }

    /// <summary>
    /// Ranks surviving bottles by fill level, highest first, then appends overflowed players from
    /// the last to overflow back to the first. Example: player 2 overflows, then player 0;
    /// survivors 3 at 0.8 and 1 at 0.6 give the ranking [3, 1, 0, 2].
    /// </summary>
    private void HandleGameTimerComplete()
    {
        playerRanking = bottleInstances.Where(x => !x.FlowedOver)
            .OrderByDescending(x => x.InflationAmount)
            .Select(x => x.Id)
            .ToList();

        ejectedPlayers.Reverse();
        playerRanking.AddRange(ejectedPlayers);

        StartCoroutine(FinishGameRoutine());
        scoreSaver.SubmitScore(playerRanking);
    }    

    /// <summary>
    /// Records overflow order. Once every player has overflowed, it tells the game timer to finish
    /// instead of waiting out its time.
    /// </summary>
    private void HandleBottleFlowedOver(int playerId)
    {
        ejectedPlayers.Add(playerId);

        var model = ModelsModel.Instance.GetModel<PlayersModel>();

        if (ejectedPlayers.Count == model.PlayerCount)
        {
            gameTimer.Finish();
        }
    }
}
