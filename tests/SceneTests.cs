/*
 * Checks scene flow end to end: the menu transition into the intro and the first level, portals,
 * credits, the intro's text and mask effects, the ending cutscene and the pause menu. Tests that
 * don't call Level start in the menu and move forward only by waits and sent messages, reading the
 * active scene name through the Scene property. Some checks hook SceneManager.sceneLoaded or read
 * fade panel alpha to pin down when a load happens relative to a fade.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class SceneTests : GameTest
{
    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void SceneChanges()
    {
        // StartTransition plays the transition video; the character object doesn't exist yet and
        // appears 20 waits later with its Comecar flag set.
        Run("wait 1", "send Transicao StartTransition", "wait 240");
        Assert.True(Get<VideoPlayer>("TransitionVideo").isPlaying);
        Assert.Null(GameObject.Find("TransitionCharacter"));
        Run("wait 20");
        Assert.True(Get<Animator>("TransitionCharacter").GetBool("Comecar"));
        Run("wait 80");
        Assert.Equal("Menu", Scene);
        Run("wait 15");
        // The scene stays Menu through 340 waits and is Intro by 355; the intro then runs past
        // another 340 waits before loading Fase 1.
        Assert.Equal("Intro", Scene);
        Run("wait 340");
        Assert.Equal("Intro", Scene);
        Run("wait 15");
        Assert.Equal("Fase 1", Scene);

        Image panel = Get<Image>("FadePanel");
        int loads = 0;
        float alphaAtLoad = 0f;
        // Counts loads and records the panel alpha at the moment of each load; the handler stays
        // subscribed for the rest of the test.
        SceneManager.sceneLoaded += (scene, mode) => { loads++; alphaAtLoad = panel.color.a; };
        // Touching the portal a second time while its fade runs starts no second load.
        Run("wait 2", "touch Portal Player", "wait 10", "touch Portal Player");
        Assert.InRange(panel.color.a, 0.4f, 0.6f);
        Assert.Equal("Fase 1", Scene);
        Run("wait 20");
        Assert.Equal("Fase 5", Scene);
        // The load happens only once the panel is fully opaque, and the fade back out is done 30
        // waits later.
        Assert.Equal(1f, alphaAtLoad);
        Run("wait 30");
        Assert.Equal(0f, panel.color.a);
        Assert.Equal(1, loads);

        Level("Creditos");
        // The credits scene returns to the menu on its own, between 240 and 260 waits.
        Run("wait 240");
        Assert.Equal("Creditos", Scene);
        Run("wait 20");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void SkipKeyCountsOnlyOnceTheMenuTransitionStartedButAnyTimeInTheIntro()
    {
        // A P press before StartTransition is ignored, so the scene is still Menu; once the
        // transition runs, P skips to the intro, and inside the intro P skips straight to Fase 1.
        Run("wait 1", "key P", "send Transicao StartTransition", "wait 5");
        Assert.Equal("Menu", Scene);
        Run("key P", "wait 2");
        Assert.Equal("Intro", Scene);

        Run("load Intro", "key P", "wait 2");
        Assert.Equal("Fase 1", Scene);
    }

    [Fact]
    public void IntroEffects()
    {
        Level("Intro");
        FraseIntro phrase = Get<FraseIntro>("FraseIntro");
        TextMeshProUGUI text = phrase.textComponent;
        // The phrase types out one character at a time; a click completes it, the next click
        // starts the following phrase, and a click at the end hides the phrase object.
        Assert.Equal("E", text.text);
        Run("click");
        Assert.Equal("Era uma vez...", text.text);
        Run("wait 20");
        Assert.Equal("Era uma vez...", text.text);
        Run("click", "wait 4");
        Assert.Equal("Qu", text.text);
        Run("click", "click");
        Assert.False(phrase.gameObject.activeSelf);

        // Closing the phrases opens the circle transition, which deactivates itself within 80
        // waits.
        GameObject circle = Get<AbrindoCirculoTransicao>("CirculoTransicao").animator.gameObject;
        Assert.True(circle.activeSelf);
        Assert.True(circle.GetComponent<Animator>().GetBool("Abrir"));
        Run("wait 80");
        Assert.False(circle.activeSelf);

        EfeitoComMascara mask = Get<EfeitoComMascara>("Mascara");
        // The mask builds its own rendering material with stencil comparison NotEqual and returns
        // the same instance on every read, leaving the source material's _StencilComp at 0.
        Assert.Equal((int)UnityEngine.Rendering.CompareFunction.NotEqual, mask.materialForRendering.GetInt("_StencilComp"));
        Assert.NotSame(mask.material, mask.materialForRendering);
        Assert.Same(mask.materialForRendering, mask.materialForRendering);
        Assert.Equal(0, mask.material.GetInt("_StencilComp"));
    }

    [Fact]
    public void Ending()
    {
        Level("Fase 5");
        // With boss_final marked as played, ending the cutscene fades EndingFadePanel in, shows
        // EndingScreen by 30 waits and is back at alpha 0 by 60.
        GameManager.Instance.MarkPlayed("boss_final");
        Image panel = Get<Image>("EndingFadePanel");
        Run("send Canvas_Cutscene StartCutscene", "send Canvas_Cutscene EndCutscene", "wait 10");
        Assert.InRange(panel.color.a, 0.1f, 0.9f);
        Assert.Null(GameObject.Find("EndingScreen"));
        Run("wait 20");
        Assert.NotNull(GameObject.Find("EndingScreen"));
        Run("wait 30");
        Assert.Equal(0f, panel.color.a);

        // Going back to the menu clears the boss_final mark, restores time scale 1 and releases
        // the cutscene lock on the player.
        Run("send BackButton BackToMainMenu", "wait 1");
        Assert.Equal("Menu", Scene);
        Assert.False(GameManager.Instance.HasPlayed("boss_final"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Player.GetComponent<PlayerMovement>().lockedByCutscene);
    }

    [Fact]
    public void Pause()
    {
        Level();
        InputActionAsset playerActions = Player.GetComponent<PlayerInput>().actions;
        PlayerInput ui = PauseMenu.Instance.GetComponent<PlayerInput>();
        // Pausing stops time, shows the menu, turns off the Player action map, turns on the pause
        // menu's UI input and selects ResumeButton.
        Run("press Pause");
        Assert.True(PauseMenu.GameIsPaused);
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.Find("PauseMenuUI"));
        Assert.False(playerActions.FindActionMap("Player").enabled);
        Assert.True(ui.enabled && ui.actions.FindActionMap("UI").enabled);
        Assert.Equal("ResumeButton", EventSystem.current.currentSelectedGameObject.name);

        // Each settings sub-panel hides the initial panel and keeps an active object selected;
        // closing the last one selects ResumeButton again.
        Run("send Pause_Menu_Canvas VolumeSettings");
        Assert.NotNull(GameObject.Find("VolumeSettings"));
        Assert.Null(GameObject.Find("InitialPanel"));
        Run("send Pause_Menu_Canvas CloseVolumeSettings", "send Pause_Menu_Canvas LanguageSettings");
        Assert.NotNull(GameObject.Find("LanguageSelection"));
        Assert.Null(GameObject.Find("VolumeSettings"));
        Assert.True(EventSystem.current.currentSelectedGameObject.activeInHierarchy);
        Run("send Pause_Menu_Canvas CloseLanguageSettings");
        Assert.NotNull(GameObject.Find("InitialPanel"));
        Assert.Equal("ResumeButton", EventSystem.current.currentSelectedGameObject.name);

        // Unpausing undoes each step and clears the selection.
        Run("press Pause");
        Assert.False(PauseMenu.GameIsPaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("PauseMenuUI"));
        Assert.True(playerActions.FindActionMap("Player").enabled);
        Assert.False(ui.enabled);
        Assert.Null(EventSystem.current.currentSelectedGameObject);

        // Quit only raises the engine host's quit flag; LoadMenu then leaves time, pause state and
        // player input reset and no live PauseMenu instance.
        Run("press Pause", "send Pause_Menu_Canvas Quit");
        Assert.True(EngineHost.QuitRequested);
        Run("send Pause_Menu_Canvas LoadMenu");
        Assert.Equal("Menu", Scene);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(PauseMenu.GameIsPaused);
        Assert.True(playerActions.FindActionMap("Player").enabled);
        Assert.False(PauseMenu.Instance);
    }

    [Fact]
    public void PauseInputIsIgnoredWhileLockedAndOnRelease()
    {
        Level();
        // Pause is refused while the cutscene holds player actions or the tutorial lock is set;
        // the final press shows that the release after a press does not unpause.
        Run("send Canvas_Cutscene LockPlayerActions", "press Pause");
        Assert.False(PauseMenu.GameIsPaused);
        Run("send Canvas_Cutscene UnlockPlayerActions");
        Player.GetComponent<PlayerMovement>().lockedByTutorial = true;
        Run("press Pause");
        Assert.False(PauseMenu.GameIsPaused);
        Player.GetComponent<PlayerMovement>().lockedByTutorial = false;
        Run("press Pause", "release Pause");
        Assert.True(PauseMenu.GameIsPaused);
    }

    [Fact]
    public void LevelProps()
    {
        Level();
        GameObject box = Get<Tooltip>("Tooltip").tooltipBox;
        Assert.False(box.activeSelf);
        // The tooltip box appears on contact and, 30 waits after leaving, has played its fade-out
        // and deactivated.
        Run("touch Tooltip Player");
        Assert.True(box.activeSelf);
        Run("untouch Tooltip Player", "wait 30");
        Assert.True(box.GetComponent<Animator>().GetBool("FadeOut"));
        Assert.False(box.activeSelf);

        Transform background = GameObject.Find("Background").transform;
        // The background follows the camera: at camera x 10 it is at 5, and after the camera jumps
        // to 50 it is at 45.
        GameObject.Find("Main Camera").transform.position = new Vector3(10f, 0f, 0f);
        Run("wait 1");
        Assert.Equal(5f, background.position.x, 3);
        GameObject.Find("Main Camera").transform.position = new Vector3(50f, 0f, 0f);
        Run("wait 2");
        Assert.Equal(45f, background.position.x, 3);

        // FinishAnim destroys the dust effect.
        Run("send Dust FinishAnim");
        Assert.Null(GameObject.Find("Dust"));

        GameObject player = Player;
        Transform platform = GameObject.Find("Platform").transform;
        // Standing on the platform parents the player to it, so moving the platform by 2 moves the
        // player to x 2; leaving unparents the player.
        Run("touch Platform Player");
        Assert.Same(platform, player.transform.parent);
        platform.position += new Vector3(2f, 0f, 0f);
        Assert.Equal(2f, player.transform.position.x, 3);
        Run("untouch Platform Player");
        Assert.Null(player.transform.parent);
        // Loading another level keeps the same player object alive rather than creating a new one.
        Level("Fase 5");
        Assert.True(player);
        Assert.Same(player, Player);
    }
}
