/*
 * A modal tutorial popup that shows a localized title and description with a video clip. Start
 * wires up the player's components and the CloseTutorial input action, and falls back to
 * WaitForPlayer when no Player-tagged object exists yet. ShowTutorial locks the player's movement,
 * combat and ability wheel and hides the stats UI. After autoShowContinueDelay seconds the
 * continue hint appears and the close action can close the window, which unlocks everything again.
 * IsClosed lets other code tell when the popup is up.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Video;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.InputSystem;

public class TutorialWindow : MonoBehaviour
{
    [Header("Referências do Player")]
    public GameObject player;
    public PlayerMovement playerMovement;
    public PlayerCombatController playerCombatController;
    public AbilityWheel playerAbilityWheel;
    public GameObject playerStatsCanvas;

    [Header("UI Elements")]
    public GameObject background;
    public GameObject window;
    public RawImage videoDisplay;
    public TMP_Text titleText;
    public TMP_Text descriptionText;
    public TMP_Text continueHint;
    public float autoShowContinueDelay = 3f;

    [Header("Video Settings")]
    public VideoPlayer videoPlayer;

    [Header("Input System")]
    public PlayerInput playerInput;
    private InputAction closeAction;
    /// <summary>
    /// True while no tutorial is showing, and true at first since the window starts hidden.
    /// </summary>
    public bool IsClosed { get; private set; } = true;
    /// <summary>
    /// Set only by the delay coroutine, so an early press cannot dismiss the tutorial before the
    /// hint shows.
    /// </summary>
    private bool canClose = false;

    void Start()
    {
        player = GameObject.FindWithTag("Player");

        if (player != null)
        {
            playerMovement = player.GetComponent<PlayerMovement>();
            playerCombatController = player.GetComponent<PlayerCombatController>();
            playerAbilityWheel = player.GetComponent<AbilityWheel>();
            playerInput = player.GetComponent<PlayerInput>();

            // The handler stays subscribed for this object's life and is removed in OnDestroy.
            closeAction = playerInput.actions["CloseTutorial"];
            closeAction.performed += OnCloseTutorial;
        }
        else
        {
            Debug.LogWarning("[TutorialWindow] Player não encontrado no Start. Tentando novamente no próximo frame.");
            StartCoroutine(WaitForPlayer());
        }

        // FindGameObjectWithTag returns only active objects, so an inactive stats canvas is not
        // found and the field is set to null.
        playerStatsCanvas = GameObject.FindGameObjectWithTag("PlayerUIElements");

        // The window starts hidden whatever its state in the scene.
        background.SetActive(false);
        window.SetActive(false);
        continueHint.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits a frame at a time until PlayerManager has a player, then wires up the same references
    /// as Start; Start runs it when no player is found.
    /// </summary>
    IEnumerator WaitForPlayer()
    {
        // Polls once per frame and logs a warning on every frame it waits.
        while (PlayerManager.Instance == null || PlayerManager.Instance.CurrentPlayer == null)
        {
            Debug.LogWarning("[TutorialWindow] Aguardando PlayerManager e Player...");
            yield return null;
        }

        player = PlayerManager.Instance.CurrentPlayer;

        if (player == null)
        {
            Debug.LogError("[TutorialWindow] Player ainda é nulo após aguardar PlayerManager!");
            yield break;
        }

        playerMovement = player.GetComponent<PlayerMovement>();
        playerCombatController = player.GetComponent<PlayerCombatController>();
        playerAbilityWheel = player.GetComponent<AbilityWheel>();
        playerStatsCanvas = GameObject.FindGameObjectWithTag("PlayerUIElements");

        playerInput = player.GetComponent<PlayerInput>();
        closeAction = playerInput.actions["CloseTutorial"];
        closeAction.performed += OnCloseTutorial;

        Debug.Log("[TutorialWindow] Player configurado com sucesso!");
    }

    public void ShowTutorial(LocalizedString title, LocalizedString description, VideoClip clip)
    {
        LockPlayerActions();
        IsClosed = false;

        background.SetActive(true);
        window.SetActive(true);

        // RefreshString makes the localized value arrive through StringChanged, which writes it
        // into the text field.
        title.StringChanged += (val) => { titleText.text = val; };
        title.RefreshString();

        description.StringChanged += (val) => { descriptionText.text = val; };
        description.RefreshString();

        videoPlayer.clip = clip;
        videoPlayer.Play();

        // WaitForSeconds uses scaled time, so the hint does not appear while Time.timeScale is 0.
        StartCoroutine(EnableCloseAfterDelay());
    }

    IEnumerator EnableCloseAfterDelay()
    {
        yield return new WaitForSeconds(autoShowContinueDelay);
        continueHint.gameObject.SetActive(true);
        canClose = true;
    }

    private void OnDestroy()
    {
        // This is null when no player was ever wired up, and then there is nothing to unsubscribe.
        if (closeAction != null)
        {
            closeAction.performed -= OnCloseTutorial;
        }
    }

    private void OnCloseTutorial(InputAction.CallbackContext ctx)
    {
        // Ignores the action while no tutorial is open or before the delay has passed.
        if (canClose && !IsClosed)
        {
            CloseTutorial();
        }
    }

    /// <summary>
    /// Clearing canClose makes the next ShowTutorial wait its delay again.
    /// </summary>
    void CloseTutorial()
    {
        UnlockPlayerActions();
        videoPlayer.Stop();
        background.SetActive(false);
        window.SetActive(false);
        canClose = false;
        continueHint.gameObject.SetActive(false);
        IsClosed = true;
    }

    public void LockPlayerActions()
    {
        // Each reference is checked for null and skipped when missing.
        if (playerStatsCanvas != null)
        {
            playerStatsCanvas.SetActive(false);
        }

        if (playerMovement != null)
        {
            playerMovement.lockedByTutorial = true;
            playerMovement.isWalking = false;
            playerMovement.DisableMove();
            playerMovement.DisableDash();
            playerMovement.DisableFlip();
            playerMovement.DisableJump();
            playerMovement.DisableSpellCast();
            playerMovement.DisableAttack();
        }

        if (playerCombatController != null)
        {
            // Disabling these components stops their Update calls.
            playerCombatController.enabled = false;
        }

        if (playerAbilityWheel != null)
        {
            playerAbilityWheel.enabled = false;
        }
    }

    public void UnlockPlayerActions()
    {
        if (playerStatsCanvas != null)
        {
            playerStatsCanvas.SetActive(true);
        }

        if (playerMovement != null)
        {
            // Mirrors LockPlayerActions step for step, except that isWalking is not touched.
            playerMovement.lockedByTutorial = false;
            playerMovement.EnableMove();
            playerMovement.EnableDash();
            playerMovement.EnableFlip();
            playerMovement.EnableJump();
            playerMovement.EnableSpellCast();
            playerMovement.EnableAttack();
        }

        if (playerCombatController != null)
        {
            playerCombatController.enabled = true;
        }

        if (playerAbilityWheel != null)
        {
            playerAbilityWheel.enabled = true;
        }
    }
}
