/*
 * Holds one player's id, name, input, total score and last minigame score.
 */
using System;
using UnityEngine.InputSystem;

public class PlayerModel
{
    public int Id { get; private set; }
    public string PlayerName { get; set; }
    public int Score { get; set; }
    public int LastMinigameScore { get; set; }
    public PlayerInput Input { get; set; }

    public void Init(int id)
    {
        Id = id;
        PlayerName = "";
        Score = 0;
    }

    /// <summary>
    /// Only records the value; the total and ScoreChange are left unchanged.
    /// </summary>
    public void AddScoreFromMinigame(int score)
    {
        LastMinigameScore = score;
    }

    /// <summary>
    /// ScoreChange receives the new total, not the amount added.
    /// </summary>
    public void AddScore(int score)
    {
        Score += score;
        ScoreChange?.Invoke(Score);
    }

    public event Action<int> ScoreChange;
}
