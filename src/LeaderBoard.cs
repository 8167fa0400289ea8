/*
 * Places rank labels on per-player displays and slides scoreboard containers between two local
 * heights. Init drops every container to hiddenYPosition. SetDisplayRanking writes "1st" to "4th"
 * onto the displays. ShowScoreBoardRoutine is a coroutine that raises the containers to
 * visibleYPosition over fadeInDuration. The player count comes from PlayersModel through
 * ModelsModel. With two players, both methods shift list indexes by one, so the first display and
 * container are skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class LeaderBoard : MonoBehaviour
{
    [SerializeField] private List<LeaderBoardDisplay> displays;
    [FormerlySerializedAs("floors")] [SerializeField] private List<Transform> scoreboardContainers;

    /// <summary>
    /// These are local y values; only y is changed on each container, and x and z are kept.
    /// </summary>
    [SerializeField] private float hiddenYPosition;
    [SerializeField] private float visibleYPosition;
    [SerializeField] private float fadeInDuration;

    public void Init()
    {
        foreach (var board in scoreboardContainers)
        {
            var pos = board.localPosition;
            pos.y = hiddenYPosition;
            board.localPosition = pos;
        }
    }

    /// <summary>
    /// ranking[i] is the player index in place i, and it needs at least PlayerCount entries. For
    /// example, with two players and ranking {1, 0}, startIndex is 1, so displays[2] gets "1st" and
    /// displays[1] gets "2nd".
    /// </summary>
    public void SetDisplayRanking(List<int> ranking)
    {
        string GetRankText(int placeIndex)
        {
            switch (placeIndex)
            {
                case FIRST_PLACE: return FIRST_PLACE_TEXT;
                case SECOND_PLACE: return SECOND_PLACE_TEXT;
                case THIRD_PLACE: return THIRD_PLACE_TEXT;
                case FOURTH_PLACE: return FOURTH_PLACE_TEXT;
                // Any place beyond fourth shows "0".
                default: return ERROR_PLACE_TEXT;
            }
        }

        var playersModel = ModelsModel.Instance.GetModel<PlayersModel>();
        var startIndex = playersModel.PlayerCount == TWO_PLAYERS ? ONE : ZERO;

        for (var i = ZERO; i < playersModel.PlayerCount; i++)
        {
            var playerIndex = ranking[i];

            displays[startIndex + playerIndex].DisplayText(GetRankText(i));
        }
    }

    public IEnumerator ShowScoreBoardRoutine(bool dynamic = true)
    {
        var playersModel = ModelsModel.Instance.GetModel<PlayersModel>();
        // Passing dynamic as false keeps two players on the first two containers; the default
        // applies the same one-slot shift as SetDisplayRanking.
        var startIndex = (dynamic && playersModel.PlayerCount == TWO_PLAYERS) ? ONE : ZERO;
        var timer = 0f;
        while (timer < fadeInDuration)
        {
            for (var i = ZERO; i < playersModel.PlayerCount; i++)
            {
                var board = scoreboardContainers[startIndex + i];
                var pos = board.localPosition;
                // For example, with fadeInDuration 0.5 and timer 0.25, y sits halfway between the
                // hidden and visible heights.
                pos.y = Mathf.Lerp(hiddenYPosition, visibleYPosition, timer / fadeInDuration);
                board.localPosition = pos;
            }

            timer += Time.deltaTime;
            yield return null;
        }

        // The loop ends just short of the visible height, so it is set exactly here; a zero
        // fadeInDuration jumps straight to it.
        for (var i = ZERO; i < playersModel.PlayerCount; i++)
        {
            var board = scoreboardContainers[startIndex + i];
            var pos = board.localPosition;
            pos.y = visibleYPosition;
            board.localPosition = pos;
        }
    }

    #region Constants

    private const int ZERO = 0;
    private const int ONE = 1;
    private const int TWO_PLAYERS = 2;

    private const int FIRST_PLACE = 0;
    private const int SECOND_PLACE = 1;
    private const int THIRD_PLACE = 2;
    private const int FOURTH_PLACE = 3;


    private const string FIRST_PLACE_TEXT = "1st";
    private const string SECOND_PLACE_TEXT = "2nd";
    private const string THIRD_PLACE_TEXT = "3rd";
    private const string FOURTH_PLACE_TEXT = "4th";
    private const string ERROR_PLACE_TEXT = "0";

    #endregion
}
