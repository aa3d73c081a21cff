using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class PlayerDialogue : MonoBehaviour
{
    public GameObject dialogueBox;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI dialogueText;
    public GameObject playerContinueHint;
    public PlayerMovement playerMovement;

    public void OnDialogueSubmit(InputAction.CallbackContext context)
    {
        // Only the started phase counts, so one press advances only one line.
        if (context.started)
        {
            DialogueManager.Instance.Advance();
        }
    }
    void Awake()
    {
        if (dialogueBox != null)
        {
            dialogueBox.SetActive(false);
        }
    }

    // Atualiza o player também para corrigir a rotação da dialogBox feita pelo player caso seja invertido o eixo
    void LateUpdate()
    {
        if (playerMovement != null && dialogueText != null && nameText != null)
        {
            // Copia a escala de X do player para a dialogueBox
            Vector3 dialogueBoxScale = dialogueBox.transform.localScale;

            // Mirrors the player's facing into the box scale so it flips with the player.
            if (playerMovement.transform.localScale.x < 0)
                dialogueBoxScale.x = -Mathf.Abs(dialogueBoxScale.x);
            else
                dialogueBoxScale.x = Mathf.Abs(dialogueBoxScale.x);

            dialogueBox.transform.localScale = dialogueBoxScale;
        }
    }
}
