/*
 * Looks up the pause menu and the cutscene manager by object name when it wakes. On request it
 * clears the played cutscenes, loads the menu scene and flags the cutscene manager as coming from
 * the ending.
 */
using UnityEngine;

public class FinalSceneToMainMenu : MonoBehaviour
{
    public PauseMenu pauseMenu;
    public CutsceneManager CutsceneManager;

    private void Awake()
    {
        pauseMenu = GameObject.Find("Pause_Menu_Canvas").GetComponent<PauseMenu>();
        CutsceneManager = GameObject.Find("Canvas_Cutscene").GetComponent<CutsceneManager>();
    }

    public void BackToMainMenu()
    {
        GameManager.Instance.ClearCutscenes();
        pauseMenu.LoadMenu();
        CutsceneManager.comingFromEnding = true;
        CutsceneManager.UnlockPlayerActions(false);
    }
}
