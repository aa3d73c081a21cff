/*
 * Hangs with zero gravity until the player enters its trigger, then shakes in place for
 * delayBeforeFall seconds and falls under gravityAfterFall. A nonzero gravityScale is what marks
 * it as falling, so collisions while hanging do nothing. On a collision while falling it damages a
 * player it hit and, with destroyOnImpact, turns off its physics and collider, then either plays a
 * Break animation or is destroyed half a second later.
 */
using System.Collections;
using UnityEngine;

public class IceStalactite : MonoBehaviour
{
    [Header("Configurações de Queda")]
    public float delayBeforeFall = 0.5f;
    public float gravityAfterFall = 3f;
    public bool destroyOnImpact = true;

    [Header("Dano ao Jogador")]
    public float damageAmount = 20f;

    private Rigidbody2D rb;
    private Animator animator;
    private bool hasFallen = false;
    private bool isBreaking = false;

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();

        rb.gravityScale = 0f;
        hasFallen = false;
        isBreaking = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // hasFallen makes later trigger entries start no second shake.
        if (!hasFallen && other.CompareTag("Player"))
        {
            hasFallen = true;
            StartCoroutine(ShakeBeforeFall());
        }
    }

    private IEnumerator ShakeBeforeFall()
    {
        Vector3 originalPos = transform.position;
        float t = 0f;
        while (t < delayBeforeFall)
        {
            // Offsets are up to 0.05 units around the saved position, which is restored before the
            // drop so the fall starts from the exact hanging spot.
            transform.position = originalPos + (Vector3)Random.insideUnitCircle * 0.05f;
            t += Time.deltaTime;
            yield return null;
        }
        transform.position = originalPos;
        DropTrap();
    }

    private void DropTrap()
    {
        rb.gravityScale = gravityAfterFall;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // isBreaking drops further contacts once the break has begun.
        if (isBreaking || rb.gravityScale == 0f) return; // still hanging

        if (collision.gameObject.CompareTag("Player"))
        {
            PlayerStatus playerStatus = collision.gameObject.GetComponent<PlayerStatus>();
            if (playerStatus != null)
            {
                playerStatus.TakeDamage(damageAmount, transform.position);
            }
        }

        if (destroyOnImpact)
        {
            BreakIce();
        }
    }

    private void BreakIce()
    {
        isBreaking = true;
        rb.simulated = false;
        GetComponent<Collider2D>().enabled = false;

        if (animator != null)
        {
            animator.SetTrigger("Break");
        }
        else
        {
            Destroy(gameObject, 0.5f);
        }
    }

    /// <summary>
    /// With an Animator present, BreakIce leaves the object alive, and it is removed only when this
    /// public method is called.
    /// </summary>
    public void DestroyAfterAnimation()
    {
        Destroy(gameObject);
    }
}
