/*
 * Runs the ability features against the scripted host. Each test loads the level with Level() and
 * unlocks abilities through the AbilityUnlockManager singleton. It then drives the player with Run
 * commands that press and release actions, press keys, send messages, report touches and wait
 * frames. It checks the wheel UI, mana, health, layer, buffs, projectiles and the saved unlocked
 * list. Casting takes two steps: CastAbility spends the cost and starts the animation, and the
 * effect lands only when OnBuffSpellFrame or OnDamageSpellFrame arrives.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class AbilityTests : GameTest
{
    [Fact]
    public void AbilityWheel()
    {
        Level();
        AbilityUnlockManager.Instance.UnlockAbility("Summer1");
        AbilityUnlockManager.Instance.UnlockAbility("Autumn1");
        AbilityWheel wheel = Get<AbilityWheel>("Player");

        Run("press OpenWheel", "press RightStick 0 1");
        Assert.True(wheel.wheelUI.activeSelf);
        Assert.Equal(2, wheel.selectedAbilityIndex);
        Assert.True(wheel.selectionCircles[2].activeSelf);
        Assert.Equal("Explosão de Verão", wheel.abilityName.text);
        Assert.Equal("x 2", wheel.abilityCost.text);
        Assert.Equal(Color.red, wheel.abilityCost.color);

        // AlphaN picks slot N−1, so Alpha5 gives slot 4; the Alpha1 after it leaves the selection
        // there, since Spring1 in slot 0 is not unlocked in this test.
        Run("release RightStick", "key Alpha5", "key Alpha1");
        Assert.Equal(4, wheel.selectedAbilityIndex);
        Assert.Equal("Furacão de Folhas", wheel.abilityName.text);
        Assert.Equal("x 1", wheel.abilityCost.text);
        Assert.Equal(Color.white, wheel.abilityCost.color);

        // One frame later the open wheel has followed the player and sits 2 units above it.
        Player.transform.position = new Vector3(3f, 0f, 0f);
        Run("wait 1");
        Assert.Equal(new Vector3(3f, 2f, 0f), wheel.wheelUI.transform.position);
        Run("release OpenWheel");
        Assert.False(wheel.wheelUI.activeSelf);

        // While LockPlayerActions holds, the wheel will not open; UnlockPlayerActions lets it open
        // again.
        Run("send Canvas_Cutscene LockPlayerActions", "press OpenWheel");
        Assert.False(wheel.wheelUI.activeSelf);
        Run("send Canvas_Cutscene UnlockPlayerActions", "press OpenWheel");
        Assert.True(wheel.wheelUI.activeSelf);
        // After a 99-point blow to the player, the wheel can no longer be opened.
        Status.TakeDamage(99f, Vector2.zero);
        Run("wait 1", "release OpenWheel", "press OpenWheel");
        Assert.False(wheel.wheelUI.activeSelf);
    }

    [Fact]
    public void WheelSelectsByTheRightStickSector()
    {
        Level();
        foreach (string id in Game.AbilityIDs)
            if (id != "Winter2") AbilityUnlockManager.Instance.UnlockAbility(id);
        AbilityWheel wheel = Get<AbilityWheel>("Player");
        Run("press OpenWheel");

        // 225° is locked Winter2's sector: the selection stays on 6
        foreach (var (angle, index) in new[] { (180.0, 0), (158.0, 0), (157.0, 1), (90.0, 2), (23.0, 3), (22.0, 4), (-22.0, 4), (-23.0, 5), (270.0, 6), (225.0, 6) })
        {
            double rad = angle * Math.PI / 180.0;
            // The angle becomes a unit stick vector, written with the invariant culture so its
            // decimal separator is always a dot.
            Run(string.Format(CultureInfo.InvariantCulture, "press RightStick {0} {1}", (float)Math.Cos(rad), (float)Math.Sin(rad)));
            Assert.Equal(index, wheel.selectedAbilityIndex);
        }

        // (-0.3, 0.3) points at 135°, the centre of slot 1, but is only about 0.42 long, and the
        // selection stays on 6 even two frames later.
        Run("press RightStick -0.3 0.3", "wait 2");
        Assert.Equal(6, wheel.selectedAbilityIndex);
    }

    [Fact]
    public void CastAbilities()
    {
        Level();
        AbilityUnlockManager.Instance.UnlockAbility("Spring2");
        PlayerMovement movement = Get<PlayerMovement>("Player");
        AbilityController spells = Get<AbilityController>("Player");

        // Alpha2 selects Spring2. The cast drops mana to 1 and sets buffSpell, but speed stays 5
        // until OnBuffSpellFrame doubles it to 10.
        Run("press OpenWheel", "key Alpha2", "release OpenWheel", "press CastAbility");
        Assert.Equal(1f, Status.currentMana);
        Assert.True(Get<Animator>("Player").GetBool("buffSpell"));
        Assert.Equal(5f, movement.moveSpeed);

        Run("send Player OnBuffSpellFrame");
        Assert.Equal(10f, movement.moveSpeed);
        Assert.True(spells.hasteEffect.activeSelf);

        // 510 frames outlast the haste, so speed and effect are undone, and mana has refilled to
        // its maximum.
        Run("wait 510");
        Assert.Equal(5f, movement.moveSpeed);
        Assert.False(spells.hasteEffect.activeSelf);
        Assert.Equal(Status.maxMana, Status.currentMana);

        AbilityUnlockManager.Instance.UnlockAbility("Spring1");
        Run("press OpenWheel", "key Alpha1", "release OpenWheel", "press CastAbility", "send Player OnBuffSpellFrame");
        Assert.Equal(1f, Status.currentMana);
        Assert.Equal(Status.maxHealth, Status.currentHealth); // a heal at full health stays full
    }

    [Fact]
    public void BuffsLastTheirTimeAndAreUndone()
    {
        Level();
        foreach (string id in new[] { "Spring1", "Summer2", "Autumn2", "Winter2" }) AbilityUnlockManager.Instance.UnlockAbility(id);
        AbilityController spells = Get<AbilityController>("Player");
        PlayerCombatController combat = Get<PlayerCombatController>("Player");
        float damage = combat.attackDamage;
        Status.currentHealth = 3f;
        foreach (string key in new[] { "Alpha1", "Alpha4", "Alpha6", "Alpha8" })
        {
            Status.currentMana = Status.maxMana;
            Run("press OpenWheel", "key " + key, "release OpenWheel", "press CastAbility", "send Player OnBuffSpellFrame", "wait 5");
        }
        Assert.Equal(4f, Status.currentHealth);
        Assert.Equal(damage * 2f, combat.attackDamage);
        Assert.True(Status.isStealthed);
        Assert.Equal(LayerMask.NameToLayer("PlayerStealth"), Player.layer);
        Assert.True(Status.isProtected && spells.barrierVisual.activeSelf);

        // 510 more frames end every timed buff: attack damage is back, stealth, protection and
        // their visuals are off, and the player is back on the Player layer.
        Run("wait 510");
        Assert.Equal(damage, combat.attackDamage);
        Assert.False(Status.isStealthed || Status.isProtected || spells.barrierVisual.activeSelf || spells.furyEffect.activeSelf);
        Assert.Equal(LayerMask.NameToLayer("Player"), Player.layer);
    }

    [Fact]
    public void RefusedCastsSpendNothing()
    {
        Level();
        AbilityUnlockManager.Instance.UnlockAbility("Spring1");
        AbilityUnlockManager.Instance.UnlockAbility("Spring2");
        AbilityController spells = Get<AbilityController>("Player");

        // The second CastAbility comes while haste is still running, so the warning shows and mana
        // stays at the 1 left by the first cast.
        Run("press OpenWheel", "key Alpha2", "release OpenWheel", "press CastAbility", "send Player OnBuffSpellFrame", "wait 5", "press CastAbility");
        Assert.True(spells.text.activeSelf);
        Assert.Equal("Habilidade já ativa!", spells.textTMP.text);
        Assert.Equal(1f, Status.currentMana);

        Run("press OpenWheel", "key Alpha1", "release OpenWheel");
        Status.currentMana = 0.5f;
        Run("press CastAbility");
        Assert.Equal("Mana insuficiente!", spells.textTMP.text);
        Assert.Equal(0.5f, Status.currentMana);

        // With 2 mana the cost is covered, so this refusal can only come from the forgotten
        // ability, which is logged.
        AbilityUnlockManager.Instance.ResetAbilities();
        Status.currentMana = 2f;
        Run("press CastAbility", "send Player OnBuffSpellFrame");
        Assert.True(Logged("ainda não foi aprendida"));
        Assert.Equal(2f, Status.currentMana);
        Assert.Equal(Status.maxHealth, Status.currentHealth);
    }

    [Fact]
    public void CrystalCostIsPaidOnlyWhenTheCrystalsSuffice()
    {
        Level();
        AbilityUnlockManager.Instance.UnlockAbility("Winter1");
        PlayerCrystalController crystals = Get<PlayerCrystalController>("Player");
        Object.Instantiate(Game.Find("Crystal")).name = "Crystal2";

        Run("touch Crystal Player", "press OpenWheel", "key Alpha7", "release OpenWheel", "press CastAbility", "send Player OnDamageSpellFrame");
        Assert.Equal("Cristais insuficientes!", Get<AbilityController>("Player").textTMP.text);
        Assert.Equal(1, crystals.GetCrystalCount(CrystalType.Blue));
        Assert.Null(GameObject.Find("IceSpike(Clone)"));

        Run("touch Crystal2 Player", "press CastAbility", "send Player OnDamageSpellFrame");
        Assert.Equal(0, crystals.GetCrystalCount(CrystalType.Blue));
        Assert.Equal(Status.maxMana, Status.currentMana);
        Assert.Equal(new Vector2(10f, 0f), Game.Find("IceSpike(Clone)").GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void HurricaneGoesTheFacingWayAndDamagesWhatItTouches()
    {
        Level();
        AbilityUnlockManager.Instance.UnlockAbility("Autumn1");
        GameObject prefab = Get<AbilityController>("Player").hurricanePrefab;
        Get<BossStatus>("Boss").ActivateBoss();

        Run("press Move -1 0", "release Move", "press OpenWheel", "key Alpha5", "release OpenWheel", "press CastAbility", "send Player OnDamageSpellFrame");
        GameObject hurricane = Game.Find("LeafHurricane(Clone)");
        Assert.Equal(new Vector2(-8f, 0f), hurricane.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(Quaternion.Euler(0f, 180f, 0f), hurricane.transform.rotation);
        Assert.Equal(Vector2.zero, prefab.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(Quaternion.identity, prefab.transform.rotation);

        EngineHost.Touch(hurricane, Game.Find("Boss"));
        EngineHost.Touch(hurricane, Game.Find("Slime"));
        // Each touch costs 10 health: the boss, activated first because an inactive boss ignores
        // damage, falls from 100 to 90, and the slime falls from 30 to 20.
        Assert.Equal(90f, Get<BossStatus>("Boss").currentHealth);
        Assert.Equal(20f, Get<Entity>("Slime").currentHealth);

        // After 150 frames the hurricane is gone, and Shoot casts the still-selected ability again
        // in the same direction.
        Run("wait 150");
        Assert.Null(GameObject.Find("LeafHurricane(Clone)"));
        Run("press Shoot");
        Assert.Equal(new Vector2(-8f, 0f), Game.Find("LeafHurricane(Clone)").GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void IceSpikeDamagesOrFreezesItsTargetThenGoes()
    {
        Level();
        GameObject prefab = Get<AbilityController>("Player").iceSpikePrefab;
        GameObject first = Object.Instantiate(prefab), second = Object.Instantiate(prefab);
        Run("wait 1");

        // One spike per target: the one on Slime deals 10 damage and the one on Alive tints it
        // cyan. Twenty frames later both spikes are gone, and ninety frames after that the tint
        // has worn off.
        EngineHost.Touch(first, Game.Find("Slime"));
        EngineHost.Touch(second, Game.Find("Alive"));
        Assert.Equal(20f, Get<Entity>("Slime").currentHealth);
        Assert.Equal(Color.cyan, Get<SpriteRenderer>("Alive").color);

        Run("wait 20");
        Assert.Null(GameObject.Find("IceSpike(Clone)"));
        Run("wait 90");
        Assert.NotEqual(Color.cyan, Get<SpriteRenderer>("Alive").color);
    }

    [Fact]
    public void UnlockAbilities()
    {
        Level();
        AbilityWheel wheel = Get<AbilityWheel>("Player");
        Assert.False(wheel.abilityIcons[0].enabled);

        // GiveAbilities unlocks three abilities, saves them comma-joined and lights their icons.
        // After ResetAbilities a second GiveAbilities unlocks nothing, so the NPC gives only once.
        Run("send NPC GiveAbilities");
        Assert.Equal(new[] { "Spring1", "Spring2", "Summer1" }, AbilityUnlockManager.Instance.unlockedAbilities);
        Assert.Equal("Spring1,Spring2,Summer1", PlayerPrefs.GetString("UnlockedAbilities"));
        Assert.True(wheel.abilityIcons[0].enabled && wheel.abilityIcons[1].enabled && wheel.abilityIcons[2].enabled);
        Assert.False(wheel.abilityIcons[3].enabled);

        AbilityUnlockManager.Instance.ResetAbilities();
        Run("send NPC GiveAbilities");
        Assert.Empty(AbilityUnlockManager.Instance.unlockedAbilities);
    }

    [Fact]
    public void UnlockedAbilitiesAreSavedAndLoaded()
    {
        Level();
        AbilityUnlockManager manager = AbilityUnlockManager.Instance;
        manager.UnlockAbility("Winter1");
        manager.UnlockAbility("Winter2");
        // A repeated unlock is stored once.
        manager.UnlockAbility("Winter2");
        Assert.Equal("Winter1,Winter2", PlayerPrefs.GetString("UnlockedAbilities"));

        Game.Boot(); // a restart, with the same PlayerPrefs file
        Level();
        manager = AbilityUnlockManager.Instance;
        Assert.Equal(new[] { "Winter1", "Winter2" }, manager.unlockedAbilities);
        Assert.True(Get<AbilityWheel>("Player").abilityIcons[6].enabled);

        PlayerPrefs.SetString("UnlockedAbilities", "");
        manager.LoadAbilities();
        Assert.Equal(new[] { "" }, manager.unlockedAbilities);
    }
}
