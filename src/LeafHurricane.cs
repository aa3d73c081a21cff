using UnityEngine;

/// <summary>
/// Leaf hurricane of the Autumn1 spell: it goes in the player's facing direction, damages what it
/// touches on its target layers and is destroyed after lifeTime.
/// </summary>
public class LeafHurricane : MonoBehaviour
{
    [Header("Configuração")]
    public float speed = 8f;
    public float damage = 10f;
    public float lifeTime = 3f;

    [SerializeField] private LayerMask targetLayers;

    private Rigidbody2D rb;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    private void Start()
    {
        Destroy(gameObject, lifeTime);
    }

    public void Initialize()
    {
        int direction = PlayerManager.Instance.CurrentPlayer.GetComponent<PlayerMovement>().facingDirection;

        // Vira o sprite para o lado em que o player olha
        transform.rotation = direction < 0 ? Quaternion.Euler(0, 180, 0) : Quaternion.identity;
        rb.velocity = new Vector2(direction * speed, 0f);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (((1 << other.gameObject.layer) & targetLayers) != 0)
        {
            // A target without IDamageable (e.g. BasicEnemyController2) takes no damage.
            IDamageable target = other.GetComponentInParent<IDamageable>();
            if (target != null)
            {
                AttackDetails attackDetails = new AttackDetails();
                attackDetails.damageAmount = damage;
                attackDetails.position = transform.position;
                target.TakeDamage(attackDetails);
            }
        }
    }
}
