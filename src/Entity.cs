using UnityEngine;

/// <summary>
/// Per-enemy settings and state; EnemyRespawner clears isDead and restores maxHealth on respawn.
/// </summary>
[System.Serializable]
public class EntityData
{
    public float maxHealth = 30f;
    public bool isDead;

    [Header("Ataque")]
    public float attackDamage = 10f;
    public float attackRadius = 0.5f;
    public LayerMask whatIsPlayer;
}

/// <summary>
/// Enemy that attacks the player in reach and dies at 0 health. Its Animator and its
/// AnimationToStateMachine sit on a child, which receives the animation events.
/// </summary>
public class Entity : MonoBehaviour, IDamageable
{
    public EntityData entityData = new EntityData();
    public float currentHealth;
    public Transform attackCheck;

    public Animator anim { get; private set; }

    private MeleeAttackState meleeAttackState;
    private DeadState deadState;

    private void Awake()
    {
        currentHealth = entityData.maxHealth;
        anim = GetComponentInChildren<Animator>();

        meleeAttackState = new MeleeAttackState(this);
        deadState = new DeadState(this);

        AnimationToStateMachine atsm = GetComponentInChildren<AnimationToStateMachine>();
        atsm.attackState = meleeAttackState;
        atsm.meleeAttackState = meleeAttackState;
        atsm.deadState = deadState;
    }

    private void Update()
    {
        if (!meleeAttackState.isAttacking && !entityData.isDead && CheckPlayerInReach() != null)
        {
            meleeAttackState.StartAttack();
        }
    }

    /// <summary>
    /// The player's collider within attackRadius of attackCheck, or null.
    /// </summary>
    public Collider2D CheckPlayerInReach()
    {
        return Physics2D.OverlapCircle(attackCheck.position, entityData.attackRadius, entityData.whatIsPlayer);
    }

    public void TakeDamage(AttackDetails attackDetails)
    {
        currentHealth -= attackDetails.damageAmount;

        if (currentHealth <= 0)
        {
            deadState.Enter();
        }
    }
}
