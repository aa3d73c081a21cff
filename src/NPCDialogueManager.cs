/*
 * Plays a Dialogue line by line in speech boxes. StartDialogue fills a queue, and each
 * DisplayNextSentence dequeues one line, attaches the NPC bubble above its speaker, shows either
 * the player's box or the NPC's box, and starts ShowDialogue. ShowDialogue waits for the localized
 * name and sentence, then types the sentence character by character, and after the last line hides
 * both boxes once typing ends. Before starting new work, each call stops the previous typing and
 * loading coroutines, which are kept in shared handles. LateUpdate keeps the bubble upright and
 * facing the right way.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.InputSystem;

public class NPCDialogueManager : MonoBehaviour
{
    [Header("UI Elements")]
    public GameObject npcDialogueBox;
    public TextMeshProUGUI npcNameText;
    public TextMeshProUGUI npcDialogueText;
    public GameObject continueHint;
    public PlayerDialogue playerDialogue;

    private Queue<DialogueLine> lines;
    private Coroutine typingCoroutine;
    private Coroutine dialogueCoroutine;
    private GameObject player;

    private NPCAbilityGiver npcAbilityGiver;

    public float typingSpeed = 0.05f;
    public Transform currentSpeaker;

    /// <summary>
    /// The queue is created here, so StartDialogue must not run before Start. The name and text
    /// fields are replaced by children named "NameText" and "DialogueText".
    /// </summary>
    void Start()
    {
        lines = new Queue<DialogueLine>();

        if (npcDialogueBox != null)
        {
            npcNameText = npcDialogueBox.transform.Find("NameText").GetComponent<TextMeshProUGUI>();
            npcDialogueText = npcDialogueBox.transform.Find("DialogueText").GetComponent<TextMeshProUGUI>();
            npcDialogueBox.SetActive(false);
        }
        npcAbilityGiver = GetComponent<NPCAbilityGiver>();
    }

    /// <summary>
    /// Matches the sign of the bubble's x scale to this object's x scale; for example, -1 here
    /// makes the bubble -|x|, so the two flips cancel while the bubble sits under this object. The
    /// hint's scale is always forced positive.
    /// </summary>
    void LateUpdate()
    {
        // Cancela rotação
        transform.rotation = Quaternion.identity;

        if (npcDialogueBox != null)
        {
            Vector3 bubbleScale = npcDialogueBox.transform.localScale;

            if (transform.localScale.x < 0)
                bubbleScale.x = -Mathf.Abs(bubbleScale.x);
            else
                bubbleScale.x = Mathf.Abs(bubbleScale.x);

            npcDialogueBox.transform.localScale = bubbleScale;

            if (continueHint != null)
            {
                Vector3 hintScale = continueHint.transform.localScale;
                hintScale.x = Mathf.Abs(hintScale.x);
                hintScale.y = Mathf.Abs(hintScale.y);
                continueHint.transform.localScale = hintScale;
            }
        }
    }

    private void EnsurePlayerDialogue()
    {
        if (playerDialogue == null)
        {
            GameObject playerObj = GameObject.FindWithTag("Player");
            if (playerObj != null)
            {
                playerDialogue = playerObj.GetComponent<PlayerDialogue>();
            }
        }
    }

    public void StartDialogue(Dialogue dialogue)
    {
        EnsurePlayerDialogue();

        // An empty or null dialogue returns before Clear, so any earlier queue is left as it was.
        if (dialogue == null || dialogue.lines == null || dialogue.lines.Length == 0)
        {
            Debug.LogError("Dialogue vazio ou nulo!");
            return;
        }

        // Starting a new dialogue discards any lines not yet shown.
        lines.Clear();

        foreach (DialogueLine line in dialogue.lines)
        {
            lines.Enqueue(line);
        }

        DisplayNextSentence();
    }

    public void DisplayNextSentence()
    {
        if (continueHint != null)
            continueHint.SetActive(false);

        if (playerDialogue.playerContinueHint != null)
            playerDialogue.playerContinueHint.SetActive(false);

        EnsurePlayerDialogue();
        // Precondition: the queue is not empty, since Dequeue throws on an empty queue.
        // DialogueTrigger stops calling once IsDialogueFinished is true.
        DialogueLine line = lines.Dequeue();

        currentSpeaker = line.speakerTransform;

        // Posiciona a bubble AGORA que o speaker já foi definido
        PositionBubbleAboveSpeaker(currentSpeaker);

        // The comparison is exact and case-sensitive; any other speaker value uses the NPC bubble.
        bool isPlayer = line.speaker == "Player";

        playerDialogue.dialogueBox.SetActive(isPlayer);
        npcDialogueBox.SetActive(!isPlayer);

        // Reposiciona a bubble
        if (!isPlayer)
        {
            PositionBubbleAboveSpeaker(currentSpeaker);
        }

        if (typingCoroutine != null)
            StopCoroutine(typingCoroutine);

        npcDialogueBox.SetActive(!isPlayer);

        if (typingCoroutine != null)
            StopCoroutine(typingCoroutine);

        // A line still waiting for its localized text is dropped too.
        if (dialogueCoroutine != null)
            StopCoroutine(dialogueCoroutine);

        // The handle is kept so that the next line can stop this one while it still waits for
        // localization.
        dialogueCoroutine = StartCoroutine(ShowDialogue(line, isPlayer));
    }

    private void PositionBubbleAboveSpeaker(Transform speaker)
    {
        if (speaker == null || npcDialogueBox == null)
            return;

        // Usa o overload SetParent(Transform, bool)
        // true = preserva escala global
        npcDialogueBox.transform.SetParent(speaker, true);

        // Posição acima do falante, em espaço local
        npcDialogueBox.transform.localPosition = new Vector3(0f, 2.5f, 0f);
    }

    private System.Collections.IEnumerator ShowDialogue(DialogueLine line, bool isPlayer)
    {
        string finalSpeakerName;

        if (line.useLocalizedSpeakerName)
        {
            // Yielding the async operation pauses this coroutine until the localized name is
            // resolved.
            var nameOp = line.localizedSpeakerName.GetLocalizedStringAsync();
            yield return nameOp;
            finalSpeakerName = nameOp.Result;
        }
        else
        {
            finalSpeakerName = line.speakerName;
        }

        if (line.useNameColor)
        {
            string colorHex = ColorUtility.ToHtmlStringRGB(line.nameColor);
            // Wraps the name in a rich-text colour tag; white gives "<color=#FFFFFF>Name</color>".
            finalSpeakerName = $"<color=#{colorHex}>{finalSpeakerName}</color>";
        }

        // The sentence is always resolved through its LocalizedString.
        var sentenceOp = line.sentence.GetLocalizedStringAsync();
        yield return sentenceOp;

        string finalSentence = sentenceOp.Result;

        if (isPlayer)
        {
            // The player's box shows the plain speakerName, without localization or colour.
            playerDialogue.nameText.text = line.speakerName;
            typingCoroutine = StartCoroutine(TypeSentence(playerDialogue.dialogueText, finalSentence));
        }
        else
        {
            npcNameText.text = finalSpeakerName;
            typingCoroutine = StartCoroutine(TypeSentence(npcDialogueText, finalSentence));
        }

        // If that was the last line, the boxes are hidden only once it is typed out.
        if (IsDialogueFinished())
        {
            // Yielding on the Coroutine handle waits until TypeSentence ends. If this coroutine is
            // stopped first by a new line, EndDialogue is not reached.
            yield return typingCoroutine;
            EndDialogue();
        }
    }

    /// <summary>
    /// Hints stay hidden while typing and appear once the sentence is complete. Example: "Hi!" at
    /// 0.05 takes about 0.15 seconds. WaitForSeconds uses scaled time, so typing halts when the
    /// time scale is zero.
    /// </summary>
    private System.Collections.IEnumerator TypeSentence(TextMeshProUGUI textComponent, string sentence)
    {
        if (continueHint != null)
            continueHint.SetActive(false);

        if (playerDialogue.playerContinueHint != null)
            playerDialogue.playerContinueHint.SetActive(false);

        textComponent.text = "";
        foreach (char c in sentence.ToCharArray())
        {
            textComponent.text += c;
            yield return new WaitForSeconds(typingSpeed);
        }

        if (continueHint != null)
            continueHint.SetActive(true);

        if (playerDialogue.playerContinueHint != null)
            playerDialogue.playerContinueHint.SetActive(true);
    }

    /// <summary>
    /// Only hides the boxes; the queue and DialogueManager's current trigger are left unchanged.
    /// </summary>
    public void EndDialogue()
    {
        if (playerDialogue != null)
            playerDialogue.dialogueBox.SetActive(false);

        if (npcDialogueBox != null)
            npcDialogueBox.SetActive(false);

        Debug.Log("End of conversation.");
    }

    public bool IsDialogueFinished()
    {
        // True once the line just dequeued was the last one.
        return lines.Count == 0;
    }

    
}
