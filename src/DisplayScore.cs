/*
 * Shows one player's running score in a text field: the current value at Start, then each new
 * total from ScoreChange.
 */
using TMPro;
using UnityEngine;

public class DisplayScore : MonoBehaviour
{
    [SerializeField] private int playerId;
    [SerializeField] private TMP_Text text;

    private void Start()
    {
        var playerModel = ModelsModel.Instance.GetModel<PlayersModel>().GetPlayerModel(playerId);

        // No player has this id, for example a slot beyond the current player count, so the text
        // is left as it is.
        if (playerModel == null)
        {
            return;
        }

        playerModel.ScoreChange += OnScoreChange;

        OnScoreChange(playerModel.Score);
    }

    private void OnDestroy()
    {
        // Looks the player up again to unsubscribe, so the model's event keeps no handler for a
        // destroyed object.
        var playerModel = ModelsModel.Instance.GetModel<PlayersModel>().GetPlayerModel(playerId);

        if (playerModel == null)
        {
            return;
        }

        playerModel.ScoreChange -= OnScoreChange;
    }

    private void OnScoreChange(int score)
    {
        text.text = score.ToString();
    }
}
