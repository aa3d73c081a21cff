using UnityEngine;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
using System.Collections;

public class TransicaoDeCena : MonoBehaviour
{
    [Header("Referências")]
    public VideoPlayer videoPlayer;              // VideoPlayer da tela
    public VideoPlayer videoPlayerHolder;        // VideoPlayer extra, se houver
    public Animator animator;                    // Animator do personagem
    public string sceneToLoad;                   // Nome da próxima cena

    [Header("Tempos (em segundos)")]
    public float videoDuration = 7f;             // Quanto tempo o vídeo roda
    public float animationDuration = 2f;         // Quanto tempo a animação dura

    private bool isTransitioning = false;
    private bool skipRequested = false;

    void Start()
    {
        // Garante que tudo começa desativado
        if (videoPlayer != null)
        {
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
    }

    void Update()
    {
        // Unlike the intro, P counts only after StartTransition has run.
        if (Input.GetKeyDown(KeyCode.P) && isTransitioning)
        {
            skipRequested = true; // Só interrompe se já estiver em transição
        }
    }

    public void StartTransition()
    {
        // Ignores repeated calls; the flag is never cleared because the scene changes.
        if (isTransitioning) return;

        StartCoroutine(PlayTransitions());
    }

    IEnumerator PlayTransitions()
    {
        isTransitioning = true;
        skipRequested = false;

        if (videoPlayer != null)
        {
            videoPlayer.gameObject.SetActive(true);

            if (videoPlayerHolder != null)
            {
                videoPlayerHolder.gameObject.SetActive(true);
            }

            videoPlayer.Play();

            // Espera o vídeo acabar menos o tempo da animação
            float waitBeforeAnim = Mathf.Max(0f, videoDuration - animationDuration);
            float timer = 0f;

            while (timer < waitBeforeAnim && !skipRequested)
            {
                timer += Time.deltaTime;
                yield return null;
            }

            // Dispara animação do personagem
            if (animator != null && !skipRequested)
            {
                animator.gameObject.SetActive(true);
                animator.SetTrigger("Comecar");
            }

            // Espera animação acabar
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

        SceneManager.LoadScene(sceneToLoad);
        // Não precisa marcar fim aqui porque a cena vai ser carregada
    }


}
