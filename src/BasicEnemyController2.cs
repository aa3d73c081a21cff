using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enemy whose Update acts only in Dead and Frozen; Moving and Knockback do nothing per frame here.
/// Freezing is started from outside through Freeze.
/// </summary>
public class BasicEnemyController2 : MonoBehaviour, IFreezable
{
    private enum State { 
        Moving,
        Knockback,
        Dead,
        Frozen
    }

    private State currentState;

    private GameObject alive;
    private SpriteRenderer aliveSR;
    private Color originalColor;
    private Rigidbody2D aliveRb;
    private Animator aliveAnim;

    private Vector2 movement;

    private Transform player;

    [SerializeField]
    private float groundCheckDistance, wallCheckDistance, movementSpeed, maxHealth, knockbackDuration;

    private float currentHealth, knockbackStartTime;

    private int facingDirection, damageDirection;

    [SerializeField]
    private Transform groundCheck;
    [SerializeField]
    private Transform wallCheck;
    [SerializeField]
    private LayerMask whatIsGround;
    [SerializeField]
    private Vector2 knockbackSpeed;
    [SerializeField]
    private GameObject hitParticle, deathChunkParticle, deathBloodParticle;

    private bool groundDetected, wallDetected, isFrozen;

    // Start is called before the first frame update
    void Start()
    {
        // Needs one object tagged "Player" and a child named "Alive" carrying the Rigidbody2D,
        // SpriteRenderer and Animator; if any is missing this throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        alive = transform.Find("Alive").gameObject;
        aliveRb = alive.GetComponent<Rigidbody2D>();
        aliveSR = alive.GetComponent<SpriteRenderer>();
        aliveAnim = alive.GetComponent<Animator>();

        // Inicializa a cor original
        originalColor = aliveSR.color;
    }

    // Update is called once per frame
    void Update()
    {
        switch (currentState)
        {
            case State.Dead:
                UpdateDeadState();
                break;

            case State.Frozen:
                UpdateFrozenState();
                break;
        }
    }

    // ---------- DEAD STATE ----------
    private void EnterDeadState()
    {
        Instantiate(deathChunkParticle, alive.transform.position, deathChunkParticle.transform.rotation);
        Instantiate(deathBloodParticle, alive.transform.position, deathBloodParticle.transform.rotation);
        // Particles spawn at the Alive child's position, then the whole root is destroyed. Destroy
        // is deferred to the end of the frame, so SwitchState still records Dead afterwards.
        Destroy(gameObject);
    }

    private void UpdateDeadState()
    {

    }

    private void ExitDeadState()
    {

    }

    // ---------- FROZEN STATE ----------

    private void EnterFrozenState()
    {
        aliveRb.velocity = Vector2.zero;  // Paralisa o movimento
        aliveAnim.speed = 0;     // Para a animação
        aliveSR.color = Color.cyan;   // Muda a cor
    }

    /// <summary>
    /// Animator speed is set back to 1 rather than to its speed before freezing, and velocity stays
    /// at the zero set on entry.
    /// </summary>
    private void ExitFrozenState()
    {
        aliveAnim.speed = 1;     // Retoma a animação
        aliveSR.color = originalColor;  // Restaura a cor original
    }

    private void UpdateFrozenState()
    {
        // Nada a fazer aqui – o inimigo está congelado.
    }

    // ---------- FUNÇÃO PÚBLICA PARA CONGELAR O INIMIGO ----------

    // Pode ser chamada por um objeto de dano (ex.: Ice Beam)
    public void Freeze(float duration)
    {
        // Se estiver morto ou já congelado, não faz nada
        if (currentState == State.Dead || currentState == State.Frozen)
            return;

        // Altera para o estado congelado
        SwitchState(State.Frozen);

        // Inicia coroutine que retoma o movimento após a duração
        StartCoroutine(UnfreezeAfterDelay(duration));
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so a zero timeScale stretches the freeze.
    /// </summary>
    private IEnumerator UnfreezeAfterDelay(float duration)
    {
        // Aguarda o tempo de congelamento
        yield return new WaitForSeconds(duration);

        // Retorna ao estado de movimento
        SwitchState(State.Moving);
    }

    // ---------- TROCA DE ESTADOS ----------

    private void SwitchState(State state)
    {
        // Saída do estado atual
        switch (currentState)
        {
            case State.Dead:
                ExitDeadState();
                break;
            case State.Frozen:
                ExitFrozenState();
                break;
        }

        // Entrada no novo estado
        switch (state)
        {
            // The old state's exit always runs before the new state's entry, and currentState
            // changes only after both. Freeze refuses a second Frozen, so freezing never re-enters
            // itself.
            case State.Dead:
                EnterDeadState();
                break;
            case State.Frozen:
                EnterFrozenState();
                break;
        }

        // Atualiza o estado
        currentState = state;
    }

    /// <summary>
    /// Editor helper: the ground ray points down by groundCheckDistance and the wall ray toward +x
    /// by wallCheckDistance whatever the facing. Both check transforms must be assigned or drawing
    /// throws.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.DrawLine(groundCheck.position, new Vector2(groundCheck.position.x, groundCheck.position.y - groundCheckDistance));
        Gizmos.DrawLine(wallCheck.position, new Vector2(wallCheck.position.x + wallCheckDistance, wallCheck.position.y));
    }
}
