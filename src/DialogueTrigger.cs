/*
 * Runs one-time dialogue cutscenes for NPCs and bosses. On the player's first entry for a
 * cutsceneID, DialogueTrigger marks the ID as played, shows the cutscene stripes and starts its
 * Dialogue through an NPCDialogueManager. It also registers itself with the DialogueManager
 * singleton, whose Advance routes each submit back to it. When the queue empties, an NPC dialogue
 * hides the stripes and a boss dialogue fires the animator's ActivateBoss trigger. The
 * stripes-hidden callback then grants the NPC's abilities and shows their tutorials one after
 * another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.EventSystems;
using UnityEngine.Localization;

/// <summary>
/// One spoken line. A speaker of exactly "Player" routes it to the player's box. The two flags
/// choose a localized or plain name and an optional colour. speakerTransform is where the NPC
/// bubble gets attached.
/// </summary>
[System.Serializable]
public class DialogueLine
{
    public string speaker;
    public string speakerName;
    public LocalizedString localizedSpeakerName;
    public bool useLocalizedSpeakerName;
    public Transform speakerTransform;

    public bool useLocalizedText;
    public LocalizedString sentence;

    public bool useNameColor;
    public Color nameColor = Color.white;
}

[System.Serializable]
public class Dialogue
{
    public DialogueLine[] lines;
}

public class DialogueManager : MonoBehaviour
{
    public static DialogueManager Instance;
    public DialogueTrigger currentTrigger;

    void Awake()
    {
        // A second instance destroys its own object, so the first survives scene loads and holds
        // the current trigger.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void Advance()
    {
        // Does nothing while no trigger is registered, for example after EndDialogue cleared it.
        currentTrigger?.AdvanceDialogue();
    }
}

public class DialogueTrigger : MonoBehaviour
{
    public Dialogue dialogue;
    public Dialogue finalDialogue;
    public GameObject cutscene;
    public CutsceneManager cutsceneManager;
    public Animator cutsceneAnim;
    [SerializeField] private TutorialWindow tutorialWindow;
    [SerializeField] private AbilityTutorialDatabase tutorialDatabase;
    private bool playerInRange;
    private bool inDialogueWithNPC;

    [SerializeField] public NPCDialogueManager npcDialogueManager;

    public string cutsceneID;

    [Header("Boss Settings")]
    public BossStatus bossStatus;
    public bool inDialogueWithBoss;
    public bool isBossDialogue;

    void Awake()
    {
        // Requires cutscene to be assigned and an object named "TutorialWindow" to exist.
        // bossStatus is found only when this same object carries BossStatus.
        cutsceneManager = cutscene.GetComponentInChildren<CutsceneManager>();
        cutsceneAnim = cutscene.GetComponentInChildren<Animator>();
        bossStatus = GetComponent<BossStatus>();

        tutorialWindow = GameObject.Find("TutorialWindow").GetComponent<TutorialWindow>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
            return;

        // 🔴 BOSS OU DIÁLOGO JÁ ASSISTIDO
        if (GameManager.Instance.HasPlayed(cutsceneID))
        {
            // ⚔️ BOSS JÁ ATIVO
            if (isBossDialogue && bossStatus != null)
            {
                // Reached only when the ID was already played, so re-entering a boss area skips
                // the dialogue and goes straight to activating the boss.
                bossStatus.ActivateBoss();
            }

            return;
        }

        // 🟢 PRIMEIRA VEZ
        GameManager.Instance.MarkPlayed(cutsceneID);

        // The ID is marked before the dialogue runs, so leaving and re-entering mid-dialogue takes
        // the repeat branch instead of restarting.
        playerInRange = true;

        // The "Boss" tag alone picks the mode; any other tagged object is treated as an NPC.
        inDialogueWithBoss = gameObject.CompareTag("Boss");
        inDialogueWithNPC = !inDialogueWithBoss;

        cutscene.SetActive(true);
        cutsceneAnim.SetTrigger("ActivateStripes");

        TriggerDialogue(); // 🔊 só aqui
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
            playerInRange = false;
    }

    public void EndDialogue()
    {
        if (DialogueManager.Instance.currentTrigger == this)
        {
            DialogueManager.Instance.currentTrigger = null;
        }
    }

    /// <summary>
    /// Once both flags are false, extra submits do nothing, which keeps NPCDialogueManager from
    /// dequeuing an empty queue.
    /// </summary>
    public void AdvanceDialogue()
    {
        if (inDialogueWithNPC)
            HandleNPCDialogue();
        else if (inDialogueWithBoss)
            HandleBossDialogue();
    }

    private void HandleNPCDialogue()
    {
        ContinueDialogue();

        if (DialogueFinished())
        {
            inDialogueWithNPC = false;
            cutsceneAnim.SetTrigger("DeactivateStripes");
        }
    }

    /// <summary>
    /// CutsceneManager.OnStripesHidden forwards here. Abilities are granted only when this object
    /// has an NPCAbilityGiver.
    /// </summary>
    public void OnStripesHidden()
    {
        Debug.Log("Chamando tutorial no DialogueTrigger!");

        // pega o NPCAbilityGiver do NPC
        NPCAbilityGiver giver = GetComponent<NPCAbilityGiver>();
        if (giver != null)
        {
            // entrega as habilidades
            giver.GiveAbilities();

            // inicia os tutoriais para cada habilidade entregue
            StartCoroutine(ShowAbilityTutorials(giver.abilitiesToUnlock));
        }
    }

    private IEnumerator ShowAbilityTutorials(string[] abilityNames)
    {
        // Tutorials appear one at a time, each waiting until the window reports closed. Names with
        // no database entry are skipped without waiting.
        foreach (string abilityName in abilityNames)
        {
            var tutorial = tutorialDatabase.GetTutorial(abilityName);
            if (tutorial != null)
            {
                tutorialWindow.ShowTutorial(
                    tutorial.localizedTitle,
                    tutorial.localizedDescription,
                    tutorial.tutorialClip
                );

                // espera até o player fechar a tutorial window
                yield return new WaitUntil(() => tutorialWindow.IsClosed);
            }
        }
        
    }
    
    private void HandleBossDialogue()
    {
        ContinueDialogue();

        if (DialogueFinished())
        {
            inDialogueWithBoss = false;
            cutsceneAnim.SetTrigger("ActivateBoss");
        }
    }

    /// <summary>
    /// Registering as currentTrigger first is what lets submits reach AdvanceDialogue. Without a
    /// manager it only logs, and the trigger stays registered.
    /// </summary>
    public void TriggerDialogue()
    {
        DialogueManager.Instance.currentTrigger = this;

        // Usa o NPCDialogueManager para NPCs normais e Boss
        if (npcDialogueManager != null)
        {
            npcDialogueManager.StartDialogue(dialogue);
        }
        else
        {
            Debug.LogError($"DialogueTrigger em {gameObject.name} não tem NPCDialogueManager!");
        }
    }
    /// <summary>
    /// This reuses the boss path by setting inDialogueWithBoss, so the end of the final dialogue
    /// also fires ActivateBoss. It neither checks nor marks cutsceneID.
    /// </summary>
    public void TriggerFinalDialogue()
    {
        DialogueManager.Instance.currentTrigger = this;
        cutscene.SetActive(true);
        cutsceneAnim.SetTrigger("ActivateStripes");
        inDialogueWithBoss = true;

        // Usa o NPCDialogueManager para NPCs normais e Boss
        if (npcDialogueManager != null)
        {
            npcDialogueManager.StartDialogue(finalDialogue);
        }
        else
        {
            Debug.LogError($"DialogueTrigger em {gameObject.name} não tem NPCDialogueManager!");
        }
    }

    public void ContinueDialogue()
    {
        if (npcDialogueManager != null)
        {
            npcDialogueManager.DisplayNextSentence();
        }
    }

    public bool DialogueFinished()
    {
        // Returns false without a manager, so such a trigger never reaches its end-of-dialogue
        // transitions.
        return npcDialogueManager != null && npcDialogueManager.IsDialogueFinished();
    }
}
