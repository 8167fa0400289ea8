using System;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Gives each joined player a PlayerModel and raises OnPlayerAction for that player's actions with
/// the model's id. It and the players' objects persist across loads, so the pads reach the minigames.
/// </summary>
public class InputManager : MonoBehaviour
{
    public static InputManager Instance { get; private set; }

    public event Action<PlayerInput, int, InputAction.CallbackContext> OnPlayerAction;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);
    }

    private void Start()
    {
        PlayerInputManager.instance.onPlayerJoined += OnPlayerJoined;
    }

    private void OnPlayerJoined(PlayerInput playerInput)
    {
        var playerModel = ModelsModel.Instance.GetModel<PlayersModel>().AddPlayerModel();
        playerModel.Input = playerInput;
        DontDestroyOnLoad(playerInput);
        playerInput.onActionTriggered += context => OnPlayerAction?.Invoke(playerInput, playerModel.Id, context);
    }
}
