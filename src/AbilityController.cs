/*
 * Runs the player's spells. UseAbility refuses a buff that is still running, an ability that is
 * not unlocked, or one the player cannot pay for in crystals or mana. Otherwise it stores the
 * ability as pending and fires a buff or damage cast animation. OnBuffSpellFrame or
 * OnDamageSpellFrame then applies the pending ability: it either starts a timed buff that changes
 * PlayerMovement, PlayerCombatController or PlayerStatus, or spawns a projectile prefab. Each
 * Update counts down every running buff and calls the matching Deactivate method, which undoes the
 * change.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.Localization;

public class AbilityController : MonoBehaviour
{
    [Header("Mensagens Localizadas")]
    public LocalizedString localizedNoMana;
    public LocalizedString localizedAbilityActive;
    public LocalizedString localizedNoCrystals;
    [Header("Referências")]
    private PlayerStatus playerStatus;
    private PlayerMovement playerMovement;
    private PlayerSound playerSound;
    private PlayerCombatController playerCombatController;
    private SpriteRenderer playerSR;
    private Animator playerAnim;
    public PlayerCrystalController playerCrystalController;
    /// <summary>
    /// Shared message object that shows rejection texts; it must be assigned, because Start reads
    /// its Animator and hides it.
    /// </summary>
    public GameObject text;
    public Animator textAnim;
    public TextMeshProUGUI textTMP;

    [Header("Habilidades")]
    public bool abilityInUse;
    /// <summary>
    /// Already paid-for ability waiting for one of the frame methods; a later successful UseAbility
    /// replaces it.
    /// </summary>
    private Ability pendingAbility;
    public bool isCastingSpell = false;

    [Header("Efeitos Visuais")]
    public GameObject healEffect;
    public GameObject hasteEffect;
    public GameObject furyEffect;
    public GameObject stealthEffect;
    public GameObject barrierVisual;
    public GameObject iceSpikePrefab;
    public GameObject summerBurstPrefab;
    public GameObject hurricanePrefab;  
    public Transform firePoint;
    public Transform summerBurstPoint;
    public Transform hurricanePoint;

    // Temporizadores
    public float healEffectTimer;
    /// <summary>
    /// Each effect pairs an enabled flag with a timer; UpdateEffect only counts the timer down
    /// while the flag is true.
    /// </summary>
    public bool healEffectEnabled;
    [Header("Efeito de Cura")]
    public float healEffectDuration = 1f;
    public float healAmount;

    public float hasteEffectTimer;
    public bool hasteEffectEnabled;
    [Header("Efeito de Agilidade")]
    public float hasteEffectDuration = 10f;
    public float hasteMultiplier = 2f;

    public float furyEffectTimer;
    public bool furyEffectEnabled;
    [Header("Efeito de Fúria")]
    public float furyEffectDuration = 10f;
    public float furyMultiplier = 2f;

    public float stealthEffectTimer;
    public bool stealthEffectEnabled;
    [Header("Efeito de Furtividade")]
    public float stealthEffectDuration = 10f;
    public float stealthAmount = 2f;

    [Header("Habilidade de Defesa")]
    public float barrierDuration = 5f;
    private bool isBarrierActive;
    private float barrierTimer;

    /// <summary>
    /// Fetches the sibling components, overwriting whatever was assigned in the Inspector for
    /// playerCrystalController and textAnim.
    /// </summary>
    private void Start()
    {
        playerMovement = GetComponent<PlayerMovement>();
        playerSound = GetComponent<PlayerSound>();
        playerCombatController = GetComponent<PlayerCombatController>();
        playerStatus = GetComponent<PlayerStatus>();
        playerCrystalController = GetComponent<PlayerCrystalController>();

        playerSR = GetComponent<SpriteRenderer>();
        playerAnim = GetComponent<Animator>();

        textAnim = text.GetComponent<Animator>();

        text.SetActive(false);

        if (barrierVisual != null) barrierVisual.SetActive(false);
        if (healEffect != null) healEffect.SetActive(false);
    }

    private void Update()
    {
        UpdateAbility();
    }

    private void LateUpdate()
    {
        if (playerMovement != null && text != null)
        {
            // Only the sign of x is copied from the player; x is forced to exactly 1 or -1, so any
            // other x scale on the text is lost.
            Vector3 scale = text.transform.localScale;
            // Aplica o espelhamento quando o player inverte de direção
            if (playerMovement.transform.localScale.x < 0)
                scale.x = -1f;
            else
                scale.x = 1f;

            text.transform.localScale = scale;
        }
    }

    /// <summary>
    /// Shared countdown for the five effects; the refs let one method write each effect's own flag
    /// and timer. The deactivate action must clear the flag, otherwise it would run again every
    /// frame once the timer is at or below zero. Example: a 10 s timer at 60 fps loses about 0.0167
    /// per frame and ends after about 600 frames.
    /// </summary>
    private void UpdateEffect(ref bool effectEnabled, ref float timer, System.Action deactivateAction)
    {
        if (!effectEnabled)
            return;

        timer -= Time.deltaTime;
        if (timer <= 0 && deactivateAction != null)
        {
            deactivateAction();  // Chama a ação corretamente
        }
    }

    public void UpdateAbility()
    {
        // Attacking ends stealth. The zeroed timer drops below zero in the stealth UpdateEffect
        // call further down in this same frame, which calls DeactivateStealth. When stealth is
        // off, UpdateEffect skips it, so the zero does nothing.
        if (playerCombatController.isAttacking || playerCombatController.isAirAttacking)
        {
            stealthEffectTimer = 0f;
           
        }

        UpdateEffect(ref healEffectEnabled, ref healEffectTimer, DeactivateHealEffect);
        UpdateEffect(ref hasteEffectEnabled, ref hasteEffectTimer, DeactivateHaste);
        UpdateEffect(ref furyEffectEnabled, ref furyEffectTimer, DeactivateFury);
        UpdateEffect(ref stealthEffectEnabled, ref stealthEffectTimer, DeactivateStealth);
        UpdateEffect(ref isBarrierActive, ref barrierTimer, DeactivateShield);
    }


    /// <summary>
    /// Nothing is paid when any check fails before the cost step. The cost is spent here, before
    /// the animation, and the effect itself only appears when a frame method runs.
    /// </summary>
    public void UseAbility(Ability ability)
    {
        if (ability == null || abilityInUse) return;

        // Recasting a buff that is still running is refused with the active-ability message, so
        // the multiplications in ActivateHaste and ActivateFury are never stacked while their
        // effect is on.
        if (CheckIfAbilityActive(ability, healEffectEnabled, Ability.AbilityType.Spring1)) return;
        if (CheckIfAbilityActive(ability, hasteEffectEnabled, Ability.AbilityType.Spring2)) return;
        if (CheckIfAbilityActive(ability, furyEffectEnabled, Ability.AbilityType.Summer2)) return;
        if (CheckIfAbilityActive(ability, stealthEffectEnabled, Ability.AbilityType.Autumn2)) return;
        if (CheckIfAbilityActive(ability, isBarrierActive, Ability.AbilityType.Winter2)) return;

        // 🔐 Verifica se a habilidade foi desbloqueada
        if (!AbilityUnlockManager.Instance.unlockedAbilities.Contains(ability.abilityID))
        {
            // A locked ability only logs this warning; no message is shown to the player.
            Debug.LogWarning($"Tentou usar {ability.abilityName}, mas ela ainda não foi aprendida!");
            return;
        }

        // Verifica se a habilidade requer cristais e se o jogador tem cristais suficientes
        if (ability.requiresCrystals)
        {
            // Crystal abilities never spend mana, whatever their manaCost; a failed payment shows
            // the crystal message and stops the cast.
            if (!playerCrystalController.UseCrystals(ability.crystalType, ability.crystalCost))
            {
                text.SetActive(true);
                textAnim.SetTrigger("NotEnoughCrystals");
                textTMP.text = localizedNoCrystals.GetLocalizedString();
                Debug.Log("Cristais insuficientes para " + ability.abilityName);
                return;
            }
        }
        else
        {
            // Caso contrário, usa mana
            if (ability.manaCost > 0 && !playerStatus.UseMana(ability.manaCost))
            {
                // Reached only when manaCost is positive and UseMana returns false; abilities with
                // zero mana cost skip the mana call entirely.
                text.SetActive(true);
                textAnim.SetTrigger("NotEnoughMana");
                textTMP.text = localizedNoMana.GetLocalizedString();
                Debug.Log("Mana insuficiente para " + ability.abilityName);
                return;
            }
        }

        // Armazena a referência à habilidade que está sendo executada
        abilityInUse = true;
        pendingAbility = ability;

        Debug.Log("Usou habilidade: " + ability.abilityName);

        // Five types trigger the buff animation and three the damage animation; a type in neither
        // list sets no trigger.
        if (ability.type == Ability.AbilityType.Spring1 || ability.type == Ability.AbilityType.Spring2 || ability.type == Ability.AbilityType.Summer2 || ability.type == Ability.AbilityType.Autumn2 || ability.type == Ability.AbilityType.Winter2)
        {
            playerAnim.SetTrigger("buffSpell");
        }
        else if (ability.type == Ability.AbilityType.Summer1 || ability.type == Ability.AbilityType.Autumn1 || ability.type == Ability.AbilityType.Winter1)
        {
            playerAnim.SetTrigger("damageSpell");
        }

        // The lock ends on a 0.1 s timer, not when the spell lands, so a new cast can be accepted
        // before the current animation reaches its frame; it then replaces pendingAbility.
        StartCoroutine(ResetAbilityFlag(0.1f));
    }

    /// <summary>
    /// Returns true only when the requested ability has the given type and that effect's flag is
    /// set, e.g. casting Spring2 while hasteEffectEnabled is true; any other combination returns
    /// false so UseAbility can test the next pair.
    /// </summary>
    private bool CheckIfAbilityActive(Ability ability, bool effectEnabled, Ability.AbilityType abilityTypeToCheck)
    {
        if (effectEnabled && ability.type == abilityTypeToCheck)
        {
            text.SetActive(true);
            textAnim.SetTrigger("AbilityActive");
            textTMP.text = localizedAbilityActive.GetLocalizedString();
            return true;
        }
        return false;
    }

    /// <summary>
    /// With nothing pending this does nothing, so repeated calls during one cast apply the buff
    /// only once.
    /// </summary>
    public void OnBuffSpellFrame()
    {
        if (pendingAbility != null)
        {
            ActivateBuffEffect(pendingAbility);
            pendingAbility = null; // Limpa a referência após o uso
        }
    }

    private void ActivateBuffEffect(Ability ability)
    {
        // The power-up sound plays for any pending type, including types the switch below ignores.
        playerSound.PlaySound(playerSound.powerUpSound);

        switch (ability.type)
        {
            case Ability.AbilityType.Spring1:
                ActivateHealEffect();
                break;
            case Ability.AbilityType.Spring2:
                ActivateHaste();
                break;
            case Ability.AbilityType.Summer2:
                ActivateFury();
                break;
            case Ability.AbilityType.Autumn2:
                ActivateStealth();
                break;
            case Ability.AbilityType.Winter2:
                ActivateShield();
                break;
        }
    }

    /// <summary>
    /// Clears pendingAbility even when it holds a buff; ActivateDamageSpellEffect then matches no
    /// case and nothing happens.
    /// </summary>
    public void OnDamageSpellFrame()
    {
        if (pendingAbility != null)
        {
            ActivateDamageSpellEffect(pendingAbility);
            pendingAbility = null; // Limpa a referência após o uso
        }
    }

    private void ActivateDamageSpellEffect(Ability ability)
    {
        switch (ability.type)
        {
            case Ability.AbilityType.Summer1:
                SummerBurst();
                break;
            case Ability.AbilityType.Autumn1:
                LeavesHurricane();
                break;
            case Ability.AbilityType.Winter1:
                IceSpike();
                break;
        }
    }

    // Métodos dos efeitos

    private void ActivateHealEffect()
    {
        // Healing is applied once, immediately; the timer only controls how long the visual stays
        // and how long a recast is refused.
        playerStatus.RestoreHealth(healAmount);
        healEffectEnabled = true;
        healEffectTimer = healEffectDuration;
        if (healEffect != null)
            healEffect.SetActive(true);
        
    }
    private void DeactivateHealEffect()
    {
        healEffectEnabled = false;
        if (healEffect != null) healEffect.SetActive(false);
    }
    public bool isHealEffectEnabled()
    {
        return healEffectEnabled;
    }

    // Efeitos de Agilidade
    private void ActivateHaste()
    {
        // Example: moveSpeed 5 with multiplier 2 becomes 10, and DeactivateHaste divides it back
        // to 5, provided neither value changed in between.
        playerMovement.moveSpeed *= hasteMultiplier;
        hasteEffectEnabled = true;
        hasteEffectTimer = hasteEffectDuration;
        if (hasteEffect != null) hasteEffect.SetActive(true);
    }

    private void DeactivateHaste()
    {
        playerMovement.moveSpeed /= hasteMultiplier;
        hasteEffectEnabled = false;
        if (hasteEffect != null) hasteEffect.SetActive(false);
    }


    public bool IsHasteActive()
    {
        return hasteEffectEnabled;
    }

    // Efeitos de Fúria
    private void ActivateFury()
    {
        // Same pairing as haste: attackDamage 10 becomes 20 and DeactivateFury divides it back by
        // the same multiplier.
        playerCombatController.attackDamage *= furyMultiplier;
        furyEffectEnabled = true;
        furyEffectTimer = furyEffectDuration;
        if (furyEffect != null) furyEffect.SetActive(true);
    }

    private void DeactivateFury()
    {
        playerCombatController.attackDamage /= furyMultiplier;
        furyEffectEnabled = false;
        if (furyEffect != null) furyEffect.SetActive(false);
    }

    public bool IsFuryActive()
    {
        return furyEffectEnabled;
    }

    // Efeitos de Furtividade
    private void ActivateStealth()
    {
        // Stealth sets alpha to 0.5 and switches to the PlayerStealth layer together;
        // DeactivateStealth restores fixed values (alpha 1 and the Player layer), not the values
        // that were set before.
        if (playerSR != null)
        {
            Color col = playerSR.color;
            col.a = 0.5f;
            playerSR.color = col;
        }
        playerStatus.isStealthed = true;
        stealthEffectEnabled = true;
        stealthEffectTimer = stealthEffectDuration;
        if (stealthEffect != null) stealthEffect.SetActive(true);

        gameObject.layer = LayerMask.NameToLayer("PlayerStealth"); // Define a camada de furtividade
    }

    private void DeactivateStealth()
    {
        if (playerSR != null)
        {
            Color col = playerSR.color;
            col.a = 1f;
            playerSR.color = col;
        }
        playerStatus.isStealthed = false;
        stealthEffectEnabled = false;
        if (stealthEffect != null) stealthEffect.SetActive(false);

        gameObject.layer = LayerMask.NameToLayer("Player"); // Retorna a camada original
    }

    public bool IsStealthActive()
    {
        return stealthEffectEnabled;
    }

    // Efeitos de Defesa (Barreira)
    private void ActivateShield()
    {
        // Only sets PlayerStatus.isProtected; nothing in this class reads it.
        playerStatus.isProtected = true;
        isBarrierActive = true;
        barrierTimer = barrierDuration;
        if (barrierVisual != null) barrierVisual.SetActive(true);
        Debug.Log("Escudo ativado!");
    }

    private void DeactivateShield()
    {
        playerStatus.isProtected = false;
        isBarrierActive = false;
        if (barrierVisual != null) barrierVisual.SetActive(false);
        Debug.Log("Escudo desativado!");
    }

    public bool IsShieldActive()
    {
        return isBarrierActive;
    }

    /// <summary>
    /// Zeroes every timer instead of calling the Deactivate methods. Each running effect then ends
    /// on the next Update, when UpdateEffect sees its timer at or below zero; effects that are off
    /// stay off.
    /// </summary>
    public void DeactivateAllEffects()
    {
        healEffectTimer = 0;
        hasteEffectTimer = 0;
        furyEffectTimer = 0;
        stealthEffectTimer = 0;
        barrierTimer = 0;
    }

    // Métodos de ataque
    private void SummerBurst()
    {
        // Spawns at summerBurstPoint's position but with firePoint's rotation.
        Instantiate(summerBurstPrefab, summerBurstPoint.position, firePoint.rotation);
    }

    private void LeavesHurricane()
    {
        // The prefab must carry a LeafHurricane component, whose Initialize is called right after
        // spawning.
        GameObject hurricane = Instantiate(hurricanePrefab, hurricanePoint.position, hurricanePoint.rotation);
        LeafHurricane hurricaneScript = hurricane.GetComponent<LeafHurricane>();
        hurricaneScript.Initialize();
    }

    private void IceSpike()
    {
        // facingDirection becomes the x of the flight direction: for example, -1 gives (-1, 0),
        // and SetDirection turns the spike to the left.
        GameObject iceSpike = Instantiate(iceSpikePrefab, firePoint.position, firePoint.rotation);
        IceSpike iceSpikeScript = iceSpike.GetComponent<IceSpike>();

        // Define a direção do ataque com base na direção atual do player
        Vector2 dir = new Vector2(playerMovement.facingDirection, 0);
        iceSpikeScript.SetDirection(dir);
    }

    /// <summary>
    /// Started once per successful cast with a 0.1 s delay; it clears the lock that UseAbility set.
    /// </summary>
    private IEnumerator ResetAbilityFlag(float delay)
    {
        yield return new WaitForSeconds(delay);
        abilityInUse = false; // Agora o jogador pode usar habilidades novamente
    }

    /// <summary>
    /// These two only toggle isCastingSpell; nothing in this class reads it.
    /// </summary>
    public void EnableCastingState()
    {
        isCastingSpell = true;
    }
    public void DisableCastingState()
    {
        isCastingSpell = false;
    }

}
