/*
 * When the player enters the trigger, it starts FadeController's fade-out and load of sceneToLoad;
 * isTransitioning makes every later entry do nothing, so the load starts once.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public class Portal : MonoBehaviour
{
    [Header("Configurações do Portal")]
    [Tooltip("Nome da cena de destino")]
    public string sceneToLoad;

    [Tooltip("Ativar delay ou animação antes de trocar de cena")]
    public float transitionDelay = 1f;

    [Header("Referências (opcional)")]
    public Animator transitionAnimator;

    private bool isTransitioning = false;
    public GameObject Boss;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (isTransitioning) return;

        if (other.CompareTag("Player"))
        {
            // Set before the fade begins, so a repeat entry while the fade runs is ignored.
            isTransitioning = true;
            StartCoroutine(FadeController.Instance.FadeOutAndLoad(sceneToLoad));

        }
    }

    private System.Collections.IEnumerator LoadNextScene()
    {
        if (transitionAnimator != null)
        {
            transitionAnimator.SetTrigger("StartFade");
        }

        yield return new WaitForSeconds(transitionDelay);

        if (Boss != null)
        {
            Destroy(Boss);
        }

        SceneManager.LoadScene(sceneToLoad);
    }
}
