/*
 * Registers players with increasing ids and supplies their models and colours.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayersModel : Model
{
    [SerializeField] private List<Color> playerColors;

    public int PlayerCount => playerModels.Count;
    public List<int> PlayerIds => playerModels.Select(x => x.Key).ToList();

    /// <summary>
    /// Created in Init, which must run before any other member is used.
    /// </summary>
    private Dictionary<int, PlayerModel> playerModels;
    public override void Init()
    {
        playerModels = new Dictionary<int, PlayerModel>();
    }
    public PlayerModel AddPlayerModel()
    {
        var playerModel = new PlayerModel();
        playerModel.Init(GetNewPlayerId());
        playerModels.Add(playerModel.Id, playerModel);
        return playerModel;
    }

    public PlayerModel GetPlayerModel(int id)
    {
        if (!playerModels.ContainsKey(id))
        {
            return null;
        }
        return playerModels[id];
    }

    /// <summary>
    /// The colour list is indexed by id, so it needs more entries than the highest id.
    /// </summary>
    public Color GetPlayerColor(int id)
    {
        return playerColors[id];
    }

    /// <summary>
    /// Returns one above the largest id in use, giving 0, 1, 2 as players are added.
    /// </summary>
    private int GetNewPlayerId()
    {
        if (playerModels.Count == 0)
        {
            return 0;
        }

        return playerModels.Max(x => x.Key) + 1;
    }
}
