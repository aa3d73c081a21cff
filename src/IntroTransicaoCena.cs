using UnityEngine;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Starts on its own in Start: plays the video, then the character animation near its end, then
/// loads sceneToLoad.
/// </summary>
public class IntroTransicaoCena : MonoBehaviour
{
    [Header("Referências")]
    public VideoPlayer videoPlayer;              // VideoPlayer da tela
    public VideoPlayer videoPlayerHolder;        // VideoPlayer extra, se houver
    public Animator animator;                    // Animator do personagem
    public string sceneToLoad;                   // Nome da próxima cena

    [Header("Tempos (em segundos)")]
    public float videoDuration = 7f;             // Quanto tempo o vídeo roda
    public float animationDuration = 2f;         // Quanto tempo a animação dura

    private bool skipRequested = false;
    private bool isTransitioning = false;

    void Start()
    {
        // Garante que os vídeos comecem desativados
        if (videoPlayer != null)
        {
            // Stops and hides everything so nothing plays before the coroutine starts it.
            videoPlayer.playOnAwake = false;
            videoPlayer.Stop();
            videoPlayer.gameObject.SetActive(false);

            if (videoPlayerHolder != null)
            {
                videoPlayerHolder.gameObject.SetActive(false);
            }
        }

        if (animator != null)
        {
            animator.gameObject.SetActive(false);
            animator.ResetTrigger("Comecar");
        }

        StartCoroutine(PlayTransitions());
    }

    void Update()
    {
        // P can be pressed at any time here, even before the video shows.
        if (Input.GetKeyDown(KeyCode.P))
        {
            skipRequested = true; // Permite pular as transições
        }
    }

    IEnumerator PlayTransitions()
    {
        isTransitioning = true;
        skipRequested = false;

        // Toca o vídeo
        if (videoPlayer != null)
        {
            videoPlayer.gameObject.SetActive(true);

            if (videoPlayerHolder != null)
            {
                videoPlayerHolder.gameObject.SetActive(true);
            }

            videoPlayer.Play();

            // Espera o vídeo acabar menos o tempo da animação (para iniciar animação no final)
            float waitBeforeAnim = Mathf.Max(0f, videoDuration - animationDuration);
            float timer = 0f;

            while (timer < waitBeforeAnim && !skipRequested)
            {
                // Uses scaled time, so Time.timeScale stretches or freezes these waits.
                timer += Time.deltaTime;
                yield return null;
            }

            // Dispara animação do personagem
            if (animator != null && !skipRequested)
            {
                animator.gameObject.SetActive(true);
                animator.SetTrigger("Comecar");
            }

            // Espera a duração da animação (ou skip)
            float animTimer = 0f;
            while (animTimer < animationDuration && !skipRequested)
            {
                animTimer += Time.deltaTime;
                yield return null;
            }

            // Para o vídeo
            videoPlayer.Stop();
            videoPlayer.gameObject.SetActive(false);

            if (videoPlayerHolder != null)
            {
                videoPlayerHolder.gameObject.SetActive(false);
            }
        }

        // Troca de cena
        SceneManager.LoadScene(sceneToLoad);
    }
}
