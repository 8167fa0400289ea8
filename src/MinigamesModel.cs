/*
 * Picks the next minigame scene at random among those played least, and counts each pick.
 */
using System.Collections.Generic;
using UnityEngine;

public class MinigamesModel : Model
{
    [SerializeField] private List<string> minigameScenes;
    [SerializeField] private Dictionary<string, int> minigamePlayCounts = new Dictionary<string, int>();

    public string GetRandomLeastPlayedMinigame()
    {
        if (minigamePlayCounts == null)
        {
            return minigameScenes[Random.Range(0, minigameScenes.Count)];
        }

        // Only counts below 100 can lower the minimum; if every count is above 100, none qualify
        // and the full scene list is used.
        int minCount = 100;

        foreach (var kvp in minigamePlayCounts)
        {
            if (kvp.Value < minCount)
            {
                minCount = kvp.Value;
            }
        }

        var possibleScenes = new List<string>();

        foreach (var kvp in minigamePlayCounts)
        {
            if (kvp.Value <= minCount)
            {
                possibleScenes.Add(kvp.Key);
            }
        }

        if (possibleScenes.Count == 0)
        {
            possibleScenes = new List<string>(minigameScenes);
        }

        // Example: counts A=2, B=1, C=1 give a minimum of 1, so B or C is returned and its count
        // becomes 2.
        var minigameToPlay = possibleScenes[Random.Range(0, possibleScenes.Count)];

        if (!minigamePlayCounts.ContainsKey(minigameToPlay))
        {
            minigamePlayCounts.Add(minigameToPlay, 0);
        }

        minigamePlayCounts[minigameToPlay] = minigamePlayCounts[minigameToPlay] + 1;

        return minigameToPlay;
    }

    /// <summary>
    /// Seeds a zero count for each listed scene so every scene is a candidate from the start.
    /// </summary>
    public override void Init()
    {
        foreach (var minigameScene in minigameScenes)
        {
            if (!minigamePlayCounts.ContainsKey(minigameScene))
            {
                minigamePlayCounts.Add(minigameScene, 0);
            }
        }
    }
}
