using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends up a bubble per joined player that carries the last minigame's points into the score,
/// then moves on to the least-played minigame.
/// </summary>
public class ScoreSceneController : MonoBehaviour
{
    [SerializeField] private RisingScoreBubble scoreBubbleTemplate;
    [SerializeField] private List<Transform> scoreBubbleContainers;
    [SerializeField] private float nextMinigameDelay;

    private void Start()
    {
        var playersModel = ModelsModel.Instance.GetModel<PlayersModel>();
        foreach (var playerId in playersModel.PlayerIds)
        {
            var scoreBubble = Instantiate(scoreBubbleTemplate, scoreBubbleContainers[playerId]);
            scoreBubble.Init(playerId, playersModel.GetPlayerModel(playerId).LastMinigameScore);
        }

        StartCoroutine(NextMinigameRoutine());
    }

    private IEnumerator NextMinigameRoutine()
    {
        // The delay must be longer than the bubbles take to pop.
        yield return new WaitForSeconds(nextMinigameDelay);
        var minigame = ModelsModel.Instance.GetModel<MinigamesModel>().GetRandomLeastPlayedMinigame();
        ModelsModel.Instance.GetModel<SceneTransitionModel>().TransitionToScene(minigame);
    }
}
