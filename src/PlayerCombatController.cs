using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The player's melee attack: the input starts it, the animation's hit frame deals the damage and
/// its end clears the attack flags.
/// </summary>
public class PlayerCombatController : MonoBehaviour
{
    [Header("Attack")]
    public float attackDamage = 10f;
    public Transform attackHitBoxPos;
    public float attackRadius = 0.5f;
    public LayerMask whatIsDamageable;

    [Header("States")]
    public bool isAttacking;
    public bool isAirAttacking;

    private PlayerMovement playerMovement;
    private PlayerSound playerSound;
    private Animator anim;

    private void Awake()
    {
        playerMovement = GetComponent<PlayerMovement>();
        playerSound = GetComponent<PlayerSound>();
        anim = GetComponent<Animator>();
    }

    public void Attack(InputAction.CallbackContext context)
    {
        if (!context.performed) return;
        if (!playerMovement.canAttack || isAttacking || isAirAttacking) return;

        if (playerMovement.isGrounded)
            isAttacking = true;
        else
            isAirAttacking = true;

        anim.SetTrigger("Attack");
    }

    /// <summary>
    /// Animation event on the attack's hit frame: each IDamageable in reach takes the damage.
    /// </summary>
    public void CheckAttackHitBox()
    {
        foreach (Collider2D hit in Physics2D.OverlapCircleAll(attackHitBoxPos.position, attackRadius, whatIsDamageable))
        {
            // A collider on the layer without IDamageable (e.g. BasicEnemyController2) takes no damage.
            IDamageable target = hit.GetComponentInParent<IDamageable>();
            if (target != null)
            {
                AttackDetails attackDetails = new AttackDetails();
                attackDetails.damageAmount = attackDamage;
                attackDetails.position = transform.position;
                target.TakeDamage(attackDetails);
            }
        }

        playerSound.PlaySound(playerSound.attackSound);
    }

    /// <summary>
    /// Animation event at the end of the attack.
    /// </summary>
    public void FinishAttack()
    {
        isAttacking = false;
        isAirAttacking = false;
    }
}
