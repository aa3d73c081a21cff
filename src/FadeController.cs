using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton over the screen's fade panel; portals and the death respawn change the
/// scene or the player behind a fade to black.
/// </summary>
public class FadeController : MonoBehaviour
{
    public static FadeController Instance;

    public FinalCutsceneFade screenFade;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public IEnumerator FadeOutAndLoad(string sceneName)
    {
        yield return screenFade.FadeIn();
        SceneManager.LoadScene(sceneName);
        // The portal that started this goes with its scene, so the fade back runs here.
        StartCoroutine(FadeBackAfterLoad());
    }

    private IEnumerator FadeBackAfterLoad()
    {
        yield return null; // a cena nova é carregada no fim do quadro
        yield return screenFade.FadeOut();
    }

    public IEnumerator FadeOutAndRespawn()
    {
        yield return screenFade.FadeIn();
        GameManager.Instance.RespawnPlayer();
        yield return screenFade.FadeOut();
    }
}
