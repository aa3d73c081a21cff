/*
 * Builds each scene's contents when EngineHost loads it by name. Every level calls Level, which
 * first builds the persistent set (player, managers, status UI and pause menu), then a camera and
 * ground; Cutscene, Boss and Speaker then assemble the cutscene canvas, the boss with its
 * dialogue, and talking characters. References an inspector would hold are assigned here, so
 * creation follows the dependencies: an object exists before anything stores it. Menu and Intro
 * have no player and hand on to the next scene through their transition's sceneToLoad.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.UI;
using UnityEngine.Video;
using Cinemachine;

/// <summary>The scene builders: what each of the game's scenes holds.</summary>
public static partial class Game
{
    // ---------- persistent objects, in every level (a later copy destroys itself) ----------

    static void BuildPersistent()
    {
        // Every level builds this whole set again on load.
        Make<PlayerManager>("PlayerManager");

        // The status bar and the wheel UI come before the player because BuildPlayer stores the
        // bar in PlayerStatus and gives the wheel object to AbilityWheel.
        GameObject gameManager = Make("GameManager");
        GameObject ui = Make("UI", gameManager.transform);
        GameObject stats = Make("PlayerStatsUI", ui.transform);
        stats.tag = "PlayerUIElements";
        PlayerStatusBar bar = stats.AddComponent<PlayerStatusBar>();
        bar.healthSlider = Slider("HealthBar", stats.transform);
        bar.manaSlider = Slider("ManaBar", stats.transform);
        bar.staminaSlider = Slider("StaminaBar", stats.transform);
        GameObject wheelUI = Make("AbilityWheelUI", ui.transform);
        // The pool's prefab is the one MakePrefabs built, so Boot must have run before any level
        // is loaded.
        PlayerAfterImagePool pool = Make<PlayerAfterImagePool>("AfterImagePool", gameManager.transform);
        pool.afterImagePrefab = afterImagePrefab;
        gameManager.AddComponent<GameManager>();

        Make<DropManager>("DropManager");
        Make<AbilityUnlockManager>("AbilityUnlockManager");
        Make<DialogueManager>("DialogueManager");
        Make<DialogueLocalizationManager>("DialogueLocalizationManager");

        GameObject fade = Make("FadeController");
        // This fade's panel starts black at alpha 0, fully transparent, and FadeController reaches
        // it through its screenFade field.
        FinalCutsceneFade screenFade = fade.AddComponent<FinalCutsceneFade>();
        screenFade.fadePanel = Make<Image>("FadePanel", fade.transform);
        screenFade.fadePanel.color = new Color(0f, 0f, 0f, 0f);
        screenFade.fadeDuration = 0.5f;
        fade.AddComponent<FadeController>().screenFade = screenFade;

        GameObject player = BuildPlayer(bar, wheelUI);
        // The follow is added only once the player exists, since it stores the player's transform;
        // the offset keeps the wheel two units above the player.
        AbilityWheelFollow follow = wheelUI.AddComponent<AbilityWheelFollow>();
        follow.player = player.transform;
        follow.offset = new Vector3(0f, 2f, 0f);

        // Built last because its UI map binds to the player's PlayerMovement.OnPausePressed.
        BuildPauseMenu(player);
    }

    static GameObject BuildPlayer(PlayerStatusBar bar, GameObject wheelUI)
    {
        GameObject player = Make("Player");
        // The Player layer is what the slime's whatIsPlayer and the boss's attackMask select.
        player.tag = "Player";
        player.layer = Layer("Player");
        Rigidbody2D rb = player.AddComponent<Rigidbody2D>();
        Box(player, 1f, 2f);
        SpriteRenderer sr = Sprite(player, 1f, 2f);
        // These four names are the clips the player's scripts play.
        Animator anim = Animated(player, ("Attack", 0.4f), ("buffSpell", 0.6f), ("damageSpell", 0.6f), ("Death", 1f));
        player.AddComponent<AudioSource>();
        PlayerSound sound = player.AddComponent<PlayerSound>();
        sound.attackSound = Clip("attack", 0.3f);
        sound.jumpSound = Clip("jump", 0.3f);
        sound.hurtSound = Clip("hurt", 0.3f);
        sound.dashSound = Clip("dash", 0.3f);
        sound.powerUpSound = Clip("powerUp", 0.5f);
        sound.collectCrystalSound = Clip("collectCrystal", 0.3f);

        // PlayerStatus gets the same animator, rigidbody and renderer that movement uses, so all
        // player scripts act on one set of components.
        PlayerStatus status = player.AddComponent<PlayerStatus>();
        status.anim = anim;
        status.statusBar = bar;
        status.rb = rb;
        status.sr = sr;
        // knockbackSpeed is a private serialized field, so it goes through Set.
        Set(status, "knockbackSpeed", new Vector2(5f, 5f));

        // All components are added before any wiring, because their fields point at one another.
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        PlayerCombatController combat = player.AddComponent<PlayerCombatController>();
        AbilityController abilities = player.AddComponent<AbilityController>();
        player.AddComponent<PlayerCrystalController>();
        AbilityWheel wheel = player.AddComponent<AbilityWheel>();
        PlayerDialogue dialogue = player.AddComponent<PlayerDialogue>();
        PlayerInput input = player.AddComponent<PlayerInput>();

        movement.rb = rb;
        movement.anim = anim;
        movement.combatController = combat;
        movement.abilityWheel = wheel;
        movement.abilityController = abilities;
        movement.iceSpikePrefab = iceSpikePrefab;
        movement.summerBurstPrefab = summerBurstPrefab;
        movement.hurricanePrefab = hurricanePrefab;
        // Local offsets: the fire and hurricane points sit one unit ahead, the burst point 1.5,
        // and the ground check one unit below the centre of the two-unit-tall box, at its bottom
        // edge.
        movement.firePoint = Make("FirePoint", player.transform, 1f, 0f).transform;
        movement.summerBurstPoint = Make("SummerBurstPoint", player.transform, 1.5f, 0f).transform;
        movement.hurricanePoint = Make("HurricanePoint", player.transform, 1f, 0f).transform;
        movement.groundCheckPos = Make("GroundCheck", player.transform, 0f, -1f).transform;
        movement.groundLayer = Mask("Ground");
        movement.wallCheckPos = Make("WallCheck", player.transform, 0.5f, 0f).transform;
        // Walls are checked on the Ground layer too, so the level's Wall and Platform objects
        // count for both the ground and the wall checks.
        movement.wallLayer = Mask("Ground");
        movement.dashTime = 0.2f;
        movement.dashSpeed = 20f;
        movement.distanceBetweenImages = 0.5f;

        combat.attackHitBoxPos = Make("AttackHitBox", player.transform, 0.8f, 0f).transform;
        combat.attackRadius = 0.6f;
        combat.whatIsDamageable = Mask("Enemy");

        // These keys come from the UI table filled in AddStrings.
        abilities.localizedNoMana = Localized("UI", "NoMana");
        abilities.localizedAbilityActive = Localized("UI", "AbilityActive");
        abilities.localizedNoCrystals = Localized("UI", "NoCrystals");
        // The message object carries both an Animator and the text it shows.
        abilities.text = Make("AbilityMessage", player.transform, 0f, 1.5f);
        abilities.text.AddComponent<Animator>();
        abilities.textTMP = abilities.text.AddComponent<TextMeshProUGUI>();
        // The heal effect and barrier visual start active, while haste, fury and stealth start
        // hidden.
        abilities.healEffect = Make("HealEffect", player.transform);
        abilities.hasteEffect = Hidden("HasteEffect", player.transform);
        abilities.furyEffect = Hidden("FuryEffect", player.transform);
        abilities.stealthEffect = Hidden("StealthEffect", player.transform);
        abilities.barrierVisual = Make("Barrier", player.transform);
        abilities.iceSpikePrefab = iceSpikePrefab;
        abilities.summerBurstPrefab = summerBurstPrefab;
        abilities.hurricanePrefab = hurricanePrefab;
        // AbilityController reuses movement's points, so both spawn projectiles from the same
        // transforms.
        abilities.firePoint = movement.firePoint;
        abilities.summerBurstPoint = movement.summerBurstPoint;
        abilities.hurricanePoint = movement.hurricanePoint;
        abilities.healAmount = 1f;

        BuildWheel(wheel, wheelUI, movement, status);

        dialogue.playerMovement = movement;
        dialogue.dialogueBox = Make("PlayerBubble", player.transform, 0f, 2.5f);
        dialogue.nameText = Text("NameText", dialogue.dialogueBox.transform);
        dialogue.dialogueText = Text("DialogueText", dialogue.dialogueBox.transform);
        // The continue hint starts hidden inside the player's speech bubble, 2.5 units above the
        // player.
        dialogue.playerContinueHint = Hidden("ContinueHint", dialogue.dialogueBox.transform);

        // The actions call the handlers in every phase, as PlayerInput's Unity events do.
        input.actions = ScriptableObject.CreateInstance<InputActionAsset>();
        // The map is named "Player", the name Game.Action checks to decide whether commands reach
        // the player or the pause menu.
        InputActionMap map = input.actions.AddActionMap("Player");
        Bind(map, "Move", movement.Move);
        Bind(map, "Jump", movement.Jump);
        Bind(map, "Dash", movement.Dash);
        Bind(map, "Attack", combat.Attack);
        Bind(map, "CastAbility", movement.CastAbility);
        Bind(map, "Shoot", movement.Shoot);
        Bind(map, "OpenWheel", wheel.OnOpenWheel);
        Bind(map, "RightStick", wheel.OnRightStick);
        Bind(map, "Pause", movement.OnPausePressed);
        Bind(map, "Submit", dialogue.OnDialogueSubmit);
        // CloseTutorial joins the map without a handler from Bind.
        map.AddAction("CloseTutorial");
        // Enabled only after every action has been added.
        map.Enable();
        return player;
    }

    static void Bind(InputActionMap map, string name, Action<InputAction.CallbackContext> handler)
    {
        // A handler sees started, performed and canceled alike and must check the context's phase
        // itself to tell a press from a release.
        InputAction action = map.AddAction(name);
        action.started += handler;
        action.performed += handler;
        action.canceled += handler;
    }

    static void BuildWheel(AbilityWheel wheel, GameObject wheelUI, PlayerMovement movement, PlayerStatus status)
    {
        wheel.playerMovement = movement;
        wheel.playerStatus = status;
        wheel.wheelUI = wheelUI;
        wheel.abilityName = Text("AbilityName", wheelUI.transform);
        wheel.abilityCost = Text("AbilityCost", wheelUI.transform);
        // Every wheel array has one entry per ability ID, eight in all, and index i means the same
        // slot in each.
        int count = AbilityIDs.Length;
        wheel.abilities = new Ability[count];
        wheel.abilityIcons = new SpriteRenderer[count];
        wheel.abilityNumbers = new TextMeshProUGUI[count];
        wheel.selectionCircles = new GameObject[count];
        wheel.abilityCostImage = new GameObject[count];
        wheel.abilityTextColor = new Color[count];
        for (int i = 0; i < count; i++)
        {
            string id = AbilityIDs[i];
            // Only Summer1 and Winter1 spend crystals. Summer1 at index 2: mana 0, two Red
            // crystals; Winter1 at index 6: mana 0, two Blue; Spring1 at index 0: mana 1, crystal
            // cost 0, with crystalType left at Blue.
            bool crystalsNeeded = id == "Summer1" || id == "Winter1";
            wheel.abilities[i] = new Ability
            {
                abilityID = id,
                abilityName = Localized("Abilities", id),
                icon = new Sprite(1f, 1f),
                manaCost = crystalsNeeded ? 0 : 1,
                type = (Ability.AbilityType)i,
                requiresCrystals = crystalsNeeded,
                crystalType = id == "Summer1" ? CrystalType.Red : CrystalType.Blue,
                crystalCost = crystalsNeeded ? 2 : 0,
            };
            // Object names count from 1, so slot 0 is Icon1 with Number1, Selection1 and Cost1
            // under it.
            GameObject icon = Make("Icon" + (i + 1), wheelUI.transform);
            wheel.abilityIcons[i] = icon.AddComponent<SpriteRenderer>();
            wheel.abilityNumbers[i] = Text("Number" + (i + 1), icon.transform);
            wheel.selectionCircles[i] = Make("Selection" + (i + 1), icon.transform);
            wheel.abilityCostImage[i] = Make("Cost" + (i + 1), icon.transform);
            // Every slot's text starts white.
            wheel.abilityTextColor[i] = Color.white;
        }
    }

    static void BuildPauseMenu(GameObject player)
    {
        // The name holds underscores, which Game.Find matches exactly on its first try.
        GameObject canvas = Make("Pause_Menu_Canvas");
        PauseMenu pause = canvas.AddComponent<PauseMenu>();
        pause.pauseMenuUI = Make("PauseMenuUI", canvas.transform);
        pause.InitialPanel = Make("InitialPanel", pause.pauseMenuUI.transform);
        pause.firstSelectedButton = Make("ResumeButton", pause.InitialPanel.transform);
        // The label reads its text by key through LocalizedText, not through a LocalizedString
        // table entry.
        Text("ResumeLabel", pause.firstSelectedButton.transform).gameObject.AddComponent<LocalizedText>().key = "pause_resume";
        pause.volumeSettingsWindow = Hidden("VolumeSettings", pause.pauseMenuUI.transform);
        pause.languageSelectionWindow = Hidden("LanguageSelection", pause.pauseMenuUI.transform);
        // Both sub-windows start hidden; the language window carries its own LanguageSelector.
        pause.languageSelectionWindow.AddComponent<LanguageSelector>();
        pause.firstLanguageButton = Make("PortugueseButton", pause.languageSelectionWindow.transform);
        // The menu starts closed: its children are built first, then the whole tree is switched
        // off.
        pause.pauseMenuUI.SetActive(false);
        Make<EventSystem>("EventSystem", canvas.transform);

        PlayerInput ui = canvas.AddComponent<PlayerInput>();
        ui.actions = ScriptableObject.CreateInstance<InputActionAsset>();
        // The UI map holds only Pause, bound to the player's handler, so pausing can be undone
        // while the Player map is off.
        Bind(ui.actions.AddActionMap("UI"), "Pause", player.GetComponent<PlayerMovement>().OnPausePressed);
    }

    static GameObject MainCamera()
    {
        GameObject camera = Make("Main Camera");
        // The MainCamera tag is what Camera.main looks for.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        return camera;
    }

    // ---------- Menu ----------

    static void BuildMenu()
    {
        // The menu builds no persistent set, so it makes its own dialogue localization manager.
        Make<DialogueLocalizationManager>("DialogueLocalizationManager");
        GameObject camera = MainCamera();
        MenuCameraController cameraController = camera.AddComponent<MenuCameraController>();
        // The camera controller's right target sits eight units to the right.
        cameraController.rightTarget = Make("RightTarget", null, 8f, 0f).transform;

        CarouselController carousel = Make<CarouselController>("Carousel");
        // Videos and dots are paired by index, three of each, with a ten-second clip per video.
        carousel.videos = new VideoPlayer[3];
        carousel.dots = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            carousel.videos[i] = Make<VideoPlayer>("Video" + (i + 1), carousel.transform);
            carousel.videos[i].clip = new VideoClip(10.0);
            carousel.dots[i] = Make<Image>("Dot" + (i + 1), carousel.transform);
        }

        GameObject cursor = Make("Cursor");
        // The cursor's trigger box is 2 by 1, and its audio source holds a 0.2-second hover clip.
        Box(cursor, 2f, 1f, true);
        cursor.AddComponent<AudioSource>().clip = Clip("hover", 0.2f);
        CursorMouse cursorMouse = cursor.AddComponent<CursorMouse>();
        // simples and emCima are private fields on CursorMouse; each gets a 32 by 32 texture named
        // after its field.
        Set(cursorMouse, "simples", new Texture2D(32, 32) { name = "simples" });
        Set(cursorMouse, "emCima", new Texture2D(32, 32) { name = "emCima" });

        GameObject music = Make("Music");
        AudioSource musicSource = music.AddComponent<AudioSource>();
        musicSource.clip = Clip("theme", 30f);
        // MusicFadeIn works on the same source that plays the theme.
        music.AddComponent<MusicFadeIn>().musicSource = musicSource;

        AudioSettings audioSettings = Make<AudioSettings>("AudioSettings");
        // The mixer is created empty.
        audioSettings.mixer = ScriptableObject.CreateInstance<AudioMixer>();
        audioSettings.masterSlider = Slider("MasterSlider", audioSettings.transform);
        audioSettings.musicSlider = Slider("MusicSlider", audioSettings.transform);
        audioSettings.sfxSlider = Slider("SFXSlider", audioSettings.transform);
        // Each slider calls its setter with the new value whenever it changes.
        audioSettings.masterSlider.onValueChanged.AddListener(audioSettings.SetMasterVolume);
        audioSettings.musicSlider.onValueChanged.AddListener(audioSettings.SetMusicVolume);
        audioSettings.sfxSlider.onValueChanged.AddListener(audioSettings.SetSFXVolume);

        VolumeManager volume = Make<VolumeManager>("VolumeManager");
        volume.sliderMusica = Slider("SliderMusica", volume.transform);
        volume.sliderEfeitos = Slider("SliderEfeitos", volume.transform);
        // VolumeManager lists the theme's source and the cursor's source, the same AudioSource
        // objects made above, so its sliders change those two.
        volume.musicasSources = new System.Collections.Generic.List<AudioSource> { musicSource };
        volume.efeitosSources = new System.Collections.Generic.List<AudioSource> { cursor.GetComponent<AudioSource>() };
        volume.imagemMusicaMutado = Make<Image>("MusicaMutado", volume.transform);
        volume.imagemMusicaNaoMutado = Make<Image>("MusicaNaoMutado", volume.transform);
        volume.imagemEfeitoMutado = Make<Image>("EfeitoMutado", volume.transform);
        volume.imagemEfeitoNaoMutado = Make<Image>("EfeitoNaoMutado", volume.transform);
        volume.sliderMusica.onValueChanged.AddListener(volume.MudarVolumeMusica);
        volume.sliderEfeitos.onValueChanged.AddListener(volume.MudarVolumeEfeitos);

        Toggle toggle = Make<Toggle>("FullScreenToggle");
        // The toggle and its handler are linked both ways: OpcaoTelaCheia stores the toggle, and
        // the toggle calls AtivarTelaCheia on change.
        OpcaoTelaCheia fullScreen = toggle.gameObject.AddComponent<OpcaoTelaCheia>();
        fullScreen.toggle = toggle;
        toggle.onValueChanged.AddListener(fullScreen.AtivarTelaCheia);

        Make<LanguageSelector>("LanguageSelector");
        Make<LocaleSelector>("LocaleSelector");
        Text("PlayLabel", null).gameObject.AddComponent<LocalizedText>().key = "menu_play";
        Text("OptionsLabel", null).gameObject.AddComponent<LocalizedText>().key = "menu_options";

        // The menu's transition plays a seven-second clip and leads to Intro.
        TransicaoDeCena transition = Make<TransicaoDeCena>("Transicao");
        transition.videoPlayer = Make<VideoPlayer>("TransitionVideo", transition.transform);
        transition.videoPlayer.clip = new VideoClip(7.0);
        transition.videoPlayerHolder = Make<VideoPlayer>("TransitionHolder", transition.transform);
        transition.animator = Make<Animator>("TransitionCharacter", transition.transform);
        transition.sceneToLoad = "Intro";
    }

    // ---------- Intro ----------

    static void BuildIntro()
    {
        // Intro builds a camera but no persistent set, so no player exists in it.
        MainCamera();

        IntroTransicaoCena intro = Make<IntroTransicaoCena>("IntroTransicao");
        intro.videoPlayer = Make<VideoPlayer>("IntroVideo", intro.transform);
        intro.videoPlayer.clip = new VideoClip(7.0);
        intro.videoPlayerHolder = Make<VideoPlayer>("IntroHolder", intro.transform);
        intro.animator = Make<Animator>("IntroCharacter", intro.transform);
        // Intro leads on to "Fase 1".
        intro.sceneToLoad = "Fase 1";

        FraseIntro phrase = Make<TextMeshProUGUI>("FraseIntro").gameObject.AddComponent<FraseIntro>();
        // textComponent is the text made with the object itself.
        phrase.textComponent = phrase.GetComponent<TextMeshProUGUI>();
        phrase.lines = new[] { "Era uma vez...", "Quatro estações." };
        phrase.textSpeed = 0.05f;

        AbrindoCirculoTransicao circle = Make<AbrindoCirculoTransicao>("CirculoTransicao");
        circle.animator = Make<Animator>("Circulo", circle.transform);
        // tempoDaAnimacao is set to 2.
        circle.tempoDaAnimacao = 2f;

        EfeitoComMascara mask = Make<EfeitoComMascara>("Mascara");
        mask.material = EngineHost.CreateMaterial();
    }

    // ---------- levels ----------

    static GameObject Level(float groundWidth)
    {
        // The persistent set comes first so the player and managers exist before the level's
        // objects. The ground is centred at x 0, so width 200 spans -100 to 100, and at y -1.5
        // with height 1 its top lies at -1, where the two-unit-tall player's feet are when its
        // centre is at 0.
        BuildPersistent();
        GameObject camera = MainCamera();
        GameObject ground = Make("Ground", null, 0f, -1.5f);
        ground.layer = Layer("Ground");
        Box(ground, groundWidth, 1f);
        return camera;
    }

    static CutsceneManager Cutscene(out DialogueTrigger npcTrigger)
    {
        // npcTrigger is always null on return; callers discard it and set
        // cutscene.npcDialogueTrigger themselves.
        npcTrigger = null;
        Make("CutsceneTarget");
        // Priority 10 for the boss cutscene camera.
        Make<CinemachineVirtualCamera>("BossCutscene").Priority = 10;
        GameObject canvas = Make("Canvas_Cutscene");
        canvas.AddComponent<Animator>();
        CutsceneManager cutscene = canvas.AddComponent<CutsceneManager>();

        // Each level gets its own tutorial window, with every display field a child of Window.
        TutorialWindow tutorial = Make<TutorialWindow>("TutorialWindow");
        tutorial.background = Make("Background", tutorial.transform);
        tutorial.window = Make("Window", tutorial.transform);
        tutorial.videoDisplay = Make<RawImage>("VideoDisplay", tutorial.window.transform);
        tutorial.titleText = Text("Title", tutorial.window.transform);
        tutorial.descriptionText = Text("Description", tutorial.window.transform);
        tutorial.continueHint = Text("ContinueHint", tutorial.window.transform);
        tutorial.videoPlayer = Make<VideoPlayer>("TutorialVideo", tutorial.window.transform);
        return cutscene;
    }

    static NPCDialogueManager Speaker(GameObject speaker)
    {
        NPCDialogueManager manager = speaker.AddComponent<NPCDialogueManager>();
        // The bubble sits 2.5 units above the speaker, the same height as the player's bubble.
        manager.npcDialogueBox = Make("Bubble", speaker.transform, 0f, 2.5f);
        Text("NameText", manager.npcDialogueBox.transform);
        Text("DialogueText", manager.npcDialogueBox.transform);
        manager.continueHint = Hidden("ContinueHint", manager.npcDialogueBox.transform);
        return manager;
    }

    static DialogueLine Line(string speaker, string nameKey, string sentenceKey, Transform speakerTransform)
    {
        // Only a speaker named exactly "Player" skips the localized name; the callers also give
        // player lines a null transform.
        return new DialogueLine
        {
            speaker = speaker,
            speakerName = speaker,
            localizedSpeakerName = Localized("Dialogues", nameKey),
            useLocalizedSpeakerName = speaker != "Player",
            speakerTransform = speakerTransform,
            useLocalizedText = true,
            sentence = Localized("Dialogues", sentenceKey),
        };
    }

    static BossStatus Boss(CutsceneManager cutscene, float x, string cutsceneID)
    {
        GameObject boss = Make("Boss", null, x, 0f);
        boss.tag = "Boss";
        // The Enemy layer lets the player's attacks hit the boss.
        boss.layer = Layer("Enemy");
        Rigidbody2D rb = boss.AddComponent<Rigidbody2D>();
        Box(boss, 2f, 3f);
        Sprite(boss, 2f, 3f);
        GameObject zone = Make("BossTrigger", boss.transform);
        // The trigger zone is 10 by 4 around the boss: for a boss at x 40 it spans 35 to 45.
        Box(zone, 10f, 4f, true);
        Animator anim = Animated(boss, ("Idle", 1f), ("Walk", 1f), ("Run", 1f));
        // Walk and Run each get their own state behaviour.
        EngineHost.AddStateBehaviour(anim, "Walk", ScriptableObject.CreateInstance<Boss_Walk>());
        EngineHost.AddStateBehaviour(anim, "Run", ScriptableObject.CreateInstance<Boss_Run>());

        BossAIController ai = boss.AddComponent<BossAIController>();
        ai.animator = anim;
        BossAttacks attacks = boss.AddComponent<BossAttacks>();
        attacks.rb = rb;
        attacks.attackMask = Mask("Player");
        // All attack offsets point to negative x from the boss's centre.
        attacks.attackOffset = new Vector3(-1f, 0f, 0f);
        attacks.attackOffset2 = new Vector3(-2f, 0f, 0f);
        attacks.rangedOffset = new Vector3(-4f, 0f, 0f);
        attacks.rangedBoxSize = new Vector2(4f, 2f);
        BossFlip flip = boss.AddComponent<BossFlip>();
        // The patrol points are root objects, so they stay fixed while the boss moves: a boss at x
        // 40 gets 35 and 45.
        flip.pointA = Make("PointA", null, x - 5f, 0f).transform;
        flip.pointB = Make("PointB", null, x + 5f, 0f).transform;
        // isBoss marks this EnemyDamage as the boss's.
        boss.AddComponent<EnemyDamage>().isBoss = true;

        BossStatus status = boss.AddComponent<BossStatus>();
        status.maxHealth = 100f;
        status.aiController = ai;
        status.cutsceneManager = cutscene;
        // The defeated object sits at the boss's starting x, as a root object.
        status.bossDefeatedGO = Make("BossDefeated", null, x, 0f);
        // The health bar is its own root with a CanvasGroup; its slider child is not kept in a
        // field here.
        BossHealthBar healthBar = Make<BossHealthBar>("BossHealthBar");
        healthBar.gameObject.AddComponent<CanvasGroup>();
        Slider("BossHealthSlider", healthBar.transform);
        status.bossHealthBar = healthBar;

        DialogueTrigger trigger = boss.AddComponent<DialogueTrigger>();
        NPCDialogueManager speaker = Speaker(boss);
        trigger.npcDialogueManager = speaker;
        trigger.cutscene = cutscene.gameObject;
        trigger.cutsceneID = cutsceneID;
        trigger.isBossDialogue = true;
        // The opening and final dialogues each run boss line then player line, and player lines
        // carry no transform.
        trigger.dialogue = new Dialogue { lines = new[] { Line("Boss", "guardian", "boss_1", boss.transform), Line("Player", "guardian", "player_2", null) } };
        trigger.finalDialogue = new Dialogue { lines = new[] { Line("Boss", "guardian", "boss_final", boss.transform), Line("Player", "guardian", "player_final", null) } };
        // BossStatus and its dialogue trigger point at each other through these fields.
        status.dialogueTrigger = trigger;
        return status;
    }

    static void BuildFase1()
    {
        // A 200-wide level; from the spawn at x 0 the course runs tooltip 3, NPC 5, crystal 8,
        // spikes 12, slime 15, enemy 20, stalactite 25, boss 40, hole 50, platform 60, portal 70.
        GameObject camera = Level(200f);
        Make("[Spring]_SpawnPoint", null, 0f, 0f);
        // The wall at x -10 is 10 tall and centred at y 3, so it spans -2 to 8, on the Ground
        // layer.
        GameObject wall = Make("Wall", null, -10f, 3f);
        wall.layer = Layer("Ground");
        Box(wall, 1f, 10f);

        CutsceneManager cutscene = Cutscene(out _);
        // The arena barrier starts hidden.
        cutscene.arenaBarrier = Hidden("ArenaBarrier", null);

        GameObject npc = Make("NPC", null, 5f, 0f);
        npc.tag = "NPC";
        // The NPC's trigger box is 3 by 3, larger than its 1 by 2 sprite.
        Box(npc, 3f, 3f, true);
        Sprite(npc, 1f, 2f);
        DialogueTrigger npcTrigger = npc.AddComponent<DialogueTrigger>();
        npcTrigger.npcDialogueManager = Speaker(npc);
        npcTrigger.cutscene = cutscene.gameObject;
        npcTrigger.cutsceneID = "npc_spring";
        npcTrigger.dialogue = new Dialogue
        {
            lines = new[] { Line("NPC", "sage", "npc_1", npc.transform), Line("Player", "sage", "player_1", null), Line("NPC", "sage", "npc_2", npc.transform) }
        };
        // Tutorial entries exist for Spring1 and Spring2 only, while the giver below unlocks
        // Summer1 as well.
        AbilityTutorialDatabase tutorials = ScriptableObject.CreateInstance<AbilityTutorialDatabase>();
        foreach (string id in new[] { "Spring1", "Spring2" })
            tutorials.entries.Add(new AbilityTutorialEntry
            {
                abilityID = id,
                localizedTitle = Localized("Tutorials", id + "_title"),
                localizedDescription = Localized("Tutorials", id + "_desc"),
                tutorialClip = new VideoClip(4.0),
            });
        // tutorialDatabase is a private field, so it goes through Set.
        Set(npcTrigger, "tutorialDatabase", tutorials);
        npc.AddComponent<NPCAbilityGiver>().abilitiesToUnlock = new[] { "Spring1", "Spring2", "Summer1" };
        cutscene.npcDialogueTrigger = npcTrigger;

        // Boss at x 40 with cutscene ID "boss_spring".
        Boss(cutscene, 40f, "boss_spring");

        // Loaded by the path registered in MakePrefabs; Instantiate names a copy with a "(Clone)"
        // suffix, so the name is reset so that Game.Find("Slime") matches.
        GameObject slime = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Enemies/Slime"), new Vector3(15f, 0f, 0f), Quaternion.identity);
        slime.name = "Slime";
        Make<EnemyRespawner>("EnemyRespawner");

        GameObject basic = Make("BasicEnemy", null, 20f, 0f);
        GameObject alive = Make("Alive", basic.transform);
        alive.layer = Layer("Enemy");
        alive.AddComponent<Rigidbody2D>();
        Box(alive, 1f, 1f);
        Sprite(alive);
        alive.AddComponent<Animator>();
        // The controller sits on the parent while the body, collider and animator sit on the child
        // "Alive"; its private fields go through Set.
        BasicEnemyController2 basicEnemy = basic.AddComponent<BasicEnemyController2>();
        Set(basicEnemy, "groundCheck", Make("GroundCheck", basic.transform, 0f, -0.5f).transform);
        Set(basicEnemy, "wallCheck", Make("WallCheck", basic.transform, 0.5f, 0f).transform);
        Set(basicEnemy, "whatIsGround", (LayerMask)Mask("Ground"));
        Set(basicEnemy, "hitParticle", particlePrefab);
        Set(basicEnemy, "deathChunkParticle", particlePrefab);
        Set(basicEnemy, "deathBloodParticle", particlePrefab);

        // A loose blue crystal made directly with MakeCrystal, not from the loot prefab.
        MakeCrystal("Crystal", CrystalType.Blue, 8f, 0f);

        RegularContactTrap spikes = Make<RegularContactTrap>("Spikes", null, 12f, -0.8f);
        // At y -0.8 with height 0.5 the spikes span -1.05 to -0.55, across the ground's top at -1.
        Box(spikes.gameObject, 2f, 0.5f, true);

        GameObject stalactite = Make("Stalactite", null, 25f, 5f);
        stalactite.AddComponent<Rigidbody2D>();
        Box(stalactite, 0.5f, 1f);
        Animated(stalactite, ("Break", 0.3f));
        stalactite.AddComponent<IceStalactite>();
        // The zone's centre sits three below the stalactite at world y 2; six tall, it spans -1 to
        // 5, down to the ground's top.
        Box(Make("StalactiteZone", stalactite.transform, 0f, -3f), 2f, 6f, true);

        GameObject hole = Make("Hole", null, 50f, -5f);
        // The Hole tag is what identifies this trigger.
        hole.tag = "Hole";
        Box(hole, 4f, 2f, true);

        GameObject platform = Make("Platform", null, 60f, 0f);
        // The MovingPlatform tag marks it, and the Ground layer makes it count for the player's
        // ground and wall checks.
        platform.tag = "MovingPlatform";
        platform.layer = Layer("Ground");
        Box(platform, 3f, 0.5f);
        platform.AddComponent<MovingPlatform>();

        Tooltip tooltip = Make<Tooltip>("Tooltip", null, 3f, 0f);
        Box(tooltip.gameObject, 2f, 2f, true);
        tooltip.tooltipBox = Make("TooltipBox", tooltip.transform, 0f, 2f);
        Text("TooltipText", tooltip.tooltipBox.transform).text = "Pressione Espaço para pular";
        // The tooltip's animator is on its box, with one FadeOut clip.
        tooltip.tooltipAnim = Animated(tooltip.tooltipBox, ("FadeOut", 0.5f));

        BackgroundController background = Make<BackgroundController>("Background");
        Sprite(background.gameObject, 20f, 10f);
        // The background follows this level camera at a parallax factor of 0.5.
        background.camera = camera;
        background.parallaxEffect = 0.5f;

        // A particle copy renamed "Dust" so commands can find it by name.
        UnityEngine.Object.Instantiate(particlePrefab, new Vector3(2f, 0f, 0f), Quaternion.identity).name = "Dust";

        Portal portal = Make<Portal>("Portal", null, 70f, 0f);
        Box(portal.gameObject, 2f, 3f, true);
        // The portal leads to "Fase 5".
        portal.sceneToLoad = "Fase 5";
    }

    static void BuildFase5()
    {
        // A 100-wide level, so the ground spans -50 to 50; the level spawn point is at x 2.
        Level(100f);
        Make<LevelManager>("LevelManager").levelSpawnPoint = Make("SpawnPoint", null, 2f, 0f).transform;
        CutsceneManager cutscene = Cutscene(out _);
        // Boss at x 20 with cutscene ID "boss_final".
        BossStatus boss = Boss(cutscene, 20f, "boss_final");

        GameObject ending = Make("EndingSequence");
        // The ending has its own fade, separate from the persistent FadeController's, also
        // starting transparent.
        FinalCutsceneFade fade = ending.AddComponent<FinalCutsceneFade>();
        fade.fadePanel = Make<Image>("EndingFadePanel", ending.transform);
        fade.fadePanel.color = new Color(0f, 0f, 0f, 0f);
        fade.fadeDuration = 0.5f;
        EndingSequenceController controller = ending.AddComponent<EndingSequenceController>();
        controller.finalFade = fade;
        // The ending screen starts hidden, so its back button stays inactive until the screen is
        // shown.
        controller.endingScreen = Hidden("EndingScreen", null);
        Make<FinalSceneToMainMenu>("BackButton", controller.endingScreen.transform);
        // The cutscene manager reaches the ending through this field.
        cutscene.endingSequence = controller;
    }

    static void BuildCreditos()
    {
        VideoEnd end = Make<VideoEnd>("Creditos");
        // The video player sits on the same object as VideoEnd and plays a five-second clip.
        end.videoPlayer = end.gameObject.AddComponent<VideoPlayer>();
        end.videoPlayer.clip = new VideoClip(5.0);
    }
}
