using UnityEngine;

/// <summary>
/// Animator state behaviour for the chasing state: each update it turns the boss toward the player,
/// slides it horizontally toward the player's x through the Rigidbody2D, and sets MeleeAttack or
/// RangedAttack when the player is in range on the expected side. The triggers are cleared when the
/// state exits.
/// </summary>
public class Boss_Run : StateMachineBehaviour
{
    public float speed = 2.5f;
    public float meleeAttackRange = 3f;
    public float rangedAttackRange = 6f;

    Transform player;
    Rigidbody2D bossRB;
    Transform bossTransform;

    BossFlip bossFlip;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Needs an object tagged Player to exist whenever the state is entered.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        bossRB = animator.GetComponent<Rigidbody2D>();
        bossTransform = animator.transform;
        bossFlip = animator.GetComponent<BossFlip>();
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (player == null || bossRB == null)
        {
            return;
        }

        float facingDirection = Mathf.Sign(bossTransform.localScale.x); // direção que o boss tá olhando (1 = direita, -1 = esquerda)
        float playerDirection = Mathf.Sign(player.position.x - bossRB.position.x); // direção do player relativo ao boss
        bossFlip.LookAtPlayer();
        // Movimento até o player (em X)
        Vector2 targetPosition = new Vector2(player.position.x, bossRB.position.y);
        Vector2 newPos = Vector2.MoveTowards(bossRB.position, targetPosition, speed * Time.fixedDeltaTime);
        bossRB.MovePosition(newPos);

        // Check ataque melee

        float distance = Vector2.Distance(player.position, bossRB.position);
        // Fires only when the player's side is opposite the localScale sign: with scale x of -1
        // and the player to the right (+1), the check passes. Melee is tested first, so inside
        // meleeAttackRange the ranged trigger is never set.
        if (distance <= meleeAttackRange && -facingDirection == playerDirection)
        {
            animator.SetTrigger("MeleeAttack");
        }

        // Ou ataque ranged
        else if (distance <= rangedAttackRange && -facingDirection == playerDirection)
        {
            animator.SetTrigger("RangedAttack");
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Clears triggers set during this state so they don't start an attack after leaving it.
        animator.ResetTrigger("RangedAttack");
        animator.ResetTrigger("MeleeAttack");

    }
}
