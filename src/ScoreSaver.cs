using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records a minigame's points: the player in place i (0 is first) gets ranking.Count - i.
/// </summary>
public class ScoreSaver : MonoBehaviour
{
    public void SubmitScore(List<int> ranking)
    {
        var playersModel = ModelsModel.Instance.GetModel<PlayersModel>();
        for (var i = 0; i < ranking.Count; i++)
        {
            playersModel.GetPlayerModel(ranking[i]).AddScoreFromMinigame(ranking.Count - i);
        }
    }
}
