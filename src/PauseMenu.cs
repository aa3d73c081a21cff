/*
 * A persistent singleton pause menu that swaps between the player's Player action map and its own
 * UI action map, freezing time with Time.timeScale while paused. It also switches the settings
 * sub-panels and sets gamepad selection for each. LoadMenu restores gameplay input and time, loads
 * the Menu scene and destroys itself, so the next gameplay scene's pause menu can take over.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public static PauseMenu Instance;
    public static bool GameIsPaused = false;

    public GameObject pauseMenuUI;          // Menu principal de pausa
    public GameObject playerStatsUI;        // UI da barra de vida/stamina/mp
    public GameObject firstSelectedButton; // Primeiro botão a ser selecionado ao pausar

    [Header("Settings")]
    public GameObject InitialPanel;
    public GameObject volumeSettingsWindow;
    public GameObject languageSelectionWindow;
    public GameObject firstLanguageButton;   // Primeiro botão a ser selecionado na janela de idiomas

    private GameObject player;
    private PlayerInput playerInput;
    private PlayerInput uiInput;
    private PlayerMovement playerMovement;

    private bool mainMenu = false;
    
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        // Needs a Player-tagged object in the scene, and GameManager.Instance already set, when
        // this wakes.
        player = GameObject.FindGameObjectWithTag("Player");
        playerInput = player.GetComponent<PlayerInput>();
        playerMovement = player.GetComponent<PlayerMovement>();
        playerStatsUI = GameManager.Instance.playerStatsUI;

        // The UI PlayerInput sits on this object and stays disabled until Pause.
        uiInput = GetComponent<PlayerInput>();
        uiInput.enabled = false;
    }
    public void Resume()
    {
        pauseMenuUI.SetActive(false);
        Time.timeScale = 1f;
        GameIsPaused = false;

        // This reverses Pause. The UI map is turned off and its PlayerInput disabled before the
        // player's map is enabled again, and clearing the selection stops a hidden button from
        // keeping focus.
        uiInput.actions.FindActionMap("UI", false).Disable();
        uiInput.enabled = false;
        playerInput.actions.FindActionMap("Player", false).Enable();
        EventSystem.current.SetSelectedGameObject(null);
    }

    public void Pause()
    {
        pauseMenuUI.SetActive(true);
        Time.timeScale = 0f;
        GameIsPaused = true;

        playerInput.actions.FindActionMap("Player", false).Disable();
        uiInput.actions.FindActionMap("UI", false).Enable();
        uiInput.enabled = true;
        // Selecting a button lets keyboard or gamepad navigation work at once.
        EventSystem.current.SetSelectedGameObject(firstSelectedButton);
    }

    public void VolumeSettings()
    {
        InitialPanel.SetActive(false);
        volumeSettingsWindow.SetActive(true);
    }
    public void CloseVolumeSettings()
    {
        volumeSettingsWindow.SetActive(false);
        InitialPanel.SetActive(true);
    }

    public void LanguageSettings()
    {
        InitialPanel.SetActive(false);
        languageSelectionWindow.SetActive(true);
        EventSystem.current.SetSelectedGameObject(firstLanguageButton);
    }

    public void CloseLanguageSettings()
    {
        languageSelectionWindow.SetActive(false);
        InitialPanel.SetActive(true);
        EventSystem.current.SetSelectedGameObject(firstSelectedButton);
    }

    public void LoadMenu()
    {
        // Desabilitar inputs da UI e reabilitar inputs do Player
        uiInput.actions.FindActionMap("UI", false).Disable();
        uiInput.enabled = false;
        playerInput.actions.FindActionMap("Player", false).Enable();

        // Carregar cena do menu principal
        SceneManager.LoadScene("Menu");
        // SceneManager.LoadScene finishes on a later frame, so these lines still run before the
        // scene changes.
        Time.timeScale = 1f;
        GameIsPaused = false;

        // Desativar a barra de status do jogador
        playerStatsUI.SetActive(false);

        // Once this object is destroyed, Unity's null check on Instance reports null, so the pause
        // menu in the next scene passes the singleton test in Awake.
        Destroy(gameObject);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
