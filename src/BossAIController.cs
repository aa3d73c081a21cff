/*
 * Chooses the boss's next attack from its distance to the object tagged Player and sets the
 * matching Animator trigger, at most once per attackCooldown seconds. The player reference comes
 * from Start or from WaitForPlayer, and DecideNextAction does nothing until it exists.
 * EnableAttackState and DisableAttackState toggle isAttacking, which BossStatus reads to skip the
 * Hurt trigger.
 */
using UnityEngine;

public class BossAIController : MonoBehaviour
{
    public enum AttackType { None, Melee, Ranged }

    [Header("Referências")]
    public GameObject player;
    public Transform playerTransform;
    public Animator animator;

    [Header("Configurações")]
    public float meleeRange = 2f;
    public float rangedRange = 6f;
    public float attackCooldown = 2f;
    public bool isAttacking;

    /// <summary>
    /// Starts at 0, so with attackCooldown 2 nothing is chosen before Time.time reaches 2 (at 1.5,
    /// 1.5 &lt; 0 + 2 returns early).
    /// </summary>
    private float lastAttackTime;

    private void Start()
    {
        player = GameObject.FindWithTag("Player");
        // The Player may spawn later; WaitForPlayer then picks it up.
        if (player != null)
            playerTransform = player.transform;
        else
            StartCoroutine(WaitForPlayer());
    }

    System.Collections.IEnumerator WaitForPlayer()
    {
        while (player == null)
        {
            player = GameObject.FindWithTag("Player");
            if (player != null)
                playerTransform = player.transform;

            yield return null;
        }
    }

    public void DecideNextAction()
    {
        if (playerTransform == null)
        {
            return;
        }

        if (Time.time < lastAttackTime + attackCooldown)
        {
            return; // ainda em cooldown
        }

        float distance = Vector2.Distance(playerTransform.position, transform.position);

        AttackType chosenAttack = ChooseAttack(distance);

        // Aqui apenas seleciona o trigger correspondente
        if (chosenAttack == AttackType.Melee)
        {
            animator.SetTrigger("MeleeAttack");
        }
        else if (chosenAttack == AttackType.Ranged)
        {
            animator.SetTrigger("RangedAttack");
        }

        // Stamped only once the cooldown has passed, so calls made during the cooldown don't
        // extend it.
        lastAttackTime = Time.time;
    }

    /// <summary>
    /// Within meleeRange, melee is picked about 70% of the time. Up to rangedRange it is an even
    /// split, and beyond that it is always ranged. With the defaults, distance 4 falls in the
    /// middle band, and None is never returned.
    /// </summary>
    private AttackType ChooseAttack(float distance)
    {
        if (distance <= meleeRange)
        {
            if (Random.value > 0.3f)
                return AttackType.Melee;

            return AttackType.Ranged;
        }
        else if (distance <= rangedRange)
        {
            if (Random.value > 0.5f)
                return AttackType.Ranged;

            return AttackType.Melee;
        }
        else
        {
            return AttackType.Ranged; // distante
        }
    }

    public void EnableAttackState()
    {
        isAttacking = true;
    }

    public void DisableAttackState()
    {
        isAttacking = false;
    }
}
