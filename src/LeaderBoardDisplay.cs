/*
 * Sets the text of one TextMeshPro label.
 */
using TMPro;
using UnityEngine;

public class LeaderBoardDisplay : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textLabel;

    public void DisplayText(string text)
    {
        textLabel.text = text;
    }
}
