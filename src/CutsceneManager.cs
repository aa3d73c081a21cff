/*
 * Drives the camera and player lock around dialogue cutscenes. Awake finds the player, the boss
 * and the cutscene camera objects, and caches their components. StartCutscene locks the player
 * and, in boss dialogue, raises the cutscene camera's priority. While a cutscene runs, Update
 * keeps a target point between player and boss. EndCutscene lowers the priority and either unlocks
 * the player or, in the scene "Fase 5", hands over to the ending sequence. Arena barrier and boss
 * activation methods are there for outside callers such as animation events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using UnityEngine.SceneManagement;

public class CutsceneManager : MonoBehaviour
{
    public bool disablePlayerInput = true;
    public MonoBehaviour[] componentsToDisable;

    public GameObject player;
    public PlayerStatus playerStatus;
    public PlayerMovement playerMovement;
    public PlayerCombatController playerCombatController;
    public AbilityWheel playerAbilityWheel;
    public GameObject playerStatsCanvas;
    public Transform playerTransform;

    public GameObject Boss;
    public BossStatus bossStatus;
    public Transform bossTransform;
    public Animator bossAnim;
    public DialogueTrigger bossDialogueTrigger;

    public DialogueTrigger npcDialogueTrigger;

    public Transform cutsceneTarget;
    public CinemachineVirtualCamera cutsceneVCam;
    private bool inCutscene;
    public EndingSequenceController endingSequence;

    public GameObject arenaBarrier; // 🎯 bloqueio na arena
    public bool comingFromEnding;

    /// <summary>
    /// Precondition: the scene must hold objects tagged "Player" and "Boss", plus objects named
    /// "CutsceneTarget" and "BossCutscene", because each lookup result is dereferenced directly.
    /// </summary>
    void Awake()
    {
        player = GameObject.FindWithTag("Player");
        playerStatus = player.GetComponent<PlayerStatus>();
        playerMovement = player.GetComponent<PlayerMovement>();
        playerTransform = player.GetComponent<Transform>();
        playerCombatController = player.GetComponent<PlayerCombatController>();
        playerAbilityWheel = player.GetComponent<AbilityWheel>();
        playerStatsCanvas = GameObject.FindGameObjectWithTag("PlayerUIElements");

        Boss = GameObject.FindWithTag("Boss");
        bossStatus = Boss.GetComponent<BossStatus>();
        bossTransform = Boss.GetComponent<Transform>();
        bossAnim = Boss.GetComponent<Animator>();
        bossDialogueTrigger = Boss.GetComponent<DialogueTrigger>();

        cutsceneTarget = GameObject.Find("CutsceneTarget").GetComponent<Transform>();
        cutsceneVCam = GameObject.Find("BossCutscene").GetComponent<CinemachineVirtualCamera>();
    }

    void Update()
    {
        if (inCutscene)
            UpdateCutsceneCameraTarget();
    }

    public void StartCutscene()
    {
        inCutscene = true;

        // Cinemachine makes the highest-priority virtual camera live, so 20 here, against the 10
        // set in EndCutscene, lets this camera outrank lower ones. It is raised only for boss
        // dialogue, so NPC cutscenes keep the current camera.
        if (bossDialogueTrigger.inDialogueWithBoss)
        {
            // Prioridade máxima
            cutsceneVCam.Priority = 20;
        }

        LockPlayerActions();
    }

    public void EndCutscene()
    {
        cutsceneVCam.Priority = 10;

        inCutscene = false;
        // Exceção: se for a cena final, deixa o COROUTINE controlar tudo
        if (SceneManager.GetActiveScene().name == "Fase 5")
        {
            // Returning here skips UnlockPlayerActions, so the player stays locked and the HUD
            // stays hidden from LockPlayerActions.
            StartCoroutine(HandleFinalScene());
            return;
        }
        // Comportamento normal
        UnlockPlayerActions();
    }

    private IEnumerator HandleFinalScene()
    {
        yield return endingSequence.PlayEnding();
    }

    /// <summary>
    /// Hides the HUD, stops walking and turns off each movement action, then disables the combat
    /// and ability wheel components entirely.
    /// </summary>
    public void LockPlayerActions()
    {
        playerStatsCanvas.SetActive(false);

        playerMovement.lockedByCutscene = true;
        playerMovement.isWalking = false;
        playerMovement.DisableMove();
        playerMovement.DisableDash();
        playerMovement.DisableFlip();
        playerMovement.DisableJump();
        playerMovement.DisableSpellCast();
        playerMovement.DisableAttack();
        playerCombatController.enabled = false;
        playerAbilityWheel.enabled = false;
    }
    
    /// <summary>
    /// Unlock does not mirror LockPlayerActions. It clears the lock flag and re-enables attack,
    /// combat and the ability wheel, but it does not re-enable move, dash, flip, jump or spell
    /// cast. Passing false keeps the HUD hidden.
    /// </summary>
    public void UnlockPlayerActions(bool showHUD = true)
    {
        if (showHUD)
        {
            playerStatsCanvas.SetActive(true); // Reativa a HUD normalmente
        }

        playerMovement.lockedByCutscene = false;
        playerMovement.EnableAttack();
        playerCombatController.enabled = true;
        playerAbilityWheel.enabled = true;
    }

    public void OnStripesHidden()
    {
        Debug.Log("Evento recebido no CutsceneManager!");
        npcDialogueTrigger.OnStripesHidden(); // chama o tutorial no DialogueTrigger
    }

    /// <summary>
    /// Fills only references that are still null. The boss lookup falls back to an "NPC"-tagged
    /// object and sets only bossTransform, leaving Boss null.
    /// </summary>
    public void InitReferences()
    {
        if (player == null)
        {
            player = GameObject.FindWithTag("Player");
            playerTransform = player.transform;
            playerMovement = player.GetComponent<PlayerMovement>();
            playerCombatController = player.GetComponent<PlayerCombatController>();
        }

        if (Boss == null)
        {
            GameObject boss = GameObject.FindWithTag("Boss")
                              ?? GameObject.FindWithTag("NPC");
            bossTransform = boss.transform;
        }

        if (cutsceneTarget == null)
        {
            cutsceneTarget = GameObject.Find("CutsceneTarget").transform;
        }

        if (cutsceneVCam == null)
        {
            cutsceneVCam = GameObject.Find("BossCutscene").GetComponent<CinemachineVirtualCamera>();
        }
    }

    public void ActivateArenaBarrier() // ← Este é chamado no event de animação
    {
        // The barrier closes only while the boss is alive, so a dead boss never seals the arena.
        if (arenaBarrier != null && bossStatus != null && !bossStatus.dead)
        {
            arenaBarrier.SetActive(true);
        }
    }

    public void ActivateBoss()
    {
        if (bossStatus != null)
        {
            bossStatus.ActivateBoss();
        }
    }

    public void DeactivatearenaBarrier()
    {
        if (arenaBarrier != null)
        {
            arenaBarrier.SetActive(false);
        }
    }

    private void UpdateCutsceneCameraTarget()
    {
        // Example: player at (0,0,0) and boss at (4,2,0) give a midpoint of (2,1,0), which is
        // raised to (2,2.5,0).
        Vector3 targetPos = (playerTransform.position + bossTransform.position) / 2f;
        targetPos.y += 1.5f;

        cutsceneTarget.position = targetPos;
    }
}
