using UnityEngine;

public class BossAttacks : MonoBehaviour
{
    public int attackDamage = 20;
    public int enragedAttackDamage = 40;
    public float meleeAttackRange = 1f;
    public float meleeAttackRange2 = 1f;
    public float rangedAttackRange = 1f;

    public Rigidbody2D rb;

    [Header("Movimentação do Soco")]
    public float retreatDistance = 1f;
    public float retreatSpeed = 3f;
    public float dashSpeed = 6f;
    public float returnSpeed = 4f;
    public bool isAttacking;

    public Vector3 attackOffset;      // posição do ponto central da área de ataque
    public Vector3 attackOffset2;      // posição do ponto central da área de ataque
    public Vector3 rangedOffset;       // posição do ponto central da área de ataque
    public Vector2 rangedBoxSize = new Vector2(1f, 1f);
    public LayerMask attackMask;      // layer dos objetos que podem ser atacados

    public float rangedBoxAngle;

    private Vector2 originalPosition;


    public void Attack()
    {
        // Calcula a posição final com base na direção do sprite
        Vector3 attackPos =
            transform.position + new Vector3(attackOffset.x * Mathf.Sign(transform.localScale.x), attackOffset.y, 0f);

        Vector3 attackPos2 =
           transform.position;
           attackPos2 += new Vector3(attackOffset2.x * Mathf.Sign(transform.localScale.x), attackOffset2.y, 0f);

        // Verifica se algum inimigo está dentro da área de ataque
        Collider2D hit = Physics2D.OverlapCircle(attackPos, meleeAttackRange, attackMask);

        if (hit != null)
        {
            // GetComponent assumes every collider on attackMask carries PlayerStatus.
            hit.GetComponent<PlayerStatus>().TakeDamage(attackDamage, transform.position);
        }

        // A target overlapping both circles takes damage twice in one call.
        Collider2D hit2 = Physics2D.OverlapCircle(attackPos2, meleeAttackRange2, attackMask);

        if (hit2 != null)
        {
            hit2.GetComponent<PlayerStatus>().TakeDamage(attackDamage, transform.position);
        }
    }

    public void RangedAttack()
    {
        // Calcula a posição final com base na direção do sprite
        Vector3 attackPos =
            transform.position + new Vector3(rangedOffset.x * Mathf.Sign(transform.localScale.x), rangedOffset.y, 0f);


        // Verifica se algum inimigo está dentro da área de ataque
        Collider2D hit = Physics2D.OverlapBox(attackPos, rangedBoxSize, rangedBoxAngle, attackMask);

        if (hit != null)
        {
            hit.GetComponent<PlayerStatus>().TakeDamage(attackDamage, transform.position);
        }
    }

    /// <summary>
    /// Same areas as Attack, but both circles deal enragedAttackDamage.
    /// </summary>
    public void EnragedAttack()
    {
        // Calcula a posição final com base na direção do sprite
        Vector3 attackPos =
            transform.position + new Vector3(attackOffset.x * Mathf.Sign(transform.localScale.x), attackOffset.y, 0f);

        Vector3 attackPos2 =
        transform.position;
        attackPos2 += new Vector3(attackOffset2.x * Mathf.Sign(transform.localScale.x), attackOffset2.y, 0f);

        // Verifica se algum inimigo está dentro da área de ataque
        Collider2D hit = Physics2D.OverlapCircle(attackPos, meleeAttackRange, attackMask);

        if (hit != null)
        {
            hit.GetComponent<PlayerStatus>().TakeDamage(enragedAttackDamage, transform.position);
        }

        Collider2D hit2 = Physics2D.OverlapCircle(attackPos2, meleeAttackRange2, attackMask);

        if (hit2 != null)
        {
            hit2.GetComponent<PlayerStatus>().TakeDamage(enragedAttackDamage, transform.position);
        }
    }

    public void EnragedRangedAttack()
    {
        // Calcula a posição final com base na direção do sprite
        Vector3 attackPos =
            transform.position + new Vector3(rangedOffset.x * Mathf.Sign(transform.localScale.x), rangedOffset.y, 0f);


        // Verifica se algum inimigo está dentro da área de ataque
        Collider2D hit = Physics2D.OverlapBox(attackPos, rangedBoxSize, rangedBoxAngle, attackMask);

        if (hit != null)
        {
            hit.GetComponent<PlayerStatus>().TakeDamage(enragedAttackDamage, transform.position);
        }
    }

    /// <summary>
    /// The position is stored here and later used by ReturnToOriginal, so StartRetreat must run
    /// before it in the attack sequence.
    /// </summary>
    public void StartRetreat()
    {
        originalPosition = rb.position;
        // Stopping coroutines first keeps two MoveTo loops from pulling the body toward different
        // targets.
        StopAllCoroutines();
        // Retreat moves opposite to the x scale sign; its size follows the scale magnitude, so a
        // scale of 2 doubles the retreat.
        StartCoroutine(MoveTo(originalPosition - new Vector2(transform.localScale.x * retreatDistance, 0), retreatSpeed));
    }

    public void DashForward()
    {
        StopAllCoroutines();
        // Only the horizontal velocity is replaced, so gravity and falling are kept; the impulse
        // is cleared after 0.2 seconds.
        rb.velocity = new Vector2(dashSpeed * transform.localScale.x, rb.velocity.y);
        Invoke(nameof(StopMovement), 0.2f); // curto impulso
    }

    public void ReturnToOriginal()
    {
        StopAllCoroutines();
        StartCoroutine(MoveTo(originalPosition, returnSpeed));
    }

    void StopMovement()
    {
        rb.velocity = Vector2.zero;
    }

    System.Collections.IEnumerator MoveTo(Vector2 target, float speed)
    {
        // The loop ends within 0.05 units of the target and then snaps onto it exactly.
        while (Vector2.Distance(rb.position, target) > 0.05f)
        {
            // Writing rb.position directly teleports the body each frame rather than moving it
            // through physics.
            rb.position = Vector2.MoveTowards(rb.position, target, speed * Time.deltaTime);
            yield return null;
        }
        rb.position = target;
    }

    private void OnDrawGizmosSelected()
    {
        // Mostra os círculos de melee no editor
        Vector3 attackPos = transform.position;
        Vector3 attackPos2 = transform.position;

        attackPos +=
            new Vector3(attackOffset.x * Mathf.Sign(transform.localScale.x), attackOffset.y, 0f);
        attackPos2 +=
            new Vector3(attackOffset2.x * Mathf.Sign(transform.localScale.x), attackOffset2.y, 0f);

        Gizmos.DrawWireSphere(attackPos, meleeAttackRange);
        Gizmos.DrawWireSphere(attackPos2, meleeAttackRange2);

        // Mostra a caixa do ataque ranged no editor
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(
            transform.position + new Vector3(rangedOffset.x * Mathf.Sign(transform.localScale.x), rangedOffset.y, 0f),
            rangedBoxSize
        );
    }
}
