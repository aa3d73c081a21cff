/*
 * Boot resets the engine host, names the physics layers, fills the two-locale string tables,
 * builds the shared prefabs and registers one builder per scene, then loads Menu and runs one
 * frame. The prefab factories and the scene builders share the static prefab fields and the
 * crystal loot dictionary, so MakePrefabs must run before any scene is built. Small helpers create
 * named objects, boxes, sprites, clips and animators, and Set writes private serialized fields by
 * reflection. Find, Action and Status serve the command loop: they look up objects and input
 * actions and report the player's state as one line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// What Unity's scenes and prefabs hold, built in code: layers, string tables, input actions,
/// prefabs and one builder per scene, each placing the scripts with the references an inspector
/// would hold. Art is blank placeholders; clips only have a length.
/// </summary>
public static partial class Game
{
    /// <summary>
    /// The order here is also the ability wheel's slot order, and BuildWheel casts each index to
    /// Ability.AbilityType, so reordering this array changes which type every slot gets.
    /// </summary>
    public static readonly string[] AbilityIDs = { "Spring1", "Spring2", "Summer1", "Summer2", "Autumn1", "Autumn2", "Winter1", "Winter2" };

    /// <summary>
    /// Filled once by MakePrefabs and copied into components by the scene builders; they stay null
    /// until Boot has run.
    /// </summary>
    static GameObject iceSpikePrefab, summerBurstPrefab, hurricanePrefab, afterImagePrefab, particlePrefab;
    /// <summary>
    /// One LootCrystal per colour, filled before the slime prefab is registered, because
    /// MakeSlime's drop table looks its colours up here.
    /// </summary>
    static Dictionary<CrystalType, LootCrystal> crystals;

    /// <summary>
    /// Meant for the names passed to EngineHost.NameLayers in Boot.
    /// </summary>
    static int Layer(string name) => LayerMask.NameToLayer(name);
    /// <summary>
    /// One bit per named layer, ORed together: a layer numbered 3 adds 1 &lt;&lt; 3 = 8, a repeated
    /// name sets the same bit again, and a call with no names gives 0, a mask that matches nothing.
    /// </summary>
    static int Mask(params string[] names)
    {
        int mask = 0;
        foreach (string name in names) mask |= 1 << Layer(name);
        return mask;
    }

    /// <summary>A fresh engine with the game's layers, tables, prefabs and scenes, then the first scene.</summary>
    public static void Boot()
    {
        // The reset comes first so a second Boot starts from an empty engine; the paused flag is a
        // static the reset does not touch, so it is cleared by hand.
        EngineHost.Reset();
        PauseMenu.GameIsPaused = false;
        // Layers are named before MakePrefabs, whose factories call Layer and Mask.
        EngineHost.NameLayers("Default", "Ground", "Player", "PlayerStealth", "PlayerUntargetable", "Dead", "Enemy", "Pickup");
        AddStrings();
        MakePrefabs();
        // Builders are only registered here; a scene's objects are made when LoadScene is called
        // with exactly that name, spaces included, as in "Fase 1".
        EngineHost.RegisterScene("Menu", BuildMenu);
        EngineHost.RegisterScene("Intro", BuildIntro);
        EngineHost.RegisterScene("Fase 1", BuildFase1);
        EngineHost.RegisterScene("Fase 5", BuildFase5);
        EngineHost.RegisterScene("Creditos", BuildCreditos);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        // One frame lets the Menu load take effect before the first command is read.
        EngineHost.Frame();
    }

    static void AddStrings()
    {
        // Each row holds table, key, pt-BR text and en text, in that order.
        string[][] rows =
        {
            new[] { "UI", "NoMana", "Mana insuficiente!", "Not enough mana!" },
            new[] { "UI", "AbilityActive", "Habilidade já ativa!", "Ability already active!" },
            new[] { "UI", "NoCrystals", "Cristais insuficientes!", "Not enough crystals!" },
            new[] { "UI", "Test", "Teste", "Test" },
            new[] { "Abilities", "Spring1", "Cura", "Heal" },
            new[] { "Abilities", "Spring2", "Agilidade", "Haste" },
            new[] { "Abilities", "Summer1", "Explosão de Verão", "Summer Burst" },
            new[] { "Abilities", "Summer2", "Fúria", "Fury" },
            new[] { "Abilities", "Autumn1", "Furacão de Folhas", "Leaf Hurricane" },
            new[] { "Abilities", "Autumn2", "Furtividade", "Stealth" },
            new[] { "Abilities", "Winter1", "Espinho de Gelo", "Ice Spike" },
            new[] { "Abilities", "Winter2", "Barreira", "Barrier" },
            new[] { "Tutorials", "Spring1_title", "Cura", "Heal" },
            new[] { "Tutorials", "Spring1_desc", "Recupera vida.", "Restores health." },
            new[] { "Tutorials", "Spring2_title", "Agilidade", "Haste" },
            new[] { "Tutorials", "Spring2_desc", "Corre mais rápido.", "Runs faster." },
            new[] { "Dialogues", "sage", "Sábio", "Sage" },
            new[] { "Dialogues", "guardian", "Guardião", "Guardian" },
            new[] { "Dialogues", "npc_1", "Olá, viajante.", "Hello, traveller." },
            new[] { "Dialogues", "player_1", "Quem é você?", "Who are you?" },
            new[] { "Dialogues", "npc_2", "Leve estes dons.", "Take these gifts." },
            new[] { "Dialogues", "boss_1", "Você não passará!", "You shall not pass!" },
            new[] { "Dialogues", "player_2", "Veremos.", "We will see." },
            new[] { "Dialogues", "boss_final", "Você venceu...", "You won..." },
            new[] { "Dialogues", "player_final", "Acabou.", "It is over." },
        };
        foreach (string[] row in rows)
        {
            // Every key is added in both locales, so switching locale never meets a key that
            // exists in only one of them.
            EngineHost.AddLocalizedString("pt-BR", row[0], row[1], row[2]);
            EngineHost.AddLocalizedString("en", row[0], row[1], row[3]);
        }
    }

    // ---------- building blocks ----------

    static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f)
    {
        // The position is set after parenting with worldPositionStays false, so x and y are local:
        // a child made at (1, 0) under the player stays one unit to its right wherever the player
        // moves.
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    static T Make<T>(string name, Transform parent = null, float x = 0f, float y = 0f) where T : Component, new()
    {
        // Returns the new component, not the object; its gameObject leads back to the object.
        return Make(name, parent, x, y).AddComponent<T>();
    }

    static Collider2D Box(GameObject go, float width, float height, bool trigger = false)
    {
        // A trigger box reports overlaps without blocking movement; the default false gives a
        // solid body such as ground, a wall or a character.
        Collider2D box = go.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    static GameObject Hidden(string name, Transform parent)
    {
        // Deactivated straight after creation, so its scripts don't run Awake or Update until
        // something activates it.
        GameObject go = Make(name, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>What an inspector sets on a private [SerializeField].</summary>
    static void Set(object target, string field, object value)
    {
        // GetField searches the runtime type, and private fields declared in a base class are not
        // returned by this lookup, so the name must be a field of the concrete component. The
        // value's type must fit the field, which is why call sites cast masks to LayerMask.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// A mono clip at 44100 samples a second, holding only a length: 0.5 seconds gives 22050
    /// samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    static Animator Animated(GameObject go, params (string clip, float length)[] clips)
    {
        // Every pair becomes a named AnimationClip on one shared controller; the names are the
        // ones the scripts play, such as "Attack" or "Death".
        Animator animator = go.AddComponent<Animator>();
        var list = new List<AnimationClip>();
        foreach (var (clip, length) in clips) list.Add(new AnimationClip(clip, length));
        animator.runtimeAnimatorController = new RuntimeAnimatorController(list.ToArray());
        return animator;
    }

    static SpriteRenderer Sprite(GameObject go, float width = 1f, float height = 1f)
    {
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = new Sprite(width, height);
        return sr;
    }

    static TextMeshProUGUI Text(string name, Transform parent)
    {
        return Make<TextMeshProUGUI>(name, parent);
    }

    static Slider Slider(string name, Transform parent) => Make<Slider>(name, parent);

    static LocalizedString Localized(string table, string entry) => new LocalizedString(table, entry);

    // ---------- prefabs ----------

    static void MakePrefabs()
    {
        // Each factory returns one template object; the static fields keep the prefabs that
        // BuildPlayer and the levels hand to their components.
        iceSpikePrefab = EngineHost.MakePrefab(() =>
        {
            GameObject go = Make("IceSpike");
            // Zero gravity keeps the projectile flying level instead of falling.
            go.AddComponent<Rigidbody2D>().gravityScale = 0f;
            Box(go, 0.5f, 0.3f, true);
            Sprite(go);
            Animated(go, ("Start", 0.2f), ("Impact", 0.3f));
            IceSpike spike = go.AddComponent<IceSpike>();
            // The spike, like the hurricane below, only affects the Enemy layer.
            Set(spike, "targetLayers", (LayerMask)Mask("Enemy"));
            return go;
        });
        summerBurstPrefab = EngineHost.MakePrefab(() =>
        {
            GameObject go = Make("SummerBurst");
            Sprite(go);
            go.AddComponent<ParticleController>();
            return go;
        });
        hurricanePrefab = EngineHost.MakePrefab(() =>
        {
            GameObject go = Make("LeafHurricane");
            go.AddComponent<Rigidbody2D>().gravityScale = 0f;
            Box(go, 1f, 1f, true);
            Sprite(go);
            LeafHurricane hurricane = go.AddComponent<LeafHurricane>();
            Set(hurricane, "targetLayers", (LayerMask)Mask("Enemy"));
            return go;
        });
        afterImagePrefab = EngineHost.MakePrefab(() =>
        {
            GameObject go = Make("PlayerAfterImage");
            Sprite(go);
            go.AddComponent<PlayerAfterImage>();
            return go;
        });
        particlePrefab = EngineHost.MakePrefab(() =>
        {
            GameObject go = Make("Particle");
            Sprite(go);
            go.AddComponent<ParticleController>();
            return go;
        });
        crystals = new Dictionary<CrystalType, LootCrystal>();
        // The foreach variable is fresh in each pass, so every closure passed to MakePrefab keeps
        // its own colour; the red pickup is named "RedCrystal".
        foreach (CrystalType type in new[] { CrystalType.Green, CrystalType.Red, CrystalType.Orange, CrystalType.Blue })
        {
            LootCrystal loot = ScriptableObject.CreateInstance<LootCrystal>();
            loot.itemName = type + "Crystal";
            loot.pickupPrefab = EngineHost.MakePrefab(() => MakeCrystal(type + "Crystal", type));
            crystals[type] = loot;
        }
        // Registered under a Resources path, so BuildFase1 loads it by that path instead of
        // through a field.
        EngineHost.RegisterResource("Enemies/Slime", EngineHost.MakePrefab(MakeSlime));
    }

    static GameObject MakeCrystal(string name, CrystalType type, float x = 0f, float y = 0f)
    {
        GameObject go = Make(name, null, x, y);
        // Pickup layer plus a trigger box, so the player walks through the crystal and only the
        // overlap is reported.
        go.layer = Layer("Pickup");
        go.AddComponent<Rigidbody2D>();
        Box(go, 0.5f, 0.5f, true);
        Sprite(go, 0.5f, 0.5f);
        go.AddComponent<Crystal>().crystalType = type;
        return go;
    }

    /// <summary>The Entity enemy: its animator and animation-event receiver sit on the child "Body".</summary>
    static GameObject MakeSlime()
    {
        GameObject go = Make("Slime");
        // The tag serves lookups by tag; the Enemy layer is what combat masks such as the player's
        // whatIsDamageable select.
        go.tag = "Enemy";
        go.layer = Layer("Enemy");
        go.AddComponent<Rigidbody2D>();
        Box(go, 1f, 1f);
        GameObject body = Make("Body", go.transform);
        Sprite(body);
        Animated(body, ("attack", 0.5f), ("dead", 0.5f));
        body.AddComponent<AnimationToStateMachine>();
        Entity entity = go.AddComponent<Entity>();
        // The attack reaches only the Player layer, within 0.5 of AttackCheck, which sits 0.8
        // units toward negative x.
        entity.entityData = new EntityData { maxHealth = 30f, attackDamage = 1f, attackRadius = 0.5f, whatIsPlayer = Mask("Player") };
        entity.attackCheck = Make("AttackCheck", go.transform, -0.8f, 0f).transform;
        go.AddComponent<EnemyDamage>();
        EnemyDropper dropper = go.AddComponent<EnemyDropper>();
        DropTable table = ScriptableObject.CreateInstance<DropTable>();
        // Green always drops exactly one, at 100 percent; Red and Blue are weighted 3 to 1 between
        // themselves.
        table.entries.Add(new DropEntry { item = crystals[CrystalType.Green], dropChancePercent = 100f, minAmount = 1, maxAmount = 1 });
        table.entries.Add(new DropEntry { item = crystals[CrystalType.Red], useWeight = true, weight = 3 });
        table.entries.Add(new DropEntry { item = crystals[CrystalType.Blue], useWeight = true, weight = 1 });
        dropper.dropTable = table;
        return go;
    }

    /// <summary>Finds an active object by name for the commands; _ may stand for a space.</summary>
    public static GameObject Find(string name)
    {
        // The exact name is tried first, so names that really hold underscores, such as
        // Pause_Menu_Canvas, still match; the second try lets a command write Main_Camera for
        // "Main Camera", since command words split on spaces. Only active objects are found, so
        // hidden windows can't be reached this way.
        return GameObject.Find(name) ?? GameObject.Find(name.Replace('_', ' ')) ?? throw new ArgumentException("No active object named " + name);
    }

    /// <summary>The current player's action, or the pause menu's while the player's map is off.</summary>
    public static InputAction Action(string name)
    {
        // The Unity bool test on Instance treats a destroyed manager as absent.
        GameObject player = PlayerManager.Instance ? PlayerManager.Instance.CurrentPlayer : null;
        if (player == null) throw new InvalidOperationException("No player in this scene");
        InputActionAsset actions = player.GetComponent<PlayerInput>().actions;
        // While a menu has switched the Player map off, commands go to the pause menu's UI map,
        // whose Pause action calls the same handler, so "press Pause" can also close the menu.
        if (!actions.FindActionMap("Player").enabled && PauseMenu.Instance)
            return PauseMenu.Instance.GetComponent<PlayerInput>().actions[name];
        return actions[name];
    }

    public static string Status()
    {
        string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        PlayerStatus status = PlayerManager.Instance ? PlayerManager.Instance.CurrentPlayerStatus : null;
        if (status == null) return $"scene {scene} | no player";
        PlayerCrystalController crystalCount = status.GetComponent<PlayerCrystalController>();
        Rigidbody2D rb = status.GetComponent<Rigidbody2D>();
        // InvariantCulture keeps decimal points the same on every machine, as Program.Number does
        // for input; "0.##" drops trailing zeros, so 7.50 prints as 7.5 and 10 as 10. The position
        // is cast to Vector2, which drops z.
        return string.Format(CultureInfo.InvariantCulture,
            "scene {0} | health {1:0.##}/{2:0.##} mana {3:0.##}/{4:0.##} stamina {5:0.##}/{6:0.##} | crystals green {7} red {8} orange {9} blue {10} | position {11} velocity {12}",
            scene, status.currentHealth, status.maxHealth, status.currentMana, status.maxMana, status.currentStamina, status.maxStamina,
            crystalCount.GetCrystalCount(CrystalType.Green), crystalCount.GetCrystalCount(CrystalType.Red),
            crystalCount.GetCrystalCount(CrystalType.Orange), crystalCount.GetCrystalCount(CrystalType.Blue),
            (Vector2)status.transform.position, rb.velocity);
    }
}
