using UnityEngine.InputSystem;

/// <summary>
/// The names of the actions in the players' input actions asset.
/// </summary>
public static class InputActions
{
    public enum Action
    {
        Move,
        Button_A,
        StickUp,
        StickDown,
        StickLeft,
        StickRight
    }

    public static InputAction GetAction(Action action, PlayerInput playerInput)
    {
        return playerInput.actions[action.ToString()];
    }
}
