/*
 * Drives one player's spray can. A scripted intro shakes the can, grows its bubble to
 * minBubbleSize and starts a drain. After that, each Inflate call plays a sound and adds
 * inflationRate to a fill level kept on a 0 to 100 scale. The bubble's scale follows that level
 * between minBubbleSize and maxBubbleSize, while the drain lowers it by deflationRate per second
 * down to zero. At 100 the bubble pops: the drain stops, the bubble hides, a pop image shows
 * briefly and OnBubblePopped fires with the can's id, once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SprayCan : MonoBehaviour
{
    public int Id { get; private set; }
    public bool BubblePopped { get; private set; }

    [SerializeField] private Transform bubbleTransform;
    [SerializeField] private Transform canTransform;
    [SerializeField] private float minBubbleSize;
    [SerializeField] private float maxBubbleSize;
    [SerializeField] private float inflationRate;
    [SerializeField] private float deflationRate;

    [Header("Intro Sequence")]
    [SerializeField] private int shakeCount;
    [SerializeField] private float shakeRotateDuration;
    [SerializeField] private float shakeAngle;
    [SerializeField] private float bubbleInflateTime;

    [Space][SerializeField] private GameObject bubblePopImage;
    [SerializeField] private float bubblePopShowDuration;

    [Space]
    [SerializeField] private Renderer BubbleRenderer;
    [SerializeField] private Renderer LabelRenderer;
    [SerializeField] private AudioSource audioSource;

    public event Action<int> OnBubblePopped;
    private Coroutine deflationRoutine;

    /// <summary>
    /// Fill level from 0 to 100; reaching 100 pops the bubble.
    /// </summary>
    private float inflationAmount;
    public void Init(int id)
    {
        Id = id;
        ToggleBubble(false);
        inflationAmount = 0;
        var startRotation = canTransform.localRotation;
        // The can keeps a -45 degree yaw; the shake changes only z, and every rotation write
        // repeats this yaw.
        startRotation.eulerAngles = new Vector3(0f, -45f, 0f);
        canTransform.localRotation = startRotation;
        var color = ModelsModel.Instance.GetModel<PlayersModel>().GetPlayerColor(id);
        SetColor(color);
    }

    public void StartStartSequenceRoutine(Action onComplete)
    {
        StartCoroutine(PrepareSprayCanRoutine(onComplete));
    }

    /// <summary>
    /// Each call is one fixed step, not scaled by time; the controller calls it once per button
    /// press.
    /// </summary>
    public void Inflate()
    {
        if (BubblePopped)
        {
            return;
        }

        audioSource.Play();

        // Example: inflationRate 10 with no drain needs ten presses from zero to pop.
        inflationAmount += inflationRate;

        UpdateBubbleSize();

        if (inflationAmount >= 100f)
        {
            // deflationRoutine only exists once the intro ends; input is wired after the
            // countdown, so it is set by then.
            StopCoroutine(deflationRoutine);
            ToggleBubble(false);
            StartCoroutine(ShowBubblePopSpriteRoutine());
            // Setting this blocks further Inflate calls, and the controller checks it to know when
            // all cans have popped.
            BubblePopped = true;
            OnBubblePopped?.Invoke(Id);
        }
    }

    private void ToggleBubble(bool visible)
    {
        bubbleTransform.gameObject.SetActive(visible);
    }
    private IEnumerator PrepareSprayCanRoutine(Action onComplete)
    {
        // The bubble starts visible but at zero scale so ShowBubbleRoutine can grow it.
        ToggleBubble(true);
        bubbleTransform.localScale = Vector3.zero;
        yield return StartCoroutine(ShakeCanRoutine());
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(ShowBubbleRoutine());

        onComplete?.Invoke();
    }

    private void UpdateBubbleSize()
    {
        // Mathf.Lerp clamps t, so levels past 100 stay at maxBubbleSize. Example: min 0.5, max 2
        // and level 40 give 0.5 + 1.5 × 0.4 = 1.1.
        float scale = Mathf.Lerp(minBubbleSize, maxBubbleSize, inflationAmount/100f);
        bubbleTransform.localScale = Vector3.one * scale;
    }

    /// <summary>
    /// Alternates the tilt between -shakeAngle and +shakeAngle shakeCount times, then returns the
    /// can upright.
    /// </summary>
    private IEnumerator ShakeCanRoutine()
    {
        for (int i = 0; i < shakeCount; i++)
        {
            float angle = i % 2 == 0 ? -shakeAngle : shakeAngle;
            yield return RotateCanRoutine(angle);
        }
        yield return RotateCanRoutine(0);
    }

    /// <summary>
    /// Eases z to targetAngle over shakeRotateDuration, then sets the exact target because the last
    /// frame's t stays below 1.
    /// </summary>
    private IEnumerator RotateCanRoutine(float targetAngle)
    {
        float timer = 0f;
        // The z Euler angle reads back within 0 to 360, so the angle lerps the short way round
        // from a start of -shakeAngle.
        var startAngle = canTransform.localRotation.eulerAngles.z;
        while (timer < shakeRotateDuration)
        {
            float currentAngle = Mathf.LerpAngle(startAngle, targetAngle, timer / shakeRotateDuration);
            var rotation = canTransform.localRotation;
            rotation.eulerAngles = new Vector3(0f, -45f, currentAngle);
            canTransform.localRotation = rotation;
            timer += Time.deltaTime;
            yield return null;
        }

        var correct = canTransform.localRotation;
        correct.eulerAngles = new Vector3(0, -45, targetAngle);
        canTransform.localRotation = correct;
    }

    /// <summary>
    /// Scales the bubble directly while the level is still 0; the drain's first frame then sets the
    /// scale to minBubbleSize from that level.
    /// </summary>
    private IEnumerator ShowBubbleRoutine()
    {
        float timer = 0f;
        while (timer < bubbleInflateTime)
        {
            bubbleTransform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * minBubbleSize, timer / bubbleInflateTime);
            timer += Time.deltaTime;
            yield return null;
        }

        deflationRoutine = StartCoroutine(DeflationRoutine());
    }

    /// <summary>
    /// Runs until the pop stops it.
    /// </summary>
    private IEnumerator DeflationRoutine()
    {
        while (true)
        {
            inflationAmount -= deflationRate * Time.deltaTime;
            if (inflationAmount < 0f)
            {
                inflationAmount = 0f;
            }

            UpdateBubbleSize();
            yield return null;
        }
    }

    /// <summary>
    /// Shows the pop image facing the camera's direction for bubblePopShowDuration seconds, then
    /// hides it.
    /// </summary>
    private IEnumerator ShowBubblePopSpriteRoutine()
    {
        bubblePopImage.SetActive(true);
        Camera cam = FindObjectOfType<Camera>();
        bubblePopImage.transform.forward = cam.transform.forward;
        yield return new WaitForSeconds(bubblePopShowDuration);
        bubblePopImage.SetActive(false);
    }

    /// <summary>
    /// Bubble and label both take the player's colour.
    /// </summary>
    private void SetColor(Color color)
    {
        BubbleRenderer.material.color = color;
        LabelRenderer.material.color = color;
    }
}
