/*
 * Ice projectile that flies in a straight line and reacts to the first collider it touches on a
 * target layer. It damages and freezes that target, plays an impact animation, then destroys
 * itself. SetDirection gives it its velocity, and without a hit it is destroyed after lifeTime
 * seconds.
 */
using UnityEngine;

public class IceSpike : MonoBehaviour
{
    [Header("Configuração")]
    public float speed = 10f;
    public float damage = 10f;
    public string targetTag = "Enemy";
    public float lifeTime = 5f; // Destrói o projétil se não atingir nada

    [SerializeField] private LayerMask targetLayers;

    private Vector2 direction = Vector2.right;
    private Rigidbody2D rb;
    private Animator animator;
    private Collider2D col;
    private bool hasCollided = false;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        col = GetComponent<Collider2D>();
    }

    /// <summary>
    /// Resets the hit state each time the object is enabled and schedules the lifetime destruction.
    /// </summary>
    private void OnEnable()
    {
        hasCollided = false;
        col.enabled = true;
        animator.Play("Start", -1, 0f);
        Invoke(nameof(DestroySelf), lifeTime);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (hasCollided) return;

        // Checa se o objeto atingido é da camada correta
        if (((1 << other.gameObject.layer) & targetLayers) != 0)
        {
            // The layer test shifts 1 by the layer number (layer 8 gives 256) and checks that bit
            // in targetLayers. hasCollided then limits this branch to one run per enable, so only
            // one target is hit.
            hasCollided = true;

            rb.velocity = Vector2.zero;
            col.enabled = false;

            // Dá dano
            IDamageable enemy = other.GetComponentInParent<IDamageable>();
            // Damage and freeze are looked up separately on the collider's parents, so a target
            // may receive either, both or neither.
            if (enemy != null)
            {
                AttackDetails attackDetails = new AttackDetails();
                attackDetails.damageAmount = damage;
                attackDetails.position = transform.position;

                enemy.TakeDamage(attackDetails);
                
            }

            IFreezable freezableEnemy = other.GetComponentInParent<IFreezable>();
            if (freezableEnemy != null)
            {
                freezableEnemy.Freeze(2f);
            }

            // Ativa animação de impacto
            animator.SetTrigger("Impact");

            // Aguarda a duração da animação "Impact" antes de destruir
            StartCoroutine(DestroyAfterAnimation("Impact"));
        }
    }

    /// <summary>
    /// Example: direction (-1, 0) with speed 10 gives velocity (-10, 0) and a 180° turn around Y;
    /// this relies on rb being fetched in Awake.
    /// </summary>
    public void SetDirection(Vector2 dir)
    {
        direction = dir;

        // Vira o sprite do projétil dependendo da direção
        if (dir.x < 0)
        {
            transform.rotation = Quaternion.Euler(0, 180, 0); // Vira para esquerda
        }
        else
        {
            transform.rotation = Quaternion.identity; // Padrão para direita
        }

        rb.velocity = direction * speed;
    }

    System.Collections.IEnumerator DestroyAfterAnimation(string clipName)
    {
        // Waits for the length of the clip named Impact, or 0.2 s when the controller or the clip
        // cannot be found.
        float animLength = GetAnimationClipLength(clipName);
        yield return new WaitForSeconds(animLength);
        DestroySelf();
    }

    float GetAnimationClipLength(string clipName)
    {
        if (animator.runtimeAnimatorController == null)
            return 0.2f;

        foreach (var clip in animator.runtimeAnimatorController.animationClips)
        {
            if (clip.name == clipName)
                return clip.length;
        }

        return 0.2f; // fallback
    }

    private void DestroySelf()
    {
        // Stops the pending lifetime Invoke when destruction comes from the impact path instead.
        CancelInvoke();
        Destroy(gameObject);
    }
}
