using System.Collections;
using UnityEngine;

/// <summary>
/// Starts the looping music silent and raises its volume linearly to targetVolume over fadeDuration
/// seconds, repeating the fade each time playback wraps back to the start.
/// </summary>
public class MusicFadeIn : MonoBehaviour
{
    public AudioSource musicSource;
    public float fadeDuration = 3f;
    public float targetVolume = 1f;

    private float lastTime;
    private bool isFading;

    void Start()
    {
        musicSource.volume = 0;
        musicSource.loop = true;
        musicSource.Play();
        StartCoroutine(FadeIn());
    }

    void Update()
    {
        // A loop restart shows up as musicSource.time dropping below last frame's value. isFading
        // stops a second fade from starting while one is running.
        if (!isFading && musicSource.time < lastTime)
        {
            StartCoroutine(FadeIn());
        }
        lastTime = musicSource.time;
    }

    IEnumerator FadeIn()
    {
        isFading = true;
        float time = 0f;
        musicSource.volume = 0f;
        while (time < fadeDuration)
        {
            musicSource.volume = Mathf.Lerp(0f, targetVolume, time / fadeDuration);
            time += Time.deltaTime;
            yield return null;
        }
        // Sets the exact target, because the last Lerp step stops just short of it.
        musicSource.volume = targetVolume;
        isFading = false;
    }
}
