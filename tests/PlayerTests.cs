/*
 * Drives the player through a level with scripted input, sent messages and waits through Run, then
 * reads the results off the player's components: velocity on the Rigidbody2D, flags on
 * PlayerMovement, health and stamina on Status, and sliders on the status bar. Each test calls
 * Level() before touching Player, and the two accessors below look the components up again on
 * every read, so they always resolve against the current player.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// Expression-bodied, so nothing is cached and the property keeps working after a scene load.
    /// </summary>
    static PlayerMovement Movement => Player.GetComponent<PlayerMovement>();
    static Rigidbody2D Body => Player.GetComponent<Rigidbody2D>();

    [Fact]
    public void Move()
    {
        Level();
        Run("press Move 1 0");
        // A rightward move sets horizontal velocity straight to moveSpeed with no vertical part,
        // so the player starts grounded and at rest.
        Assert.Equal(new Vector2(Movement.moveSpeed, 0f), Body.velocity);

        Run("press Move -1 0");
        Assert.Equal(-Movement.moveSpeed, Body.velocity.x);
        Assert.Equal(-1, Movement.facingDirection);
        // Turning left flips both facingDirection and the x scale to -1.
        Assert.Equal(-1f, Player.transform.localScale.x);

        Run("release Move", "press Jump");
        Assert.Equal(new Vector2(0f, Movement.jumpPower), Body.velocity);
        Run("release Jump");
        // Releasing Jump while rising halves the upward speed, for example jumpPower 10 leaves 5.
        Assert.Equal(Movement.jumpPower / 2f, Body.velocity.y);

        // in the air beside the wall, facing it and falling
        Player.transform.position = new Vector3(-9f, 3f, 0f);
        Body.velocity = new Vector2(0f, -5f);
        Run("wait 1");
        // One wait beside the wall replaces the -5 fall with the capped wall-slide speed.
        Assert.Equal(-Movement.wallSlideSpeed, Body.velocity.y);

        Run("press Jump");
        // The wall jump sets the whole velocity to wallJumpPower and turns the player away from
        // the wall, to facing 1.
        Assert.Equal(Movement.wallJumpPower, Body.velocity);
        Assert.Equal(1, Movement.facingDirection);
        Assert.Equal(1f, Player.transform.localScale.x);
    }

    [Fact]
    public void Dash()
    {
        Level();
        Level("Fase 5"); // its GameManager copy and pool go, the live pool stays
        Run("press Dash");
        // One dash takes dashStaminaCost from full stamina, launches at dashSpeed in the facing
        // direction and moves the player to the PlayerUntargetable layer.
        Assert.Equal(Status.maxStamina - Movement.dashStaminaCost, Status.currentStamina);
        Assert.Equal(new Vector2(Movement.dashSpeed, 0f), Body.velocity);
        Assert.Equal(LayerMask.NameToLayer("PlayerUntargetable"), Player.layer);
        PlayerAfterImage image = PlayerAfterImagePool.Instance.GetComponentInChildren<PlayerAfterImage>();
        // The first after-image sits at the player's position and shows the player's current
        // sprite.
        Assert.Equal(Player.transform.position, image.transform.position);
        Assert.Same(Player.GetComponent<SpriteRenderer>().sprite, image.GetComponent<SpriteRenderer>().sprite);

        Player.transform.position = new Vector3(1f, 0f, 0f);
        Run("wait 1");
        // Moving and waiting one step spawns a second image, so the pool holds two.
        Assert.Equal(2, PlayerAfterImagePool.Instance.GetComponentsInChildren<PlayerAfterImage>(true).Length);

        Run("wait 12");
        Assert.False(image.gameObject.activeSelf);
        // By 13 waits the first image is inactive and the dash has ended, putting the player back
        // on the Player layer.
        Assert.Equal(LayerMask.NameToLayer("Player"), Player.layer);

        Run("wait 12", "press Dash");
        Assert.True(image.gameObject.activeSelf);
        // The second dash reuses the inactive image, so the pool stays at two, and it leaves
        // stamina at 0.
        Assert.Equal(2, PlayerAfterImagePool.Instance.GetComponentsInChildren<PlayerAfterImage>(true).Length);
        Assert.Equal(0f, Status.currentStamina);

        Run("wait 12", "press Dash");
        // With no stamina left the third press starts no dash and the layer stays Player.
        Assert.False(Movement.isDashing);
        Assert.Equal(0f, Status.currentStamina);
        Assert.Equal(LayerMask.NameToLayer("Player"), Player.layer);
    }

    [Fact]
    public void Attack()
    {
        Level();
        Entity slime = Get<Entity>("Slime");
        BossStatus boss = Get<BossStatus>("Boss");
        PlayerCombatController combat = Player.GetComponent<PlayerCombatController>();
        float damage = combat.attackDamage;
        // At x 14 the swing reaches the slime, but the activated boss keeps full health, so only
        // targets inside the hit box are damaged.
        Player.transform.position = new Vector3(14f, 0f, 0f);
        Run("send Boss ActivateBoss", "press Attack");
        Assert.True(combat.isAttacking);

        // Hit detection and the end of the swing are animation events, so the test sends them as
        // messages after the press.
        Run("send Player CheckAttackHitBox", "send Player FinishAttack");
        Assert.Equal(slime.entityData.maxHealth - damage, slime.currentHealth);
        Assert.Equal(boss.maxHealth, boss.currentHealth);
        Assert.False(combat.isAttacking);

        AbilityUnlockManager.Instance.unlockedAbilities.Add("Summer2");
        Player.GetComponent<AbilityController>().UseAbility(Player.GetComponent<AbilityWheel>().abilities[3]); // fury
        // The buff takes effect on the spell's frame event; at x 38.5 one hit then costs the boss
        // 2 × attackDamage while the slime keeps its earlier damage.
        Run("send Player OnBuffSpellFrame");
        Player.transform.position = new Vector3(38.5f, 0f, 0f);
        Run("press Attack", "send Player CheckAttackHitBox", "send Player FinishAttack");
        Assert.Equal(boss.maxHealth - 2 * damage, boss.currentHealth);
        Assert.Equal(slime.entityData.maxHealth - damage, slime.currentHealth);

        Movement.DisableAttack();
        // After DisableAttack the press starts no attack.
        Run("press Attack");
        Assert.False(combat.isAttacking);
    }

    [Fact]
    public void TakeDamage()
    {
        Level();
        // With health fixed at 100 the hits read directly: spikes 1, boss 2, stalactite 20, hole
        // 20, giving 99, 98, 96, 76, 56 and finally 54.
        Status.maxHealth = Status.currentHealth = 100f;
        Get<RegularContactTrap>("Spikes").damageInterval = 1.5f; // longer than the invulnerability
        Run("touch Spikes Player");
        Assert.Equal(99f, Status.currentHealth);
        // A spike hit knocks the player up and away at (-5, 5), and the knockback velocity is
        // cleared within 15 waits.
        Assert.Equal(new Vector2(-5f, 5f), Body.velocity);
        Run("wait 15");
        Assert.Equal(Vector2.zero, Body.velocity);
        Run("wait 65");
        Assert.Equal(98f, Status.currentHealth);
        Run("untouch Spikes Player", "wait 100");
        // Staying in contact brings a second tick within 80 waits; after leaving, 100 more waits
        // cost nothing.
        Assert.Equal(98f, Status.currentHealth);

        Run("touch Boss Player", "wait 60");
        Assert.Equal(96f, Status.currentHealth);

        GameObject ice = Game.Find("Stalactite");
        Vector3 top = ice.transform.position;
        // Entering the zone moves the stalactite, which is back at its start after 30 waits with
        // gravity scale 3 so it falls.
        Run("touch StalactiteZone Player", "wait 5");
        Assert.NotEqual(top, ice.transform.position);
        Run("wait 25");
        Assert.Equal(top, ice.transform.position);
        Assert.Equal(3f, ice.GetComponent<Rigidbody2D>().gravityScale);
        Run("touch Stalactite Player");
        Assert.Equal(76f, Status.currentHealth);
        Assert.False(ice.GetComponent<Collider2D>().enabled);
        Run("send Stalactite DestroyAfterAnimation");
        // The hit disables the stalactite's collider, and its destroy event removes it, which
        // Unity's == reports as null.
        Assert.True(ice == null);

        Run("wait 60");
        Player.transform.position = new Vector3(50f, -4f, 0f);
        Run("touch Hole Player");
        // Falling into the hole costs 20 and returns the player to the origin after 30 waits; the
        // slider then shows 56 / 100 = 0.56.
        Assert.Equal(56f, Status.currentHealth);
        Run("wait 30");
        Assert.Equal(Vector3.zero, Player.transform.position);
        Assert.Equal(0.56f, Status.statusBar.healthSlider.value, 3);

        // leaving the spikes and coming back within an interval leaves one damage loop
        Status.invulnerabilityTime = 0.1f;
        // The whole sequence costs exactly 2 from 56, which the single loop accounts for.
        Run("wait 30", "touch Spikes Player", "wait 10", "untouch Spikes Player", "touch Spikes Player", "wait 65");
        Assert.Equal(54f, Status.currentHealth);
    }

    [Fact]
    public void DieAndRespawn()
    {
        Level();
        Transform checkpoint = Game.Find("Tooltip").transform;
        // The tooltip's transform serves as the checkpoint so the respawn position is known.
        GameManager.Instance.SetCheckpoint(checkpoint);
        BossStatus boss = Get<BossStatus>("Boss");
        Image panel = Get<Image>("FadePanel");
        Status.currentHealth = 1f;
        // At 1 health one spike tick kills the player, and leaving the spikes at once keeps
        // further ticks out.
        Run("send Boss ActivateBoss", "touch Spikes Player", "untouch Spikes Player");
        Assert.True(Status.dead);

        Run("send Player Die", "wait 10");
        // Die is an animation event; it starts a fade that is mid-way after 10 waits while the
        // player is still dead.
        Assert.InRange(panel.color.a, 0.2f, 0.8f);
        Assert.True(Status.dead);

        Run("wait 20");
        // By 30 waits the player is at the checkpoint with full health, the Player layer and
        // movement enabled, and the boss fight reset, while the panel is still partly opaque.
        Assert.Equal(checkpoint.position, Player.transform.position);
        Assert.False(Status.dead);
        Assert.Equal(Status.maxHealth, Status.currentHealth);
        Assert.Equal(LayerMask.NameToLayer("Player"), Player.layer);
        Assert.True(Movement.enabled);
        Assert.False(boss.bossActive);
        Assert.InRange(panel.color.a, 0.2f, 0.99f);

        Run("wait 30");
        // The fade is fully cleared by 60 waits.
        Assert.Equal(0f, panel.color.a);
        // the idle animation's events hand the controls back
        Run("send Player EnableMove", "send Player EnableFlip", "press Move 1 0");
        Assert.Equal(Movement.moveSpeed, Body.velocity.x);
    }

    [Fact]
    public void ProtectionInvulnerabilityAndDeath()
    {
        Level();
        Status.isProtected = true;
        Run("touch Boss Player");
        // Protected boss contact leaves 4 health and no knockback.
        Assert.Equal(4f, Status.currentHealth);
        Assert.False(Status.isKnockedBack);

        Status.isProtected = false;
        bool shown = Status.sr.enabled;
        Run("touch Boss Player");
        // The unprotected touch straight after costs nothing because the invulnerability from the
        // first hit is still running; the sprite renderer blinks during it and ends shown.
        Assert.Equal(4f, Status.currentHealth);
        Run("wait 5");
        Assert.NotEqual(shown, Status.sr.enabled);
        Run("wait 50");
        Assert.True(Status.sr.enabled);

        Status.currentHealth = 2f;
        Run("touch Boss Player");
        // From 2 health a boss hit kills: Death animator flag, Dead layer, and movement and
        // attacking disabled.
        Assert.True(Status.dead);
        Assert.True(Status.anim.GetBool("Death"));
        Assert.Equal(LayerMask.NameToLayer("Dead"), Player.layer);
        Assert.False(Movement.enabled);
        Assert.False(Movement.canAttack);
        Run("wait 15", "press Jump", "press Dash");
        // Jump and Dash are then ignored, with no velocity and no stamina spent.
        Assert.Equal(Vector2.zero, Body.velocity);
        Assert.Equal(Status.maxStamina, Status.currentStamina);
    }

    [Fact]
    public void StealthedPlayerIsHurtOnlyByBossContact()
    {
        Level();
        Status.isStealthed = true;
        Run("touch Slime Player");
        // While stealthed, slime contact costs nothing but boss contact still costs 2, 5 to 3;
        // once visible again slime contact costs 2, leaving 1.
        Assert.Equal(5f, Status.currentHealth);
        Run("touch Boss Player", "wait 60");
        Assert.Equal(3f, Status.currentHealth);

        Status.isStealthed = false;
        Run("touch Slime Player");
        Assert.Equal(1f, Status.currentHealth);
    }

    [Fact]
    public void ReleaseKeepsTheDoubleJump()
    {
        Level();
        Player.transform.position = new Vector3(0f, 5f, 0f);
        // Starting airborne at y 5, a press and early release halve jumpPower; velocity is zeroed
        // after each step so every later press shows its own effect.
        Run("wait 1", "press Jump", "release Jump");
        Assert.Equal(Movement.jumpPower / 2f, Body.velocity.y);
        Body.velocity = Vector2.zero;
        Run("press Jump");
        // A second press still gives the full jump, so cutting the first one short did not use up
        // the remaining jump.
        Assert.Equal(Movement.jumpPower, Body.velocity.y);
        Body.velocity = Vector2.zero;
        Run("release Jump", "press Jump");
        // A third press in the same airtime gives nothing.
        Assert.Equal(0f, Body.velocity.y);

        Player.transform.position = Vector3.zero;
        // Back on the ground at the origin, one wait restores jumping.
        Run("wait 1", "press Jump");
        Assert.Equal(Movement.jumpPower, Body.velocity.y);
    }

    [Fact]
    public void LocksIgnoreEnableCalls()
    {
        Level();
        Movement.DisableAllActions();
        Movement.DisableMove();
        Movement.lockedByCutscene = true;
        // With the cutscene lock set every Enable call is ignored, so move, jump and dash presses
        // change nothing and facing stays 1.
        Movement.EnableMove();
        Movement.EnableJump();
        Movement.EnableDash();
        Movement.EnableFlip();
        Run("press Move -1 0", "press Jump", "press Dash");
        Assert.Equal(Vector2.zero, Body.velocity);
        Assert.Equal(1, Movement.facingDirection);
        Assert.Equal(Status.maxStamina, Status.currentStamina);

        Movement.lockedByCutscene = false;
        Movement.lockedByTutorial = true;
        // The tutorial lock blocks EnableAttack the same way; only once both locks are clear do
        // the Enable calls take effect.
        Movement.EnableAttack();
        Assert.False(Movement.canAttack);

        Movement.lockedByTutorial = false;
        Movement.EnableMove();
        Movement.EnableAttack();
        Run("press Move -1 0");
        Assert.Equal(-Movement.moveSpeed, Body.velocity.x);
        Assert.True(Movement.canAttack);
    }

    [Fact]
    public void UseStaminaIgnoresNonPositiveAmountsAndRegensAfterDelay()
    {
        Level();
        Status.UseStamina(30f);
        Run("wait 25");
        // From full 100, spending 30 leaves 70 unchanged through 25 waits, so regeneration holds
        // off for a delay.
        Assert.Equal(70f, Status.currentStamina);
        Status.UseStamina(0f);
        Status.UseStamina(-10f);
        // Zero and negative amounts are ignored and add no stamina back.
        Assert.Equal(70f, Status.currentStamina);

        Run("wait 30");
        // Within 30 more waits regeneration has begun, adding between 0.5 and 2.
        Assert.InRange(Status.currentStamina, 70.5f, 72f);
        Run("wait 200");
        // After 200 more waits stamina is capped at max and the slider shows 1.
        Assert.Equal(Status.maxStamina, Status.currentStamina);
        Assert.Equal(1f, Status.statusBar.staminaSlider.value);
    }
}
