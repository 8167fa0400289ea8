/*
 * Lets one player spell a name across a row of LetterSelector slots. Start subscribes to
 * InputManager actions, shows the upright or upside-down model with its matching animation, and
 * highlights the first slot. Input is filtered by playerIndex: stick up and down change the active
 * letter, left and right move the cursor, and A toggles ready. Becoming ready clears the highlight
 * and writes the joined letters to the player's PlayerName. OnReadyChange fires on every toggle
 * and once at Start.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.InputSystem;

public class NameSelector : MonoBehaviour
{
    public event Action OnReadyChange;

    [SerializeField] private int playerIndex;

    [SerializeField] private bool upsideDown;

    [SerializeField] private GameObject screenModel;
    [SerializeField] private GameObject screenModelUpsideDown;
    [SerializeField] private Animator animator;

    [SerializeField] private List<LetterSelector> letterSelectors;

    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioSource readyAudioSource;

    public int activeLetterIndex;
    public bool isReady;

    private void Start()
    {
        InputManager.Instance.OnPlayerAction += OnPlayerAction;

        screenModel.SetActive(!upsideDown);
        screenModelUpsideDown.SetActive(upsideDown);
        var animName = upsideDown ? "NameSelectorSlideUpsidedown" : "NameSelectorSlide";
        animator.Play(animName);
        audioSource.Play();
        SetActiveLetter(0);
        
        // Invoked without a null check, so a listener must already be subscribed when Start runs;
        // it reports the initial not-ready state.
        OnReadyChange();
    }

    private void OnDestroy()
    {
        InputManager.Instance.OnPlayerAction -= OnPlayerAction;
    }

    public void NextLetter()
    {
        // Clamped, so moving right on the last slot stays there, and moving left on slot 0 stays
        // at 0.
        var newIndex = Mathf.Min(letterSelectors.Count - 1, activeLetterIndex + 1);
        SetActiveLetter(newIndex);
    }

    public void PreviousLetter()
    {
        var newIndex = Mathf.Max(0, activeLetterIndex - 1);
        SetActiveLetter(newIndex);
    }

    public void SetActiveLetter(int index)
    {
        // An index of -1, which is set while ready, fails this check, so nothing blinks until a
        // valid index is set again.
        if (IsValidIndex(activeLetterIndex))
        {
            letterSelectors[activeLetterIndex].SetBlinking(false);
        }

        activeLetterIndex = index;
        if (IsValidIndex(activeLetterIndex))
        {
            letterSelectors[activeLetterIndex].SetBlinking(true);
        }
    }

    private void OnPlayerAction(PlayerInput source, int playerId, InputAction.CallbackContext context)
    {
        if (playerId != playerIndex)
        {
            return;
        }

        // A is checked before the isReady gate, so a ready player can still press it to become
        // unready.
        if (context.started && context.action == InputActions.GetAction(InputActions.Action.Button_A, source))
        {
            OnReadyPressed();
            return;
        }

        if (isReady)
        {
            return;
        }

        if (context.started && context.action == InputActions.GetAction(InputActions.Action.StickUp, source))
        {
            OnStickUp();
            return;
        }

        if (context.started && context.action == InputActions.GetAction(InputActions.Action.StickDown, source))
        {
            OnStickDown();
            return;
        }

        if (context.started && context.action == InputActions.GetAction(InputActions.Action.StickLeft, source))
        {
            OnStickLeft();
            return;
        }

        if (context.started && context.action == InputActions.GetAction(InputActions.Action.StickRight, source))
        {
            OnStickRight();
            return;
        }
    }

    private void OnReadyPressed()
    {
        readyAudioSource.Play();
        isReady = !isReady;
        // Becoming unready puts the cursor back on the first slot.
        if (isReady == false)
        {
            SetActiveLetter(0);
        }

        if (isReady == true)
        {
            // -1 turns off blinking on every slot. The stick handlers are not reached while ready,
            // so this index never reaches the list.
            SetActiveLetter(-1);
            SaveName();
        }

        OnReadyChange();
    }

    private void SaveName()
    {
        // For example, slots showing A, B and C give "ABC"; a slot with empty text contributes
        // '\0'.
        var stringBuilder = new StringBuilder();
        foreach (var letterSelector in letterSelectors)
        {
            stringBuilder.Append(letterSelector.GetLetter());
        }

        var name = stringBuilder.ToString();
        var playerModel = ModelsModel.Instance.GetModel<PlayersModel>()
            .GetPlayerModel(playerIndex);
        playerModel.PlayerName = name;
        Debug.Log("Name set: " + playerModel.PlayerName);
    }

    private void OnStickUp()
    {
        // Valid here because activeLetterIndex is only -1 while isReady, and the isReady check
        // returns before stick input arrives.
        var letterSelector = letterSelectors[activeLetterIndex];
        letterSelector.NextLetter();
    }

    private void OnStickDown()
    {
        var letterSelector = letterSelectors[activeLetterIndex];
        letterSelector.NextLetter(reverseDir: true);
    }

    private void OnStickLeft()
    {
        PreviousLetter();
    }

    private void OnStickRight()
    {
        NextLetter();
    }

    private bool IsValidIndex(int letterIndex)
    {
        return letterIndex >= 0 && letterIndex < letterSelectors.Count;
    }
}
