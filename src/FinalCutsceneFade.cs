/*
 * Coroutines that a caller starts ramp a UI image's alpha from 0 to 1, or from 1 to 0, over
 * fadeDuration seconds of scaled time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FinalCutsceneFade : MonoBehaviour
{
    public Image fadePanel;
    public float fadeDuration = 1f;

    public IEnumerator FadeIn()
    {
        float t = 0f;
        Color c = fadePanel.color;

        // A duration of 0 or less skips the loop and leaves the alpha as it was.
        while (t < fadeDuration)
        {
            t += Time.deltaTime;
            c.a = Mathf.Lerp(0f, 1f, t / fadeDuration);
            fadePanel.color = c;
            yield return null;
        }
    }

    public IEnumerator FadeOut()
    {
        float t = 0f;
        Color c = fadePanel.color;

        while (t < fadeDuration)
        {
            t += Time.deltaTime;
            c.a = Mathf.Lerp(1f, 0f, t / fadeDuration);
            fadePanel.color = c;
            yield return null;
        }
    }
}
