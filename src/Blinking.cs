using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// While active, turns the text on this object off and on every interval; inactive, it shows steadily.
/// </summary>
public class Blinking : MonoBehaviour
{
    [SerializeField] private float interval;

    private Coroutine blinkRoutine;

    public void SetActive(bool isActive)
    {
        if (blinkRoutine != null)
        {
            StopCoroutine(blinkRoutine);
        }

        GetComponent<TMP_Text>().enabled = true;
        blinkRoutine = isActive ? StartCoroutine(BlinkRoutine()) : null;
    }

    private IEnumerator BlinkRoutine()
    {
        var text = GetComponent<TMP_Text>();
        while (true)
        {
            yield return new WaitForSeconds(interval);
            text.enabled = !text.enabled;
        }
    }
}
