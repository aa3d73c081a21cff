using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the character, fires its "Abrir" trigger, then hides it after a fixed time.
/// </summary>
public class AbrindoCirculoTransicao : MonoBehaviour
{
    [Header("Referências")]
    public Animator animator; // Animator do personagem
    public float tempoDaAnimacao = 2f; // Tempo que a animação dura (em segundos)

    void Start()
    {
        if (animator != null)
        {
            animator.gameObject.SetActive(true); // Ativa o personagem
            animator.SetTrigger("Abrir");        // Inicia a animação
            // Hiding comes from tempoDaAnimacao, not the clip length, so the two must match.
            StartCoroutine(DesativarDepois());   // Inicia a corrotina para desativar
        }
        else
        {
            Debug.LogWarning("Nenhum Animator atribuído ao script AbrindoCirculoTransicao.");
        }
    }

    IEnumerator DesativarDepois()
    {
        yield return new WaitForSeconds(tempoDaAnimacao);
        // If this object is disabled first, the coroutine stops and the character stays visible.
        animator.gameObject.SetActive(false); // Desativa o personagem
    }
}
