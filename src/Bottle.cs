/*
 * Drives one player's bottle. A scripted intro shakes the bottle and fills its bubble. After that,
 * stick input moves the bottle, and the distance it travels raises a fill level that the bubble
 * material shows as a clip height. A drain coroutine starts at the end of the intro and lowers the
 * level each frame, but never below minBubbleSize. Once the level reaches maxBubbleSize the bottle
 * overflows: draining stops, the overflow and out markers appear, and OnBottleFlowedOver fires
 * with the bottle's id.
 */
using System;
using UnityEngine;

public class Bottle : MonoBehaviour
{
    public int Id { get; private set; }
    public bool FlowedOver { get; private set; }
    /// <summary>
    /// Raw fill level, in the same units as minBubbleSize and maxBubbleSize; the controller ranks
    /// surviving bottles by it.
    /// </summary>
    public float InflationAmount => inflationAmount;

    [SerializeField] private GameObject overflowTransform;
    [SerializeField] private Transform bottleTransform;
    [SerializeField] private float minBubbleSize;
    [SerializeField] private float maxBubbleSize;
    [SerializeField] private Renderer bubbleRenderer;
    [SerializeField] private float inflationRate;
    [SerializeField] private float deflationRate;
    [SerializeField] private float maxMoveDistance;
    [SerializeField] private Renderer labelRenderer;

    [Header("Intro Sequence")]
    [SerializeField] private int shakeCount;
    [SerializeField] private float shakeDuration;
    [SerializeField] private float bubbleInflateTime;

    [Space][SerializeField] private GameObject outImage;

    public event Action<int> OnBottleFlowedOver;
    private Coroutine deflationRoutine;

    private float inflationAmount;

    /// <summary>
    /// Local bottle position at the previous MoveBottle call, or at Init, used to measure how far
    /// each move travelled.
    /// </summary>
    private Vector3 lastPosition;
    /// <summary>
    /// Resets the bottle for player id: overflow hidden, fill level zero, and the label tinted with
    /// that player's colour from PlayersModel.
    /// </summary>
    public void Init(int id)
    {
        Id = id;
        ToggleOverFlow(false);
        inflationAmount = 0;
        UpdateBubbleSize();
        lastPosition = bottleTransform.localPosition;
        var color = ModelsModel.Instance.GetModel<PlayersModel>().GetPlayerColor(id);
        SetColor(color);
    }

    public void StartStartSequenceRoutine(Action onComplete)
    {
        StartCoroutine(PrepareBottleRoutine(onComplete));
    }

    /// <summary>
    /// Scales the stick by maxMoveDistance, putting stick x on negative z and stick y on y, and
    /// inflates by the distance travelled since the last call times inflationRate. Example: with
    /// maxMoveDistance 2, the stick going from (0,0) to (0.5,0) moves z from 0 to -1, a distance of
    /// 1, so inflationRate 0.1 adds 0.1. Holding the stick still adds nothing.
    /// </summary>
    public void MoveBottle(Vector2 stickPosition)
    {
        Vector2 newPosition = stickPosition * maxMoveDistance;
        bottleTransform.localPosition = new Vector3(0, newPosition.y, -newPosition.x);
        var distance = (bottleTransform.localPosition - lastPosition).magnitude;
        Debug.Log(distance);

        var inflation = inflationRate * distance;
        Inflate(inflation);

        lastPosition = bottleTransform.localPosition;
    }

    /// <summary>
    /// Does nothing once overflowed, so FlowedOver is set and the event fires at most once.
    /// </summary>
    public void Inflate(float inflation)
    {
        if (FlowedOver)
        {
            return;
        }

        inflationAmount += inflation;

        UpdateBubbleSize();

        // Stopping the drain first leaves the level at the value that crossed maxBubbleSize.
        if (inflationAmount >= maxBubbleSize)
        {
            StopCoroutine(deflationRoutine);
            ToggleOverFlow(true);
            outImage.SetActive(true);
            Camera cam = FindObjectOfType<Camera>();
            // Turns the out marker to face the same way as the camera so it reads flat on screen.
            outImage.transform.forward = cam.transform.forward;
            FlowedOver = true;
            OnBottleFlowedOver?.Invoke(Id);
        }        
    }

    public void StopDeflation()
    {
        StopCoroutine(deflationRoutine);
    }

    private void ToggleOverFlow(bool visible)
    {
        overflowTransform.SetActive(visible);
    }
    /// <summary>
    /// The fill level goes straight into the material's _ClipHeight, so its units are whatever that
    /// shader property expects.
    /// </summary>
    private void UpdateBubbleSize()
    {
        Material material = bubbleRenderer.materials[0];

        material.SetFloat("_ClipHeight", inflationAmount);

        bubbleRenderer.materials[0] = material;
    }
    private void SetColor(Color color)
    {
        labelRenderer.material.color = color;
    }

    /// <summary>
    /// Runs shake, a half-second pause and the bubble fill in order; the drain starts inside the
    /// fill step, before onComplete runs.
    /// </summary>
    private System.Collections.IEnumerator PrepareBottleRoutine(Action onComplete)
    {
        ToggleOverFlow(false);
        yield return StartCoroutine(ShakeBottleRoutine());
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(ShowBubbleRoutine());

        onComplete?.Invoke();
    }

    /// <summary>
    /// Picks one random point within maxMoveDistance, swings between it and its mirror image
    /// shakeCount times, then settles at the origin.
    /// </summary>
    private System.Collections.IEnumerator ShakeBottleRoutine()
    {
        Vector2 randomPosition = UnityEngine.Random.insideUnitCircle;
        randomPosition *= maxMoveDistance;

        for (int i = 0; i < shakeCount; i++)
        {
            yield return MoveBottleRoutine(i%2 == 0 ? randomPosition : -randomPosition);
        }

        yield return MoveBottleRoutine(Vector2.zero);
    }

    /// <summary>
    /// Lerps y toward target.y and z toward target.x over shakeDuration, then snaps to the exact
    /// target because the last frame's t stays below 1.
    /// </summary>
    private System.Collections.IEnumerator MoveBottleRoutine(Vector2 targetPosition)
    {
        float timer = 0f;
        var startPos = bottleTransform.localPosition;

        while (timer < shakeDuration)
        {
            bottleTransform.localPosition = new Vector3(0f, Mathf.Lerp(startPos.y, targetPosition.y, timer / shakeDuration), Mathf.Lerp(startPos.z, targetPosition.x, timer / shakeDuration));
            timer += Time.deltaTime;
            yield return null;
        }

        bottleTransform.localPosition = new Vector3(0f, targetPosition.y, targetPosition.x);
    }

    /// <summary>
    /// Raises the level from 0 toward minBubbleSize; the drain's floor clamps it to exactly
    /// minBubbleSize on its first frame.
    /// </summary>
    private System.Collections.IEnumerator ShowBubbleRoutine()
    {
        float timer = 0f;
        while (timer < bubbleInflateTime)
        {
            inflationAmount = Mathf.Lerp(0f, minBubbleSize, timer / bubbleInflateTime);
            UpdateBubbleSize();
            timer += Time.deltaTime;
            yield return null;
        }

        deflationRoutine = StartCoroutine(DeflationRoutine());
    }

    /// <summary>
    /// Runs until stopped, lowering the level by deflationRate per second.
    /// </summary>
    private System.Collections.IEnumerator DeflationRoutine()
    {
        while (true)
        {
            inflationAmount -= deflationRate * Time.deltaTime;
            if (inflationAmount < minBubbleSize)
            {
                inflationAmount = minBubbleSize;
            }

            UpdateBubbleSize();
            yield return null;
        }
    }
}
