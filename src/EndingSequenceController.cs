using System.Collections;
using UnityEngine;

/// <summary>
/// The game's ending, run by CutsceneManager when the final cutscene of "Fase 5" ends.
/// </summary>
public class EndingSequenceController : MonoBehaviour
{
    public FinalCutsceneFade finalFade;
    public GameObject endingScreen; // tela final, com o botão que chama FinalSceneToMainMenu.BackToMainMenu

    public IEnumerator PlayEnding()
    {
        yield return finalFade.FadeIn();
        endingScreen.SetActive(true);
        yield return finalFade.FadeOut();
    }
}
