/*
 * A single letter slot that steps its label through uppercase letters, wrapping from A to Z in
 * both directions. Each step plays a sound and turns on blinking through an optional Blinking
 * component. GetLetter reads the first character of the label.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class LetterSelector : MonoBehaviour
{
    [SerializeField] private TMP_Text letterText;
    [SerializeField] private AudioSource audioSource;

    public char NextLetter(bool reverseDir = false)
    {
        audioSource.Play();
        var letterChar = letterText.text.FirstOrDefault();
        var nextLetter = GetNextLetter(letterChar, reverseDir);
        letterText.text = nextLetter.ToString();
        SetBlinking(true);
        return nextLetter;
    }

    public char GetLetter()
    {
        return letterText.text.FirstOrDefault();
    }

    public void SetBlinking(bool isBlinking)
    {
        var blinking = letterText.GetComponent<Blinking>();
        if (!blinking)
        {
            return;
        }

        blinking.SetActive(isBlinking);
    }

    private char GetNextLetter(char letter, bool reverseDir = false)
    {
        // Empty text reads as '\0', and it resets to 'A' in either direction, as does any
        // character that is not an uppercase letter.
        if (!char.IsLetter(letter) || !char.IsUpper(letter))
        {
            return INITIAL_LETTER;
        }

        if (letter == LAST_LETTER && reverseDir == false)
        {
            return INITIAL_LETTER;
        }

        if (letter == INITIAL_LETTER && reverseDir == true)
        {
            return LAST_LETTER;
        }

        // For example, 'C' becomes 'D' going forward and 'B' going in reverse.
        var modifier = reverseDir ? -1 : NUMBER_ONE;
        return (char)(letter + modifier);
    }

    #region Constants

    private const char INITIAL_LETTER = 'A';
    private const char LAST_LETTER = 'Z';
    private const int NUMBER_ONE = 1;

    #endregion
}
