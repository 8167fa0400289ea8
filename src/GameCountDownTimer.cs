/*
 * Shows a countdown by turning on one object from timeCounts at a time, one second apart, and
 * turning off all the others. When the last object is reached, OnTimerComplete is raised and that
 * object is hidden a second later. StartTimer runs the countdown coroutine and plays the optional
 * sound. StopTimer stops it and hides everything. Finish skips straight to the last object, then
 * raises the event and schedules the hide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCountDownTimer : MonoBehaviour
{
    public event System.Action OnTimerComplete;

    [SerializeField] private List<GameObject> timeCounts;

    [SerializeField] private AudioSource audioSource;

    /// <summary>
    /// Set by StartTimer and not cleared elsewhere, so StopTimer and Finish can act on a coroutine
    /// that has already ended.
    /// </summary>
    private Coroutine timerRoutine;

    public void StartTimer()
    {
        timerRoutine = StartCoroutine(TimerRoutine());

        if (audioSource != null)
        {
            audioSource.Play();
        }
    }

    public void StopTimer()
    {
        if (timerRoutine == null)
        {
            return;
        }

        StopCoroutine(timerRoutine);

        foreach (var obj in timeCounts)
        {
            obj.SetActive(false);
        }
    }

    public void Finish()
    {
        if (timerRoutine != null)
        {
            StopCoroutine(timerRoutine);
        }

        foreach (var obj in timeCounts)
        {
            obj.SetActive(false);
        }

        // Shows the final entry as if the countdown had run out, which requires timeCounts to be
        // non-empty.
        timeCounts[timeCounts.Count - 1].SetActive(true);

        OnTimerComplete?.Invoke();
        StartCoroutine(HideTimerDelayed());
    }

    private IEnumerator TimerRoutine()
    {
        for (var i = 0; i < timeCounts.Count; i++)
        {
            foreach (var obj in timeCounts)
            {
                obj.SetActive(false);
            }

            timeCounts[i].SetActive(true);

            // There is no wait after the last entry, so with three entries the event fires about
            // two seconds after the start, not three.
            if (i < timeCounts.Count - 1)
            {
                yield return new WaitForSeconds(1f);
            }
        }

        OnTimerComplete?.Invoke();

        yield return HideTimerDelayed();
    }

    private IEnumerator HideTimerDelayed()
    {
        yield return new WaitForSeconds(1f);

        timeCounts[timeCounts.Count - 1].SetActive(false);
    }
}
