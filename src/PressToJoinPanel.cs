/*
 * Turns on the name selector when the matching player joins through PlayerInputManager, and hides
 * the join prompt when that player presses A. Both handlers ignore events for any other
 * playerIndex, and releases of A are only logged.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.UI;

public class PressToJoinPanel : MonoBehaviour
{
    [SerializeField] private int playerIndex;
    [SerializeField] private ButtonControl joinButton;
    [SerializeField] private RawImage promptImage;

    [SerializeField] private NameSelector nameSelector;

    private void Start()
    {
        PlayerInputManager.instance.onPlayerJoined += OnPlayerJoined;
        InputManager.Instance.OnPlayerAction += OnPlayerAction;
    }

    private void OnDestroy()
    {
        InputManager.Instance.OnPlayerAction -= OnPlayerAction;
    }

    private void OnPlayerAction(PlayerInput source, int playerId, InputAction.CallbackContext context)
    {
        if (playerId != playerIndex)
        {
            return;
        }

        // Only the started and canceled phases of A are acted on; other phases and other actions
        // fall through with no effect.
        if (context.action == InputActions.GetAction(InputActions.Action.Button_A, source))
        {
            if (context.started)
            {
                Debug.Log($"A pressed from player {playerId}");
                OnAPressed();
            }

            if (context.canceled)
            {
                Debug.Log($"A released from player {playerId}");
            }
        }
    }
    
    
    private void OnPlayerJoined(PlayerInput playerInput)
    {
        // The index PlayerInput assigns on joining must equal the serialized playerIndex for this
        // panel to respond.
        if (playerInput.playerIndex != playerIndex)
        {
            return;
        }

        nameSelector.gameObject.SetActive(true);
    }

    private void OnAPressed()
    {
        promptImage.gameObject.SetActive(false);
    }
}
