/*
 * Floats a bubble worth a score for one player. On Start it gets a random push and a random sway
 * speed. When its Timer component times out, it pops: the score is added to that player's model,
 * the body freezes, a camera-facing pop image replaces the bubble, and the object is destroyed
 * half a second later. Init must set the player and score before the pop.
 */
using System.Collections;
using UnityEngine;

public class RisingScoreBubble : MonoBehaviour
{
    [SerializeField] private Renderer bubble;
    [SerializeField] private Canvas popImageCanvas;
    [SerializeField] private ConstantForce floatForce;
    [SerializeField] private float randomStartImpulse = 1f;

    private Rigidbody body;
    private Timer timer;
    private Animator animator;

    private int playerId;
    private int score;

    private Coroutine burstRoutine;

    private void Start()
    {
        body = GetComponent<Rigidbody>();
        timer = GetComponent<Timer>();
        animator = GetComponent<Animator>();
        popImageCanvas.gameObject.SetActive(false);
        popImageCanvas.transform.Rotate(new Vector3(0f, 0.5f, 0f));
        transform.rotation = Quaternion.identity;
        timer.Timeout += OnTimerTimeout;
        AddInitialImpulse();

        // A random speed makes bubbles sway out of step with each other.
        animator.speed = Random.Range(0.2f, 0.6f);
        animator.Play("BubbleSway");
    }

    private void OnCollisionEnter(Collision collision)
    {
    }
    private void OnDestroy()
    {
        timer.Timeout -= OnTimerTimeout;
    }

    private void FixedUpdate()
    {
    }

    public void Init(int pPlayerId, int pScore)
    {
        playerId = pPlayerId;
        score = pScore;
    }

    private void OnTimerTimeout()
    {
        Pop();
    }

    private void ApplyScore()
    {
        var playerModel = ModelsModel.Instance.GetModel<PlayersModel>().GetPlayerModel(playerId);
        playerModel.AddScore(score);
    }

    private void AddInitialImpulse()
    {
        // x and y each lie within ±randomStartImpulse; z gets no push.
        var impulseVector = new Vector2(Random.Range(-randomStartImpulse, randomStartImpulse), Random.Range(-randomStartImpulse, randomStartImpulse));
        body.AddForce(impulseVector, ForceMode.Impulse);
    }

    private void Pop()
    {
        // Guard so the score is applied only once even if Pop runs again.
        if (burstRoutine != null)
        {
            return;
        }

        burstRoutine = StartCoroutine(BurstBubble());
    }

    private IEnumerator BurstBubble()
    {
        ApplyScore();
        floatForce.enabled = false;
        // Freezing all axes holds the bubble where it popped while the image shows.
        body.constraints = RigidbodyConstraints.FreezeAll;
        bubble.gameObject.SetActive(false);
        popImageCanvas.gameObject.SetActive(true);
        Camera cam = FindObjectOfType<Camera>();
        popImageCanvas.transform.forward = cam.transform.forward;
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }
}
