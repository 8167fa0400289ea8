using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Raises Timeout once, the given number of seconds after it starts.
/// </summary>
public class Timer : MonoBehaviour
{
    public event Action Timeout;

    [SerializeField] private float seconds;

    private void Start()
    {
        StartCoroutine(TimeoutRoutine());
    }

    private IEnumerator TimeoutRoutine()
    {
        yield return new WaitForSeconds(seconds);
        Timeout?.Invoke();
    }
}
