/*
 * Runs the button-mashing minigame. Awake spawns one SprayCan per player. At Start an explanation
 * panel shows for five seconds, then every can plays its intro, and the first can's completion
 * starts the countdown. After the countdown, each fresh A press inflates that player's can. There
 * is no game timer: the round ends once every bubble has popped, and the ranking is the popping
 * order. The ranking is then submitted, shown on the leaderboard and followed by the score scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public class ButtonMashingGameController : MonoBehaviour
{
    [SerializeField] private SprayCan sprayCanTemplate;
    [SerializeField] private List<Transform> sprayCanContainers;
    [SerializeField] private GameCountDownTimer gameCountDownTimer;
    [SerializeField] private LeaderBoard leaderBoard;
    [SerializeField] private ScoreSaver scoreSaver;
    [SerializeField] private GameObject explanationPanel;

    private List<SprayCan> sprayCanInstances;
    private List<int> playerRanking;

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
        sprayCanInstances = new List<SprayCan>();
        playerRanking = new List<int>();

        var model = ModelsModel.Instance.GetModel<PlayersModel>();
        // Two players use containers 1 and 2; any other count starts at container 0.
        int containerI = model.PlayerCount == 2 ? 1 : 0;
        for (int i = 0; i < model.PlayerCount; i++)
        {
            var canInstance = Instantiate(sprayCanTemplate, sprayCanContainers[containerI + i]);
            canInstance.Init(i);
            canInstance.OnBubblePopped += HandleBubblePopped;
            sprayCanInstances.Add(canInstance);
        }

        leaderBoard.Init();
        gameCountDownTimer.OnTimerComplete += HandleGameCountDownComplete;
    }

    private void FinishGame()
    {
        StartCoroutine(FinishGameRoutine());
        scoreSaver.SubmitScore(playerRanking);
    }

    private IEnumerator StartSequence()
    {
        explanationPanel.SetActive(true);
        yield return new WaitForSeconds(5f);
        explanationPanel.SetActive(false);

        bool first = true;
        foreach (var canInstance in sprayCanInstances)
        {
            if (first)
            {
                canInstance.StartStartSequenceRoutine(() => gameCountDownTimer.StartTimer());
                first = false;
            }
            else
            {
                canInstance.StartStartSequenceRoutine(null);
            }
        }
    }

    private IEnumerator FinishGameRoutine()
    {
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
        // Input reaches the cans only from here on, so presses during the intros and countdown are
        // not seen.
        InputManager.Instance.OnPlayerAction += HandleOnPlayerAction;

    }

    private void HandleOnPlayerAction(PlayerInput source, int playerId, InputAction.CallbackContext context)
    {
        var can = sprayCanInstances[playerId];
        if (can.BubblePopped)
        {
            return;
        }
        // context.started fires once per press, so holding the button does not repeat; each press
        // is one inflation step.
        if (context.action == InputActions.GetAction(InputActions.Action.Button_A, source) && context.started)
        {
            can.Inflate();
        }
    }

    private void HandleBubblePopped(int id)
    {
        // The ranking grows in popping order; BubblePopped blocks a second pop, so no id is added
        // twice.
        playerRanking.Add(id);

        if (sprayCanInstances.All(x => x.BubblePopped))
        {
            // Input is detached before finishing so no further presses reach the cans.
            InputManager.Instance.OnPlayerAction -= HandleOnPlayerAction;
            FinishGame();
        }
    }
}
