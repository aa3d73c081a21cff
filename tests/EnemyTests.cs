/*
 * Tests the boss and the slimes through the scripted host. After Level(), tests place the player
 * by its transform, send animation-event messages such as Attack, TriggerAttack or
 * CheckAttackHitBox, and wait frames. They then check health, animator parameters, facing, the
 * arena barrier and the boss bar. "send Player Die" plus 60 frames is the respawn, which resets
 * the boss, restores or recreates slimes and clears uncollected drops.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    [Fact]
    public void BossFight()
    {
        Level();
        BossStatus boss = Get<BossStatus>("Boss");
        // The trigger starts a dialogue that one Submit ends, and ActivateBoss then starts the
        // fight: the boss is active, the barrier exists and the bar is fully shown.
        Run("touch BossTrigger Player", "wait 60", "press Submit", "wait 60", "send Canvas_Cutscene ActivateBoss");
        Assert.True(boss.bossActive);
        Assert.NotNull(GameObject.Find("ArenaBarrier"));
        Assert.Equal(1f, Get<CanvasGroup>("BossHealthBar").alpha);

        boss.anim.Play("Walk");
        Run("wait 101");
        Assert.Equal(45f, Get<BossFlip>("Boss").currentTarget.x); // reached PointA, turned towards PointB
        Assert.True(boss.transform.localScale.x < 0f);

        // With the player 5 units to the left during Run, the boss faces it (positive x scale),
        // moves left and, at that distance, sets RangedAttack.
        float x = boss.transform.position.x;
        Player.transform.position = new Vector3(x - 5f, 0f, 0f);
        boss.anim.Play("Run");
        Run("wait 5");
        Assert.True(boss.transform.localScale.x > 0f);
        Assert.True(boss.transform.position.x < x);
        Assert.True(boss.anim.GetBool("RangedAttack"));

        Player.transform.position = boss.transform.position - new Vector3(2f, 0f, 0f);
        Run("send Boss Attack");
        Assert.Equal(Status.maxHealth - Get<BossAttacks>("Boss").attackDamage, Status.currentHealth);
    }

    [Fact]
    public void BossAttacksHitFromEachCircle()
    {
        Level();
        BossAttacks attacks = Get<BossAttacks>("Boss");
        attacks.attackDamage = 1;
        attacks.enragedAttackDamage = 2;

        // Damage is set to 1 and 2 to make the count plain: health reads 4 after the 1-point blow,
        // so it started at 5. x = 37.4 lies only in the second hit circle and x = 40.2 only in the
        // first, and both hit.
        Player.transform.position = new Vector3(37.4f, 0f, 0f); // second circle only
        Run("send Boss Attack");
        Assert.Equal(4f, Status.currentHealth);

        Player.transform.position = new Vector3(40.2f, 0f, 0f); // first circle only
        Run("wait 60", "send Boss Attack");
        Assert.Equal(3f, Status.currentHealth);

        // The enraged attack uses enragedAttackDamage, taking health from 3 to 1.
        Run("wait 60", "send Boss EnragedAttack");
        Assert.Equal(1f, Status.currentHealth);
    }

    [Fact]
    public void BossRageAndReset()
    {
        Level();
        BossStatus boss = Get<BossStatus>("Boss");
        // An inactive boss ignores damage, so 60 points leave it at 100. Once active, 49 points
        // leave 51 and calm; one more brings it to half, where it enrages and the slider reads
        // 0.5.
        boss.TakeDamage(new AttackDetails { damageAmount = 60f });
        Assert.Equal(100f, boss.currentHealth);

        Run("send Canvas_Cutscene ActivateBoss");
        boss.TakeDamage(new AttackDetails { damageAmount = 49f });
        Assert.False(boss.isEnraged);
        boss.TakeDamage(new AttackDetails { damageAmount = 1f });
        Assert.True(boss.isEnraged);
        Assert.True(boss.anim.GetBool("isEnraged"));
        Assert.Equal(0.5f, Get<UnityEngine.UI.Slider>("BossHealthSlider").value);

        // Moved off its start, the boss is fully reset by the respawn: 100 health, back at x = 40,
        // inactive and calm, barrier gone and bar hidden.
        boss.transform.position = new Vector3(30f, 0f, 0f);
        Run("send Player Die", "wait 60");
        Assert.Equal(100f, boss.currentHealth);
        Assert.Equal(40f, boss.transform.position.x);
        Assert.False(boss.bossActive);
        Assert.False(boss.isEnraged);
        Assert.Null(GameObject.Find("ArenaBarrier"));
        Assert.Equal(0f, Get<CanvasGroup>("BossHealthBar").alpha);

        // both fall in the same exchange: the boss lives on and is hittable again after the respawn
        Run("send Canvas_Cutscene ActivateBoss");
        Status.TakeDamage(99f, Vector2.zero);
        boss.TakeDamage(new AttackDetails { damageAmount = 100f });
        Run("wait 10");
        Assert.False(boss.dead);
        Run("send Player Die", "wait 60");
        Assert.Equal(LayerMask.NameToLayer("Enemy"), boss.gameObject.layer);
    }

    [Fact]
    public void BossDefeat()
    {
        Level();
        BossStatus boss = Get<BossStatus>("Boss");
        NPCDialogueManager speaker = boss.GetComponent<NPCDialogueManager>();
        Run("send Canvas_Cutscene ActivateBoss");
        // 100 points kill the active boss within 10 frames, show BossDefeated and lock the player
        // in a cutscene. The loops then wait up to 100 frames at a time for each line to type out.
        boss.TakeDamage(new AttackDetails { damageAmount = 100f });
        Run("wait 10");
        Assert.True(boss.dead);
        Assert.NotNull(GameObject.Find("BossDefeated"));
        Assert.True(Get<PlayerMovement>("Player").lockedByCutscene);

        Run("wait 80");
        for (int i = 0; i < 100 && speaker.npcDialogueText.text != "Você venceu..."; i++) Run("wait 1");
        Assert.Equal("Você venceu...", speaker.npcDialogueText.text);
        Run("press Submit");
        PlayerDialogue player = Get<PlayerDialogue>("Player");
        for (int i = 0; i < 100 && player.dialogueText.text != "Acabou."; i++) Run("wait 1");
        Assert.True(player.dialogueBox.activeSelf);
        Assert.True(Get<Animator>("Canvas_Cutscene").GetBool("ActivateBoss"));
        Assert.Null(GameObject.Find("ArenaBarrier"));

        // A respawn after the defeat leaves the boss dead.
        Run("send Player Die", "wait 60");
        Assert.True(boss.dead);
        Assert.True(boss.currentHealth <= 0f);

        Level(); // with no defeat object and no dialogue the barrier still goes down
        boss = Get<BossStatus>("Boss");
        boss.bossDefeatedGO = null;
        boss.dialogueTrigger = null;
        Run("send Canvas_Cutscene ActivateBoss");
        Assert.NotNull(GameObject.Find("ArenaBarrier"));
        boss.TakeDamage(new AttackDetails { damageAmount = 100f });
        Run("wait 90");
        Assert.Null(GameObject.Find("ArenaBarrier"));
    }

    [Fact]
    public void BossChoosesAttackByDistance()
    {
        Level();
        BossAIController ai = Get<BossAIController>("Boss");
        Animator anim = ai.animator;
        // Far away after 100 frames, a hurt reaction gives a ranged attack. At x = 39, beside the
        // boss's start at 40, the next reaction is held back by the cooldown.
        Run("wait 100", "send Boss ReactAfterHurt");
        Assert.True(anim.GetBool("RangedAttack"));
        Assert.False(anim.GetBool("MeleeAttack"));

        anim.ResetTrigger("RangedAttack");
        Player.transform.position = new Vector3(39f, 0f, 0f);
        Run("send Boss ReactAfterHurt");
        Assert.False(anim.GetBool("RangedAttack") || anim.GetBool("MeleeAttack")); // cooldown

        // With no cooldown, 50 close-range decisions each set exactly one trigger, and melee must
        // come up 28 to 45 times: favoured but not certain.
        ai.attackCooldown = 0f;
        int melee = 0, ranged = 0;
        for (int i = 0; i < 50; i++)
        {
            ai.DecideNextAction();
            if (anim.GetBool("MeleeAttack")) melee++;
            if (anim.GetBool("RangedAttack")) ranged++;
            anim.ResetTrigger("MeleeAttack");
            anim.ResetTrigger("RangedAttack");
        }
        Assert.Equal(50, melee + ranged);
        Assert.InRange(melee, 28, 45);

        // a boss that starts before the player waits for it
        ai.player = null;
        ai.playerTransform = null;
        Player.SetActive(false);
        BossAIController late = Object.Instantiate(ai.gameObject).GetComponent<BossAIController>();
        Run("wait 1");
        Player.SetActive(true);
        Run("wait 1");
        late.DecideNextAction();
        Assert.True(late.animator.GetBool("MeleeAttack") || late.animator.GetBool("RangedAttack"));
    }

    [Fact]
    public void Enemies()
    {
        Level();
        GameObject slime = Game.Find("Slime");
        GameObject body = slime.transform.Find("Body").gameObject;
        Entity entity = slime.GetComponent<Entity>();
        // The slime stands at x = 15, so a player at 14 starts its attack, which lands only on the
        // Body's TriggerAttack event. Three hits kill it: 30 health and 10 per hit, as the next
        // test shows. DestroyObject removes it and leaves a green crystal.
        Player.transform.position = new Vector3(14f, 0f, 0f);
        Run("wait 1");
        Assert.True(entity.anim.GetBool("attack"));
        body.SendMessage("TriggerAttack");
        Run("wait 1");
        Assert.Equal(Status.maxHealth - entity.entityData.attackDamage, Status.currentHealth);

        Run("send Player CheckAttackHitBox", "send Player CheckAttackHitBox", "send Player CheckAttackHitBox");
        Assert.True(entity.entityData.isDead);
        Assert.True(entity.anim.GetBool("dead"));
        body.SendMessage("DestroyObject");
        Run("wait 1");
        Assert.True(slime == null);
        Assert.NotNull(GameObject.Find("GreenCrystal(Clone)"));

        // The respawn puts a fresh clone at x = 15 with full health.
        Run("send Player Die", "wait 60");
        Entity revived = Game.Find("Slime(Clone)").GetComponent<Entity>();
        Assert.Equal(new Vector2(15f, 0f), (Vector2)revived.transform.position);
        Assert.Equal(30f, revived.currentHealth);
        Assert.False(revived.entityData.isDead);
    }

    [Fact]
    public void RespawnRevivesLivingEnemyAtFullHealth()
    {
        Level();
        GameObject slime = Game.Find("Slime");
        Entity entity = slime.GetComponent<Entity>();
        Player.transform.position = new Vector3(14f, 0f, 0f);
        Run("send Player CheckAttackHitBox");
        Assert.Equal(20f, entity.currentHealth);

        // A living slime is not replaced: the same object is healed from 20 to 30 and moved from
        // 17 back to 15.
        slime.transform.position = new Vector3(17f, 0f, 0f);
        Run("send Player Die", "wait 60");
        Assert.Same(slime, Game.Find("Slime"));
        Assert.Equal(30f, entity.currentHealth);
        Assert.Equal(15f, slime.transform.position.x);
    }

    [Fact]
    public void LootAndCrystals()
    {
        Level();
        // This death drops a green crystal at the slime's spot plus a red or blue one. Touching
        // the green one counts it, plays the collect sound and destroys it; the respawn removes
        // the other.
        Get<EnemyDropper>("Slime").OnDeath();
        Run("wait 1");
        GameObject green = Game.Find("GreenCrystal(Clone)");
        GameObject other = GameObject.Find("RedCrystal(Clone)") ?? GameObject.Find("BlueCrystal(Clone)");
        Assert.Equal(new Vector2(15f, 0f), (Vector2)green.transform.position);
        Assert.NotNull(other);
        Assert.True(Logged("[DropManager] Registrado: GreenCrystal(Clone)"));

        Run("touch GreenCrystal(Clone) Player");
        Assert.Equal(1, Player.GetComponent<PlayerCrystalController>().GetCrystalCount(CrystalType.Green));
        Assert.Contains(Player.GetComponent<PlayerSound>().collectCrystalSound, EngineHost.OneShots);
        Assert.True(green == null);

        Run("send Player Die", "wait 60");
        Assert.True(other == null);
    }

    [Fact]
    public void DropperRolls()
    {
        Level();
        EnemyDropper dropper = Get<EnemyDropper>("Slime");
        LootCrystal green = dropper.dropTable.entries[0].item, red = dropper.dropTable.entries[1].item, blue = dropper.dropTable.entries[2].item;
        // Swaps in a fresh table, runs the death, gathers only cloned crystals so the level's own
        // are left out, destroys them and returns their types, e.g. "Red Red".
        string Roll(bool guaranteed, params DropEntry[] entries)
        {
            dropper.dropTable = ScriptableObject.CreateInstance<DropTable>();
            dropper.dropTable.guaranteedAtLeastOne = guaranteed;
            dropper.dropTable.entries.AddRange(entries);
            dropper.OnDeath();
            Crystal[] drops = Object.FindObjectsOfType<Crystal>().Where(c => c.name.EndsWith("(Clone)")).ToArray();
            foreach (Crystal drop in drops) Object.Destroy(drop.gameObject);
            Run("wait 1");
            return string.Join(" ", drops.Select(c => c.crystalType));
        }

        // A 100% entry with amount 2..2 drops two. A 0% entry drops nothing even under the
        // guarantee, while a weighted entry of weight 0 drops only under it.
        Assert.Equal("Red Red", Roll(false, new DropEntry { item = green, dropChancePercent = 0f }, new DropEntry { item = red, dropChancePercent = 100f, minAmount = 2, maxAmount = 2 }));
        Assert.Equal("", Roll(true, new DropEntry { item = green, dropChancePercent = 0f }));
        Assert.Equal("", Roll(false, new DropEntry { item = red, useWeight = true, weight = 0 }));
        Assert.Equal("Red", Roll(true, new DropEntry { item = red, useWeight = true, weight = 0 }));

        // With weights 0, 3 and 1, every roll picks exactly one of green or blue, green about 3
        // times in 4, so near 30 of 40; the range 22 to 38 allows for chance.
        string[] picks = Enumerable.Range(0, 40).Select(_ => Roll(false,
            new DropEntry { item = red, useWeight = true, weight = 0 },
            new DropEntry { item = green, useWeight = true, weight = 3 },
            new DropEntry { item = blue, useWeight = true, weight = 1 })).ToArray();
        Assert.All(picks, pick => Assert.Contains(pick, new[] { "Green", "Blue" }));
        Assert.InRange(picks.Count(pick => pick == "Green"), 22, 38);
    }
}
