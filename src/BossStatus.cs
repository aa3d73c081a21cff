/*
 * Holds the boss's health and lifecycle. ActivateBoss turns the boss on once, raises the arena
 * barrier and shows the bar. TakeDamage counts only while the boss is active: it refreshes the
 * bar, sets the enraged state, and at zero resets the Animator and moves the object to the Dead
 * layer. After a short wait, the boss is either defeated or kept at 1 health if the player died
 * too. HandleBossDefeat plays the cutscene and final dialogue, then lowers the barrier; ResetBoss
 * restores the pose, health and flags saved in Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BossStatus : MonoBehaviour, IDamageable
{
    [Header("Health")]
    public float currentHealth; 
    public float maxHealth = 5f;
    public float rageRange = 0.5f;

    [Header("States and Physics")]
    public bool dead;
    public bool isHurt;

    
    private Vector3 initialPosition;
    private Quaternion initialRotation;
    private int initialLayer;
    public BossHealthBar bossHealthBar;
    public BossAIController aiController;
    /// <summary>
    /// Used without a null check by ActivateBoss, ResetBoss and CheckIfBossShouldDie, so it must be
    /// assigned.
    /// </summary>
    public CutsceneManager cutsceneManager;
    public DialogueTrigger dialogueTrigger;
    public Animator anim;
    public bool bossActive;
    public bool isEnraged;
    public GameObject bossDefeatedGO;
    private bool healthBarInitialized = false;

    void Awake()
    {
        anim = GetComponent<Animator>();
        // Captured once so that ResetBoss can return the boss to its starting pose and layer.
        initialPosition = transform.position;
        initialRotation = transform.rotation;
        initialLayer = gameObject.layer;
        currentHealth = maxHealth;
    }

    void Start()
    {
        // The health bar is set up here only when bossDefeatedGO is assigned.
        if (bossDefeatedGO != null)
        {
            bossDefeatedGO.SetActive(false);
            InitializeHealthBar();
        }
    }

    void InitializeHealthBar()
    {
        // Guards against configuring the bar twice; the flag is set only once a bar was found.
        if (healthBarInitialized) return;

        if (bossHealthBar != null)
        {
            bossHealthBar.ShowBar(false);
            bossHealthBar.UpdateHealthBar(currentHealth, maxHealth);
            healthBarInitialized = true;
        }
        else
        {
            Debug.LogWarning("Nenhum BossHealthBar encontrado no GameManager!");
        }
    }

    public void ActivateBoss()
    {
        if (bossActive) return; // evita reativar
        if (SceneManager.GetActiveScene().name == "Fase 5") return; // the boss is not activated in "Fase 5"

        bossActive = true;
        cutsceneManager.ActivateArenaBarrier();

        // Rebind plus Update(0) snaps the Animator back to its default state immediately, so
        // bossActive is set on a fresh graph.
        anim.Rebind();
        anim.Update(0f);

        anim.SetBool("bossActive", bossActive);
        bossHealthBar.ShowBar(true);

        Debug.Log("Boss ativado!");
    }

    public void DeactivateBoss()
    {
        bossActive = false;
        gameObject.SetActive(false);
        Debug.Log("Boss desativado!");
    }

    public void ResetBoss()
    {
        // Once defeated, the boss ignores resets and stays as it is.
        if (dead)
            return;

        transform.position = initialPosition;
        transform.rotation = initialRotation;

        currentHealth = maxHealth;
        dead = false;
        bossActive = false;
        isEnraged = false;
        gameObject.layer = initialLayer;

        cutsceneManager.DeactivatearenaBarrier();

        anim.Rebind();   
        anim.Update(0f);

        if (bossHealthBar != null)
        {
            bossHealthBar.ShowBar(false);
            bossHealthBar.UpdateHealthBar(currentHealth, maxHealth);
        }

        Debug.Log("Boss resetado.");
    }

    public void TakeDamage(AttackDetails attackDetails)
    {
        // Hits landing before activation or after a reset do no damage.
        if (bossActive == false)
        {
            return;
        }
        currentHealth -= attackDetails.damageAmount;

        // While an attack window is open the Hurt animation is skipped, but damage and the bar
        // still apply.
        if (aiController.isAttacking == false)
        {
            anim.SetTrigger("Hurt");
        }

        bossHealthBar.UpdateHealthBar(currentHealth, maxHealth);

        // With rageRange 0.5 and maxHealth 5, the boss becomes enraged at 2.5 health or less; only
        // ResetBoss ends the rage.
        if (currentHealth / maxHealth <= rageRange)
        {
            isEnraged = true;
            anim.SetBool("isEnraged", isEnraged);
        }

        // Health may go negative; any value at or below zero starts the death check.
        if (currentHealth <= 0)
        {
            bossHealthBar.ShowBar(false);
            anim.SetBool("bossActive", false);
            anim.ResetTrigger("MeleeAttack");
            anim.ResetTrigger("RangedAttack");
            anim.Rebind();
            anim.Update(0f);

            anim.Play("Idle");
            // Moving to the Dead layer lets collision and overlap masks that exclude that layer
            // ignore the boss.
            gameObject.layer = LayerMask.NameToLayer("Dead");

            StartCoroutine(CheckIfBossShouldDie());
        }
    }

    public void ResetHurtStatus()
    {
        isHurt = false;
        anim.SetBool("isHurt", isHurt);
    }
    public void SetHurtStatus()
    {
        isHurt = true;
        anim.SetBool("isHurt", isHurt);
    }


    System.Collections.IEnumerator CheckIfBossShouldDie()
{
    yield return new WaitForSeconds(0.15f); // pequena espera pro player processar

    // If the player died in the same exchange, the boss survives at 1 health instead of being
    // defeated.
    if (cutsceneManager.playerStatus.dead == true)
    {
        currentHealth = 1;
        dead = false;
        anim.ResetTrigger("Hurt");
        anim.Play("Idle");
    }
    else
    {
        if (!dead) // evita dupla execução caso o boss já morra por outro meio
            StartCoroutine(HandleBossDefeat());
    }
}

    System.Collections.IEnumerator HandleBossDefeat()
    {
        // Setting dead first makes the guard above and ResetBoss ignore any later calls.
        dead = true;
        anim.SetTrigger("Defeated");
        if (bossDefeatedGO != null)
            bossDefeatedGO.SetActive(true);

        if (cutsceneManager != null && !cutsceneManager.playerStatus.dead)
            cutsceneManager.StartCutscene();

        yield return new WaitForSeconds(1.5f);

        if (dialogueTrigger != null && !cutsceneManager.playerStatus.dead)
            dialogueTrigger.TriggerFinalDialogue();

        // Blocks until the dialogue finishes; without a dialogueTrigger there is none to wait for.
        yield return new WaitUntil(() => dialogueTrigger == null || dialogueTrigger.DialogueFinished());

        if (cutsceneManager != null)
            cutsceneManager.DeactivatearenaBarrier();

        yield return new WaitForSeconds(2f);
    }


    void Die()
    {
        dead = true;
        if (bossHealthBar != null)
            bossHealthBar.ShowBar(false);

        Debug.Log(gameObject.name + " foi derrotado!");
    }

    void ReactAfterHurt()
    {
        aiController.DecideNextAction();
    }
}
