/*
 * Fades an Image's alpha from its current value to 1 to show it, or to 0 to hide it, over
 * fadeTime, then calls an optional callback. Showing waits an extra loadingScreenDelayTime before
 * the callback. Each call starts its own coroutine, so overlapping calls all write the alpha every
 * frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    [SerializeField] private Image loadingScreenPanel;
    [SerializeField] private float fadeTime;
    [FormerlySerializedAs("loadingScreenDisplayTime")] [SerializeField] private float loadingScreenDelayTime;

    public void ShowLoadingScreen(System.Action onComplete = null)
    {
        StartCoroutine(FadeLoadingScreen(1f, onComplete, true));
    }

    public void HideLoadingScreen(System.Action onComplete = null)
    {
        StartCoroutine(FadeLoadingScreen(0f, onComplete, false));
    }

    private IEnumerator FadeLoadingScreen(float targetAlpha, System.Action onComplete, bool delayOnComplete)
    {
        var timer = 0f;
        var startAlpha = loadingScreenPanel.color.a;

        while (timer < fadeTime)
        {
            var col = loadingScreenPanel.color;
            col.a = Mathf.Lerp(startAlpha, targetAlpha, timer / fadeTime);
            loadingScreenPanel.color = col;
            timer += Time.deltaTime;
            yield return null;
        }

        // The loop stops before timer reaches fadeTime, so the target alpha is set exactly here; a
        // zero fadeTime skips the loop entirely.
        var finalCol = loadingScreenPanel.color;
        finalCol.a = targetAlpha;
        loadingScreenPanel.color = finalCol;

        if (delayOnComplete)
        {
            yield return new WaitForSeconds(loadingScreenDelayTime);
        }

        onComplete?.Invoke();
    }
}
