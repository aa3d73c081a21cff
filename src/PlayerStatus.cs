/*
 * Holds the player's health, mana and stamina and pushes every change to PlayerStatusBar.
 * TakeDamage is the hub: it cuts health, halved when isProtected, and at zero or below ends
 * ability effects and disables PlayerMovement. Unless casting or protected, it also starts
 * knockback, then opens an invulnerability window during which further hits are ignored. Update
 * regenerates mana and stamina after delays that UseMana and UseStamina reset. PlayerMovement
 * reads dead, isKnockedBack, isStealthed and currentStamina, and knockback flips its facing
 * fields.
 */
using System.Collections;
using UnityEngine;

public class PlayerStatus : MonoBehaviour
{

    [Header("Health Settings")]
    public float maxHealth = 5f;
    public float currentHealth;
    public float knockbackForce = 10f;
    public float knockbackDuration = 0.2f;
    public float invulnerabilityTime = 1f;
    public float respawnDelay = 1f;
    public Animator anim;
    public PlayerStatusBar statusBar;

    [Header("Mana Settings")]
    public float maxMana = 2f;
    public float currentMana;
    public float manaRegenRate = 5f;
    public float manaRegenDelay = 1.5f;
    private float manaRegenTimer;

    [Header("Stamina Settings")]
    public float maxStamina = 100f;
    public float currentStamina;
    public float staminaRegenRate = 10f;
    public float staminaRegenDelay = 1f;
    private float staminaRegenTimer;
    [Header("States and Physics")]


    //Campo se está morto ou vefio
    public bool dead = false;
    public bool isStealthed = false;
    public bool isProtected = false;

    //KnockBack
    [SerializeField] private Vector2 knockbackSpeed;
    public Rigidbody2D rb;
    public SpriteRenderer sr;

    //Knockbback timer
    public bool isKnockedBack = false;

    //invencibilidade
    public bool isInvulnerable = false;

    private AbilityController playerAbilityController;
    private PlayerMovement playerMovement;
    private PlayerSound playerSound;

    private void Awake()
    {
        if (PlayerManager.Instance != null)
        {
            PlayerManager.Instance.RegisterPlayer(this);
        }

        // Pools are filled in Awake, before any Start reads them; statusBar is used here without a
        // check, so it has to be set.
        currentHealth = maxHealth;
        currentMana = maxMana;
        currentStamina = maxStamina;

        statusBar.UpdateHealthBar(currentHealth, maxHealth);
        statusBar.UpdateManaBar(currentMana, maxMana);
        statusBar.UpdateStaminaBar(currentStamina, maxStamina);

        playerAbilityController = GetComponent<AbilityController>();
        playerMovement = GetComponent<PlayerMovement>();
        playerSound = GetComponent<PlayerSound>();
    }

    void Start()
    {
        if (PlayerManager.Instance != null)
        {
            PlayerManager.Instance.RegisterPlayer(this);
            Debug.Log("[PlayerStatus] Player registrado no PlayerManager.");
        }
        else
        {
            Debug.LogWarning("[PlayerStatus] PlayerManager ainda não existe no Start.");
        }
    }

    public void ResetStats()
    {
        currentHealth = maxHealth;
        currentMana = maxMana;
        currentStamina = maxStamina;
        dead = false;
        // Rebind resets the Animator to its defaults, clearing the Death state that TakeDamage
        // set.
        anim.Rebind();

        statusBar.UpdateHealthBar(currentHealth, maxHealth);
        statusBar.UpdateManaBar(currentMana, maxMana);
        statusBar.UpdateStaminaBar(currentStamina, maxStamina);

        // Undoes the death steps of TakeDamage: the movement component and the Player layer come
        // back.
        playerMovement.enabled = true;
        gameObject.layer = LayerMask.NameToLayer("Player");
    }

    public void Damage(AttackDetails attackDetails)
    {
        TakeDamage(attackDetails.damageAmount, attackDetails.position);
    }
    public void TakeDamage(float amount, Vector2 attackerPosition)
    {
        // A hit during the invulnerability window is dropped entirely, with no sound, damage,
        // knockback or new window.
        if (isInvulnerable) return;
        playerSound.PlaySound(playerSound.hurtSound);

        // E.g. a hit of 20 while protected removes 10.
        if (isProtected) currentHealth -= amount / 2f;
        else currentHealth -= amount;

        if (currentHealth <= 0)
        {
            playerAbilityController.DeactivateAllEffects();
            dead = true;
            anim.SetBool("Death", dead);
            playerMovement.DisableAllActions();
            playerMovement.enabled = false;
            gameObject.layer = LayerMask.NameToLayer("Dead"); // NOVA LAYER PARA MORTOS
        }

        // Knockback plays when not casting and not protected, or always on a fatal hit, but never
        // while falling into a hole.
        if ((!playerAbilityController.isCastingSpell && !isProtected) || dead)
        {
            if (!playerMovement.isHole)
            {
                anim.SetBool("isHurt", true);
                anim.SetTrigger("Hurt");
                // Points from the attacker to the player; ApplyKnockback uses only the sign of its
                // x.
                Vector2 damageDirection = (transform.position - (Vector3)attackerPosition).normalized;
                StartCoroutine(ApplyKnockback(damageDirection));

            }
        }

        statusBar.UpdateHealthBar(currentHealth, maxHealth);
        // Every hit that gets past the early return opens a new window, the fatal one included.
        StartCoroutine(Invulnerability());
    }

    public void Die()
    {
        StartCoroutine(FadeController.Instance.FadeOutAndRespawn());
    }

    public void UncheckIsHurt()
    {
        anim.SetBool("isHurt", false);
    }

    public void RestoreHealth(float amount)
    {
        // Clamped to 0 through maxHealth, e.g. 4 + 3 with a maximum of 5 gives 5.
        currentHealth = Mathf.Clamp(currentHealth + amount, 0, maxHealth);
        statusBar.UpdateHealthBar(currentHealth, maxHealth);
    }

    private IEnumerator ApplyKnockback(Vector2 dir)
    {
        isKnockedBack = true;
        rb.velocity = Vector2.zero; // Zera a velocidade anterior

        // Mathf.Sign returns 1 for 0, so a hit from straight above pushes to the right.
        float hitDir = Mathf.Sign(dir.x);

        // A push in the facing direction turns the player around to face the attacker, keeping
        // facingDirection, isFacingRight and scale in step.
        if (hitDir == playerMovement.facingDirection)
        {
            playerMovement.facingDirection *= -1;
            playerMovement.isFacingRight = !playerMovement.isFacingRight;
            Vector3 localScale = transform.localScale;
            localScale.x *= -1f;
            transform.localScale = localScale;
        }
        // Aplica a força de recuo similar ao de um boss
        rb.velocity = new Vector2(hitDir * knockbackSpeed.x, knockbackSpeed.y);

        // Espera a duração do recuo
        yield return new WaitForSeconds(knockbackDuration);

        // Para o recuo e retorna o controle ao jogador
        rb.velocity = Vector2.zero;
        isKnockedBack = false; // Retorna o controle ao jogador
    }
    private IEnumerator Invulnerability()
    {
        isInvulnerable = true;

        // Toggles the sprite every 0.1 s, about ten times for invulnerabilityTime 1; the sprite is
        // forced back on afterwards whatever the count.
        for (float elapsed = 0; elapsed < invulnerabilityTime; elapsed += 0.1f)
        {
            sr.enabled = !sr.enabled;
            yield return new WaitForSeconds(0.1f);
        }

        sr.enabled = true;
        isInvulnerable = false;
    }

    private void Update()
    {
        HandleManaRegen();
        HandleStaminaRegen();
    }

    private void HandleManaRegen()
    {
        if (currentMana < maxMana)
        {
            // The timer counts time since the last UseMana; once it reaches manaRegenDelay, mana
            // grows by manaRegenRate per second, e.g. rate 5 refills 2 mana in 0.4 s.
            manaRegenTimer += Time.deltaTime;
            if (manaRegenTimer >= manaRegenDelay)
            {
                currentMana += manaRegenRate * Time.deltaTime;
                currentMana = Mathf.Clamp(currentMana, 0, maxMana);
                statusBar.UpdateManaBar(currentMana, maxMana);
            }
        }
    }

    public bool UseMana(int amount)
    {
        // Spends only when the whole amount is there, e.g. 1.5 mana cannot pay 2 and nothing
        // changes.
        if (currentMana >= amount)
        {
            currentMana -= amount;
            statusBar.UpdateManaBar(currentMana, maxMana);
            manaRegenTimer = 0;
            return true;
        }
        return false;
    }
    private void HandleStaminaRegen()
    {
        if (currentStamina < maxStamina)
        {
            staminaRegenTimer += Time.deltaTime;
            if (staminaRegenTimer >= staminaRegenDelay)
            {
                currentStamina += staminaRegenRate * Time.deltaTime;
                currentStamina = Mathf.Clamp(currentStamina, 0, maxStamina);
                statusBar.UpdateStaminaBar(currentStamina, maxStamina);
            }
        }
    }

    public void UseStamina(float amount)
    {
        // Non-positive costs are ignored; a cost above the current stamina drains it to 0 instead
        // of failing, and regen waits staminaRegenDelay again.
        if (amount <= 0) return;

        currentStamina -= amount;
        currentStamina = Mathf.Clamp(currentStamina, 0f, maxStamina);
        staminaRegenTimer = 0f;
        statusBar.UpdateStaminaBar(currentStamina, maxStamina);
    }
}
