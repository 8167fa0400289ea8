using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the least-played minigame, once, when at least one player has joined and every joined
/// player's name selector is ready.
/// </summary>
public class LobbyController : MonoBehaviour
{
    [SerializeField] private List<NameSelector> nameSelectors;

    private bool minigameStarted;

    private void Awake()
    {
        // Subscribed before any selector starts, since NameSelector raises OnReadyChange in Start.
        foreach (var nameSelector in nameSelectors)
        {
            nameSelector.OnReadyChange += HandleReadyChange;
        }
    }

    private void HandleReadyChange()
    {
        var playersModel = ModelsModel.Instance.GetModel<PlayersModel>();
        if (minigameStarted || playersModel.PlayerCount == 0 || !playersModel.PlayerIds.All(id => nameSelectors[id].isReady))
        {
            return;
        }

        minigameStarted = true;
        var minigame = ModelsModel.Instance.GetModel<MinigamesModel>().GetRandomLeastPlayedMinigame();
        ModelsModel.Instance.GetModel<SceneTransitionModel>().TransitionToScene(minigame);
    }
}
