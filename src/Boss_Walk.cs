using UnityEngine;

/// <summary>
/// Animator state behaviour for patrolling: the boss moves between BossFlip's pointA and pointB on
/// the x axis, keeping its own y, and attacks when the player is close and on the expected side.
/// The patrol target lives on BossFlip, so it survives leaving and re-entering this state.
/// </summary>
public class Boss_Walk : StateMachineBehaviour
{
    public float speed = 2.5f;
    public float meleeAttackRange = 3f;
    public float rangedAttackRange = 6f;
    public float rageRange;
    public float enragedRangedAttackRange = 6f;

    Transform player;

    Vector2 currentTarget;

    Rigidbody2D bossRB;
    Transform bossTransform;

    BossFlip bossFlip;
    BossStatus bossStatus;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        bossRB = animator.GetComponent<Rigidbody2D>();
        bossTransform = animator.transform;
        bossFlip = animator.GetComponent<BossFlip>();
        bossStatus = animator.GetComponent<BossStatus>();

        // A zero target means no target has been set yet, so the patrol resumes its old target on
        // re-entry.
        if (bossFlip.currentTarget == Vector2.zero)
        {
            // Começa indo pro pointA (mantendo o Y do boss)
            bossFlip.currentTarget = new Vector2(bossFlip.pointA.position.x, bossRB.position.y);
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (player == null || bossRB == null)
        {
            return;
        }

        float facingDirection = Mathf.Sign(bossTransform.localScale.x); // direção que o boss tá olhando (1 = direita, -1 = esquerda)
        float playerDirection = Mathf.Sign(player.position.x - bossRB.position.x); // direção do player relativo ao boss

        // Movimentação do patrol
        Vector2 newPos = Vector2.MoveTowards(bossRB.position, bossFlip.currentTarget, speed * Time.fixedDeltaTime);
        bossRB.MovePosition(newPos);

        // Troca de ponto (em X)
        if (Vector2.Distance(bossRB.position, bossFlip.currentTarget) < 0.1f)
        {
            // This matches because currentTarget.x was copied from pointA; any other x, for
            // example after pointA moves, sends the boss back to pointA.
            if (Mathf.Approximately(bossFlip.currentTarget.x, bossFlip.pointA.position.x))
            {
                bossFlip.currentTarget = new Vector2(bossFlip.pointB.position.x, bossRB.position.y);
                bossFlip.Flip();
            }

            else
            {
                bossFlip.currentTarget = new Vector2(bossFlip.pointA.position.x, bossRB.position.y);
                bossFlip.Flip();
            }

            // Flip always toggles the scale and facingDirection; LookAtTarget then flips the scale
            // back only if it is on the wrong side for the new target's x.
            bossFlip.LookAtTarget(bossFlip.currentTarget, animator.transform);
        }

        // Check ataque melee

        float distance = Vector2.Distance(player.position, bossRB.position);
        // The same side rule as in chasing: attacks need the player opposite the localScale sign,
        // and melee takes precedence over ranged.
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
        animator.ResetTrigger("MeleeAttack");
        animator.ResetTrigger("RangedAttack");
    }
}
