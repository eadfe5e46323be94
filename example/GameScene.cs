/*
 * Builds a whole game scene in code from JSON settings, then reports what is visible in it as
 * lines of text. Build reads Texts.json, ConfigLevel.json and ConfigUI.json into ScriptableObject
 * assets and creates the hierarchy under an inactive root. It wires each component's fields
 * directly. Every component made through Add is recorded in made, so Fill can give placeholder
 * sprites and translations to the MonoBehaviours before the root is activated. The static fields
 * texts, made, ui and holder are set by Build and read by the helpers, so the helpers depend on
 * Build having set them first. Show later inspects the live objects through LevelLogic.instance
 * and UILogic.instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Base;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Builds the scene the engine would load: the camera, the UI with every panel, the logic objects,
    /// LevelLogic with the four stages, their ships and backgrounds, and the prefabs (bullets, particles,
    /// enemies, the health separator) under an inactive holder. Fields are filled as in the inspector, the
    /// settings are read from Data/*.json, and the scene is activated last. Objects are named after their
    /// component class, so that GameObject.Find reaches the panels.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// Keys of Texts.json mapped to their assets. Label, Tutorial and Fill look names up here,
        /// so it must be filled before any of them runs.
        /// </summary>
        static Dictionary<string, TextTranslation> texts;
        /// <summary>
        /// Each component created through Add during one Build, in creation order. Build walks it
        /// at the end to Fill the MonoBehaviours, and a fresh list replaces it on each Build.
        /// </summary>
        static List<Component> made;
        /// <summary>
        /// The ConfigUI read in Build. Stage and Ship take screen sizes and the ship's Y position
        /// from it, and BuildEnemies takes the screen width.
        /// </summary>
        static ConfigUI ui;
        /// <summary>
        /// The inactive "Prefabs" object. Templates parented under it stay inactive in the
        /// hierarchy because their parent is off.
        /// </summary>
        static Transform holder;

        /// <summary>
        /// Builds and activates the scene; the first frame starts the game. Call EngineLoop.Reset() before
        /// building again.
        /// </summary>
        public static LevelLogic Build(bool develop)
        {
            // All JSON is read from this folder, including the Patterns_NAME.json files that Stage
            // loads. File.ReadAllText throws on a missing file, so a missing text or config file
            // stops Build before the scene root exists.
            string data = Path.Combine(AppContext.BaseDirectory, "Data");
            made = new List<Component>();
            texts = new Dictionary<string, TextTranslation>();
            // Each top-level property becomes its own TextTranslation asset named after its key.
            // The using block disposes the parsed document once every value has been copied out as
            // raw text.
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "Texts.json"))))
            {
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    // Assigning through the indexer rather than Add means a repeated key keeps its
                    // last value instead of throwing.
                    texts[p.Name] = Read<TextTranslation>(p.Value.GetRawText(), p.Name);
                }
            }
            // This config is also passed to BuildUI for the shop piece counts, to BuildEnemies for
            // the mirror and circle sizes, and to LevelLogic.config.
            ConfigLevel config = Read<ConfigLevel>(File.ReadAllText(Path.Combine(data, "ConfigLevel.json")), "ConfigLevel");
            ui = Read<ConfigUI>(File.ReadAllText(Path.Combine(data, "ConfigUI.json")), "ConfigUI");
            // Filling the config here, while texts is already loaded, gives its nested settings
            // their translations and placeholder sprites before BuildUI and BuildEnemies read it.
            Fill(config);

            GameObject scene = new GameObject("Scene");
            // The root stays inactive while fields are being wired, so in Unity no Awake or
            // OnEnable runs on a half-built object; activation at the end starts them all with
            // every reference set.
            scene.SetActive(false);
            Transform root = scene.transform;
            // The holder is created first because the separator, particle, bullet and enemy
            // templates made below are parented under it.
            holder = Go("Prefabs", root, false).transform;
            Camera cam = Add<Camera>("Main Camera", root);
            BuildUI(root, config);
            Add<TextLogic>("TextLogic", root);
            AudioLogic audio = Add<AudioLogic>("AudioLogic", root);
            // Each public field of type BaseAudioElement gets its own child with an AudioSource,
            // plus a clip named after the field. A field named X becomes child "X" of AudioLogic.
            // Fields of other types are left as they are.
            foreach (FieldInfo f in typeof(AudioLogic).GetFields())
            {
                if (f.FieldType == typeof(BaseAudioElement))
                {
                    AudioSource source = Add<AudioSource>(f.Name, audio.transform);
                    source.clip = AudioClip.Create(f.Name);
                    BaseAudioElement element = Add<BaseAudioElement>(source.gameObject);
                    element.audioSource = source;
                    f.SetValue(audio, element);
                }
            }
            Add<SoundManager>("SoundManager", root);
            Add<StateManager>("StateManager", root);
            Add<SocialManager>("SocialManager", root);
            Add<InputManager>("InputManager", root);
            Add<EnemiesLogic>("EnemiesLogic", root);

            ParticlesLogic particles = Add<ParticlesLogic>("ParticlesLogic", root);
            // Each public ParticleSystem field gets a non-looping template under the inactive
            // holder.
            foreach (FieldInfo f in typeof(ParticlesLogic).GetFields())
            {
                if (f.FieldType == typeof(ParticleSystem))
                {
                    f.SetValue(particles, Particles(f.Name, holder, false));
                }
            }

            BulletsLogic bullets = Add<BulletsLogic>("BulletsLogic", root);
            // The order matters: index i is cast to MainBulletType i, so the first name gets type
            // 0 and "mainLaser2" gets type 9. Inserting a name shifts every later type. A name
            // that matches no public field makes GetField return null, and the call throws.
            string[] bulletFields = { "enemyBullet", "enemySmallBullet", "frienlyBullet", "frienlySmallBullet", "mainCharger",
                "mainTelerporter", "mainShip1", "mainShip2", "mainLaser1", "mainLaser2" };
            for (int i = 0; i < bulletFields.Length; i++)
            {
                typeof(BulletsLogic).GetField(bulletFields[i]).SetValue(bullets, Bullet(bulletFields[i], (MainBulletType)i));
            }

            LevelLogic level = Add<LevelLogic>("LevelLogic", root);
            // LevelLogic receives the develop flag, the camera and the config before its stages
            // are made, all while the root is still inactive.
            level.developEnabled = develop;
            level.mainCamera = cam;
            level.config = config;
            // Each stage pairs its StageType with a file suffix. For example, "Dodge" reads
            // Patterns_Dodge.json and names its background object DodgeBackground.
            level.mainStage = Stage<MainStage>(StageType.MAIN, "Main", data, root, cam);
            level.dodgeStage = Stage<DodgeStage>(StageType.DODGE, "Dodge", data, root, cam);
            level.mirrorStage = Stage<MirrorStage>(StageType.MIRROR, "Mirror", data, root, cam);
            level.circleStage = Stage<CircleStage>(StageType.CIRCLE, "Circle", data, root, cam);

            MainShip ship = Ship<MainShip>("MainShip", level.mainStage);
            // Ship already set mainStage.ship. This also fills the separate mainShip field with
            // the same object.
            level.mainStage.mainShip = ship;
            ship.barrel = Go("Barrel", ship.transform);
            ship.barrel.transform.localPosition = new Vector3(0, 0.6f, 0);
            ship.charging1VFX = Go("Charging1VFX", ship.transform, false);
            ship.charging2VFX = Go("Charging2VFX", ship.transform, false);
            // The shield renderer starts inactive. Its object doubles as ship.shield, with a
            // radius 1 collider that reaches past the ship's own 0.4 body.
            ship.shieldSpriteRenderer = Drawn("Shield", ship.transform, false);
            ship.shield = ship.shieldSpriteRenderer.gameObject;
            ship.shield.tag = "Shield";
            Add<CircleCollider2D>(ship.shield).radius = 1f;
            ship.extraShield = Go("ExtraShield", ship.transform, false);
            ship.shieldCue = Go("ShieldCue", ship.transform, false);
            // The dodge and circle stages also use MirrorShip, each pointed at the mirror stage.
            Ship<MirrorShip>("DodgeShip", level.dodgeStage).mirrorStage = level.mirrorStage;
            Ship<MirrorShip>("CircleShip", level.circleStage).mirrorStage = level.mirrorStage;
            MirrorStage mirror = level.mirrorStage;
            mirror.part1 = mirror.mirrorShip = Ship<MirrorShip>("MirrorShip1", mirror);
            mirror.part2 = Ship<MirrorShip>("MirrorShip2", mirror);
            // Both halves refer back to the mirror stage rather than to each other.
            mirror.part1.mirrorStage = mirror.part2.mirrorStage = mirror;
            mirror.ship = mirror.part1;

            // A second background under the root whose data field points at the main stage's
            // StageBackground. It gets its own sprites and an inactive transition animator.
            StageBackgroundOut back = Add<StageBackgroundOut>("MainBackgroundOut", root);
            level.mainBackgroundOut = back;
            back.data = level.mainStage.background;
            back.back1 = Drawn("Back1", back.transform);
            back.back2 = Drawn("Back2", back.transform);
            back.parallax1 = Drawn("Parallax1", back.transform);
            back.parallax2 = Drawn("Parallax2", back.transform);
            back.transitionAnimator = Add<Animator>("Transition", back.transform, false);

            // Enemies come after the stages because they replace the enemy lists in the pattern
            // assets that Stage read.
            BuildEnemies(level, config);
            // Fill runs only after all wiring, so hand-set fields are non-null and kept; only
            // fields still empty get placeholders or texts. Components that are not
            // MonoBehaviours, such as AudioSource, Rigidbody2D and colliders, are skipped.
            foreach (Component c in made)
            {
                if (c is MonoBehaviour)
                {
                    Fill(c);
                }
            }
            scene.SetActive(true);
            return level;
        }

        /// <summary>
        /// The wrapper with the HUD, the menus, the tutorial and the fade on top. Buttons carry their label
        /// (Label_* of Texts.json) through a TextLabel.
        /// </summary>
        static void BuildUI(Transform root, ConfigLevel config)
        {
            // Every panel goes under the single Wrapper RectTransform. Show treats each direct
            // child of it as one panel.
            UILogic uiLogic = Add<UILogic>("UILogic", root);
            uiLogic.configUI = ui;
            uiLogic.wrapper = Add<RectTransform>("Wrapper", uiLogic.transform);
            Transform w = uiLogic.wrapper;

            // Apart from the FadePanel, the HUD is the only panel created active; the menus,
            // dialogs and tutorial start off.
            HUDPanel hud = uiLogic.hudPanel = Add<HUDPanel>("HUDPanel", w);
            hud.shipHealthPanel = Go("ShipHealthPanel", hud.transform);
            hud.shipHealthBar = Img("ShipHealthBar", hud.shipHealthPanel.transform);
            // The separators area is 300 by 40. Its template, a RectTransform with an Image under
            // the holder, is handed over as separatorPrefab.
            hud.shipHealthSeparators = Add<ShipHealthSeparators>("ShipHealthSeparators", hud.shipHealthPanel.transform);
            Add<RectTransform>(hud.shipHealthSeparators.gameObject).sizeDelta = new Vector2(300, 40);
            GameObject separator = Go("Separator", holder);
            Add<RectTransform>(separator);
            Add<Image>(separator);
            hud.shipHealthSeparators.separatorPrefab = separator;
            hud.shipAmmoPanel = Go("ShipAmmoPanel", hud.transform);
            hud.shipAmmoBar = Img("ShipAmmoBar", hud.shipAmmoPanel.transform);
            hud.shipShieldPanel = Go("ShipShieldPanel", hud.transform);
            hud.shipShieldBar = Img("ShipShieldBar", hud.shipShieldPanel.transform);
            hud.coinCounterPanel = Go("CoinCounterPanel", hud.transform);
            // The counter logic sits on the same object as its Text.
            hud.coinCounter = Add<BaseCounterLabelUI>(Label("CoinCounter", hud.coinCounterPanel.transform).gameObject);
            hud.pauseButton = Img("PauseButton", hud.transform).gameObject;
            // These buttons are Images without a sprite. Show lists only Images with a sprite or a
            // partial fill, so they stay out of the HUD's line.
            hud.leftButton = Add<Image>("LeftButton", hud.transform).gameObject;
            hud.rightButton = Add<Image>("RightButton", hud.transform).gameObject;
            hud.levelText = Label("LevelText", hud.transform);
            hud.damageAlert = Add<DamageAlert>("DamageAlert", hud.transform, false);
            hud.damageAlert.canvasGroup = Add<CanvasGroup>(hud.damageAlert.gameObject);

            // Button("Play") creates an object named "PlayButton" keyed to "Label_Play", and
            // likewise for the rest.
            Transform menu = (uiLogic.mainMenuPanel = Add<MainMenuPanel>("MainMenuPanel", w, false)).transform;
            foreach (string b in new[] { "Play", "Ships", "Settings", "Achievements", "Leaderboards", "Quit" })
            {
                Button(b, menu);
            }

            SettingsPanel settings = uiLogic.settingsPanel = Add<SettingsPanel>("SettingsPanel", w, false);
            // A Label without a key starts with empty text, which Show skips until the panel logic
            // writes into it.
            settings.soundButtonText = Label("SoundButton", settings.transform);
            Button("Language", settings.transform);
            Button("Back", settings.transform);

            LanguagePanel language = uiLogic.languagePanel = Add<LanguagePanel>("LanguagePanel", w, false);
            // Language names are fixed texts with no TextLabel, so they read the same in any
            // language.
            foreach (string name in new[] { "English", "Español", "Português", "Русский", "日本語", "中文" })
            {
                Label(name, language.transform).text = name;
            }
            language.backButton = Button("Back", language.transform);

            PausePanel pause = uiLogic.pausePanel = Add<PausePanel>("PausePanel", w, false);
            Label("Title", pause.transform, "Label_Paused");
            Button("Continue", pause.transform);
            Button("Restart", pause.transform);
            pause.soundButtonText = Label("SoundButton", pause.transform);
            Button("Quit", pause.transform);

            StylePanel style = uiLogic.stylePanel = Add<StylePanel>("StylePanel", w, false);
            style.visual = Add<Image>("Visual", style.transform);
            style.descriptionText = Label("DescriptionText", style.transform);
            style.previousButton = Img("PreviousButton", style.transform).gameObject;
            style.nextButton = Img("NextButton", style.transform).gameObject;
            style.selectButton = Button("Select", style.transform);
            Button("Back", style.transform);

            ShipPanel shipPanel = uiLogic.shipPanel = Add<ShipPanel>("ShipPanel", w, false);
            shipPanel.visual = Add<Image>("Visual", shipPanel.transform);
            shipPanel.previousButton = Img("PreviousButton", shipPanel.transform).gameObject;
            shipPanel.nextButton = Img("NextButton", shipPanel.transform).gameObject;
            shipPanel.selectButton = Button("Select", shipPanel.transform);
            Button("Back", shipPanel.transform);

            ShopPanel shop = uiLogic.shopPanel = Add<ShopPanel>("ShopPanel", w, false);
            Label("Title", shop.transform, "Label_Shop");
            shop.coinCounter = Add<BaseCounterLabelUI>(Label("CoinCounter", shop.transform).gameObject);
            shop.healthLabel = Label("HealthLabel", shop.transform);
            // The piece count comes from the upgrade limits: a limit of 5 gives HealthPiece0 to
            // HealthPiece4, and zero or less gives an empty list.
            shop.healthPieces = Pieces("HealthPiece", config.upgradeConfig.maxHealth_limit, shop.transform);
            shop.healthBuyButton = Add<Image>("HealthBuyButton", shop.transform);
            shop.healthCoinText = Label("HealthCoinText", shop.transform);
            shop.shieldPieces = Pieces("ShieldPiece", config.upgradeConfig.maxShield_limit, shop.transform);
            shop.shieldBuyButton = Add<Image>("ShieldBuyButton", shop.transform);
            shop.shieldCoinText = Label("ShieldCoinText", shop.transform);
            shop.ammoPieces = Pieces("AmmoPiece", config.upgradeConfig.maxAmmo_limit, shop.transform);
            shop.ammoBuyButton = Add<Image>("AmmoBuyButton", shop.transform);
            shop.ammoCoinText = Label("AmmoCoinText", shop.transform);
            // The shop's closeButton is the "Continue" label button, keyed Label_Continue.
            shop.closeButton = Button("Continue", shop.transform);

            RunePanel rune = uiLogic.runePanel = Add<RunePanel>("RunePanel", w, false);
            rune.visual = Add<Image>("Visual", rune.transform);
            rune.descriptionText = Label("DescriptionText", rune.transform);
            rune.previousButton = Img("PreviousButton", rune.transform).gameObject;
            rune.nextButton = Img("NextButton", rune.transform).gameObject;
            rune.selectButton = Button("Select", rune.transform);

            GameOverPanel over = uiLogic.gameOverPanel = Add<GameOverPanel>("GameOverPanel", w, false);
            // The medal panel is an Image with its own Close button inside it.
            over.medalPanel = Img("MedalPanel", over.transform).gameObject;
            Button("Close", over.medalPanel.transform);
            // Keyed titles such as Label_Time sit next to unkeyed value texts that the panel fills
            // at game over.
            Transform score = (over.scorePanel = Go("ScorePanel", over.transform)).transform;
            over.titleImage = Add<Image>("TitleImage", score);
            over.titleText = Label("TitleText", score);
            Label("Time", score, "Label_Time");
            over.gameTimeText = Label("GameTimeText", score);
            Label("Kills", score, "Label_Kills");
            over.enemiesKilledText = Label("EnemiesKilledText", score);
            Label("Level", score, "Label_Level");
            over.levelReachedText = Label("LevelReachedText", score);
            over.scoreText = Label("ScoreText", score);
            over.highScoreText = Label("HighScoreText", score);
            over.currentExpLevelText = Label("CurrentExpLevelText", score);
            over.expBar = Add<BaseFillBar2D>("ExpBar", score);
            // The bar's fill is the transform of the Image child, not the Image itself.
            over.expBar.fill = Add<Image>("Fill", over.expBar.transform).transform;
            // Both unlocked subpanels are created active, but stay hidden while their inactive
            // GameOverPanel parent is off.
            Transform unlockedShip = (over.shipPanel = Go("UnlockedShipPanel", over.transform)).transform;
            Label("Title", unlockedShip, "Label_Unlocked");
            over.shipBackImage = Add<Image>("BackImage", unlockedShip);
            over.shipVisual = Add<Image>("Visual", unlockedShip);
            over.healthStatBar = Add<RectTransform>("HealthStatBar", unlockedShip).gameObject;
            over.shieldStatBar = Add<RectTransform>("ShieldStatBar", unlockedShip).gameObject;
            over.ammoStatBar = Add<RectTransform>("AmmoStatBar", unlockedShip).gameObject;
            Button("Try", unlockedShip);
            Button("Close", unlockedShip);
            Transform unlockedStyle = (over.stylePanel = Go("UnlockedStylePanel", over.transform)).transform;
            Label("Title", unlockedStyle, "Label_Unlocked");
            over.styleVisual = Add<Image>("Visual", unlockedStyle);
            over.descriptionText = Label("DescriptionText", unlockedStyle);
            Button("Try", unlockedStyle);
            Button("Close", unlockedStyle);
            over.quitButton = Button("Quit", over.transform);
            over.playAgainButton = Button("PlayAgain", over.transform);

            TutorialPanel tutorial = uiLogic.tutorialPanel = Add<TutorialPanel>("TutorialPanel", w, false);
            Transform t = tutorial.transform;
            // Tutorial hands back the Animator and writes its object into the panel field. The
            // Hold page gets two keyed texts beside any Text that Tutorial adds.
            tutorial.stageMainHoldAnimator = Tutorial("Hold", t, out tutorial.stageMainHoldPanel);
            tutorial.stageMainHoldText1 = Label("Text1", tutorial.stageMainHoldPanel.transform, "Label_Tutorial_Hold1");
            tutorial.stageMainHoldText2 = Label("Text2", tutorial.stageMainHoldPanel.transform, "Label_Tutorial_Hold2");
            tutorial.stageMainShootAnimator = Tutorial("Shoot", t, out tutorial.stageMainShootPanel);
            tutorial.stageMainShieldAnimator = Tutorial("Shield", t, out tutorial.stageMainShieldPanel);
            tutorial.stageMainChargeAnimator = Tutorial("Charge", t, out tutorial.stageMainChargePanel);
            tutorial.stageDodgeAnimator = Tutorial("Dodge", t, out tutorial.stageDodgePanel);
            tutorial.stageMirrorAnimator = Tutorial("Mirror", t, out tutorial.stageMirrorPanel);
            tutorial.stageCircleAnimator = Tutorial("Circle", t, out tutorial.stageCirclePanel);
            // The bars page is a plain object made without Tutorial, so it has no Animator.
            Transform bars = (tutorial.stageMainBarsPanel = Go("BarsPanel", t)).transform;
            tutorial.stageMainBarsText1 = Label("Text1", bars, "Label_Tutorial_Bars1");
            tutorial.stageMainBarsText2 = Label("Text2", bars, "Label_Tutorial_Bars2");
            tutorial.stageMainBarsAmmoArrow = Img("AmmoArrow", bars);
            tutorial.stageMainBarsAmmo = Label("Ammo", bars, "Label_Tutorial_Ammo");
            tutorial.stageMainBarsShieldArrow = Img("ShieldArrow", bars);
            tutorial.stageMainBarsShield = Label("Shield", bars, "Label_Tutorial_Shield_Bar");
            tutorial.stageMainBarsHealthArrow = Img("HealthArrow", bars);
            tutorial.stageMainBarsHealth = Label("Health", bars, "Label_Tutorial_Health");

            // Created last, the fade is the wrapper's last sibling, and Unity UI draws later
            // siblings over earlier ones.
            uiLogic.fadePanel = Img("FadePanel", w).gameObject;
        }

        /// <summary>
        /// One tutorial page: an object with its animator and, when Texts.json has one, its text
        /// (Label_Tutorial_NAME).
        /// </summary>
        static Animator Tutorial(string name, Transform parent, out GameObject panel)
        {
            // The object is named NAME plus "Panel": "Shoot" gives "ShootPanel", with an optional
            // "Text" child keyed "Label_Tutorial_Shoot". The ContainsKey check keeps Label from
            // falling back to showing the raw key.
            Animator animator = Add<Animator>(name + "Panel", parent);
            panel = animator.gameObject;
            if (texts.ContainsKey("Label_Tutorial_" + name))
            {
                Label("Text", panel.transform, "Label_Tutorial_" + name);
            }
            return animator;
        }

        /// <summary>
        /// Creates count Images named name followed by their index, under one parent, in index
        /// order.
        /// </summary>
        static List<Image> Pieces(string name, int count, Transform parent)
        {
            List<Image> pieces = new List<Image>();
            for (int i = 0; i < count; i++)
            {
                pieces.Add(Add<Image>(name + i, parent));
            }
            return pieces;
        }

        /// <summary>
        /// A stage (inactive until LevelLogic switches to it) with its air particles, its pattern list and its
        /// background; the background sits beside it, so that it can play its transitions while the stage is off.
        /// </summary>
        static T Stage<T>(StageType type, string name, string data, Transform root, Camera cam) where T : StageBase
        {
            // The stage object is named after its class, for example DodgeStage, and starts
            // inactive.
            T stage = Add<T>(typeof(T).Name, root, false);
            stage.stageType = type;
            stage.airParticles = Particles("AirParticles", stage.transform, true);
            // The pattern asset read here is the one whose enemies list BuildEnemies replaces
            // later.
            stage.enemyPatterns = Read<EnemyPatternList>(File.ReadAllText(Path.Combine(data, "Patterns_" + name + ".json")), "Patterns_" + name);
            // The background goes under the root rather than under the stage, so it stays active
            // when the stage is off.
            StageBackground b = stage.background = Add<StageBackground>(name + "Background", root);
            b.cam = cam;
            // Both sizes are the vertical span of the outside screen area: with a min of -6 and a
            // max of 6 they are 12.
            b.sizeBack = b.size2 = ui.screenOutsideMaxY - ui.screenOutsideMinY;
            b.back1 = Drawn("Back1", b.transform);
            b.back2 = Drawn("Back2", b.transform);
            b.parallax1 = Drawn("Parallax1", b.transform);
            b.parallax2 = Drawn("Parallax2", b.transform);
            b.transitionAnimator = Add<Animator>("Transition", b.transform, false);
            b.backgroundColors = new List<Color>();
            b.back1Sprites = new List<Sprite>();
            b.back2Sprites = new List<Sprite>();
            b.parallax1Sprites = new List<Sprite>();
            b.parallax2Sprites = new List<Sprite>();
            // Six entries go into each list, one per level 0 to 5. The red channel is 0.1 times
            // the level, so level 0 is (0, 0.1, 0.3) and level 5 is (0.5, 0.1, 0.3). Sprites are
            // named like "MainBack1_0".
            for (int level = 0; level < 6; level++)
            {
                b.backgroundColors.Add(new Color(0.1f * level, 0.1f, 0.3f));
                b.back1Sprites.Add(Sprite.Create(name + "Back1_" + level));
                b.back2Sprites.Add(Sprite.Create(name + "Back2_" + level));
                b.parallax1Sprites.Add(Sprite.Create(name + "Parallax1_" + level));
                b.parallax2Sprites.Add(Sprite.Create(name + "Parallax2_" + level));
            }
            return stage;
        }

        /// <summary>
        /// A ship of a stage: a trigger (tag "Ship") with a rigidbody, so that the obstacles' pieces meet it, and
        /// the piece that wobbles and flashes.
        /// </summary>
        static T Ship<T>(string name, StageBase stage) where T : ShipBase
        {
            // Ship writes stage.ship, so on a stage with several ships the last call wins. The
            // ship is centred horizontally: a width of 10 puts it at x 5.
            T ship = Add<T>(name, stage.transform);
            ship.stage = stage;
            stage.ship = ship;
            ship.tag = "Ship";
            ship.transform.localPosition = new Vector3(ui.screenWidth / 2, ui.shipPositionY, 0);
            Add<Rigidbody2D>(ship.gameObject);
            Add<CircleCollider2D>(ship.gameObject).radius = 0.4f;
            // The child "Piece" holds the renderer and the simple effect, so effects act on the
            // piece rather than on the collider's object.
            ship.spriteRenderer = Drawn("Piece", ship.transform);
            ship.piece = ship.spriteRenderer.gameObject;
            ship.simpleEffect = Add<BaseSimpleEffects2D>(ship.piece);
            ship.simpleEffect.spriteRenderer = ship.spriteRenderer;
            ship.trailParticles1 = Particles("TrailParticles", ship.transform, true);
            return ship;
        }

        /// <summary>
        /// Builds one bullet template under the holder. The laser types LASER1, LASER2 and CHARGER
        /// get a MainBulletLaser with a LineRenderer; the others a plain MainBullet. All of them
        /// get a rigidbody, a 0.15 trigger radius, a trail and a sprite named after the field.
        /// </summary>
        static MainBullet Bullet(string name, MainBulletType type)
        {
            GameObject go = Go(name, holder);
            bool laser = type == MainBulletType.LASER1 || type == MainBulletType.LASER2 || type == MainBulletType.CHARGER;
            MainBullet bullet = laser ? Add<MainBulletLaser>(go) : Add<MainBullet>(go);
            bullet.type = type;
            bullet.bulletColor = Color.white;
            bullet.rigidBody = Add<Rigidbody2D>(go);
            Add<CircleCollider2D>(go).radius = 0.15f;
            bullet.trailRenderer = Add<TrailRenderer>(go);
            Add<SpriteRenderer>(go).sprite = Sprite.Create(name);
            if (laser)
            {
                ((MainBulletLaser)bullet).lineRenderer = Add<LineRenderer>(go);
            }
            return bullet;
        }

        /// <summary>
        /// The enemy prefabs of each pattern list, in the order the pattern data indexes them: on the
        /// main stage, index i is the enemy of EnemyType i + 3. Obstacles of one kind share a pool that
        /// reshapes its copies piece by piece, so their templates have the same pieces, with the gaps
        /// switched off.
        /// </summary>
        static void BuildEnemies(LevelLogic level, ConfigLevel config)
        {
            // The position in this array fixes the type: Spinner is EnemyType 3 and Wall is 23.
            // The MAIN_WALL test below therefore matches only while Wall's position maps onto that
            // enum value.
            Type[] mains = { typeof(MainEnemy_Spinner), typeof(MainEnemy_Cannon), typeof(MainEnemy_Catapult), typeof(MainEnemy_Charger),
                typeof(MainEnemy_FieldUp), typeof(MainEnemy_FieldDown), typeof(MainEnemy_Heavy), typeof(MainEnemy_Light),
                typeof(MainEnemy_Medium), typeof(MainEnemy_Star), typeof(MainEnemy_Portal), typeof(MainEnemy_Reflector),
                typeof(MainEnemy_Rock), typeof(MainEnemy_Rubber), typeof(MainEnemy_Rune), typeof(MainEnemy_Boss),
                typeof(MainEnemy_Scout), typeof(MainEnemy_Splitter), typeof(MainEnemy_Static), typeof(MainEnemy_Teleporter),
                typeof(MainEnemy_Wall) };
            // Finds the Add(GameObject) overload through reflection, since each component type is
            // known only at run time. Going through Add records the enemy in made, so it gets
            // Filled.
            MethodInfo add = typeof(GameScene).GetMethod("Add", BindingFlags.NonPublic | BindingFlags.Static, new[] { typeof(GameObject) });
            // This new list replaces whatever enemy list the main pattern file supplied.
            List<EnemyBase> list = level.mainStage.enemyPatterns.enemies = new List<EnemyBase>();
            for (int i = 0; i < mains.Length; i++)
            {
                GameObject go = Go(mains[i].Name, holder);
                MainEnemy enemy = (MainEnemy)add.MakeGenericMethod(mains[i]).Invoke(null, new object[] { go });
                enemy.type = (EnemyType)(i + 3);
                enemy.color1 = Color.white;
                enemy.color2 = new Color(1f, 0.5f, 0f);
                enemy.barrel = Go("Barrel", go.transform);
                enemy.barrel.transform.localPosition = new Vector3(0, -0.6f, 0);
                // A trigger on the enemy itself lets the speed fields find it.
                CircleCollider2D body = Add<CircleCollider2D>(go);
                body.radius = 0.3f;
                // A wall gets three pieces at x -1, 0 and 1, because (count - 1) / 2 is 1. Other
                // enemies get one piece at x 0.
                int count = enemy.type == EnemyType.MAIN_WALL ? 3 : 1;
                for (int p = 0; p < count; p++)
                {
                    enemy.pieces.Add(Piece("Piece" + p, go.transform, new Vector3(p - (count - 1) / 2f, 0, 0), 0.5f, true));
                }
                if (enemy is MainEnemy_Reflector reflector)
                {
                    // The reflector's shield is also added to pieces, so it is hittable like the
                    // body.
                    reflector.shieldPiece = Piece("ShieldPiece", go.transform, new Vector3(0, -0.7f, 0), 0.7f, true);
                    enemy.pieces.Add(reflector.shieldPiece);
                }
                else if (enemy is MainEnemy_Charger charger)
                {
                    charger.chargingParticles = Go("ChargingParticles", go.transform, false);
                }
                else if (enemy is MainEnemy_FieldUp || enemy is MainEnemy_FieldDown)
                {
                    // The piece spans the field too: its trigger exit must not end the field's effect.
                    body.radius = enemy.pieces[0].GetComponent<CircleCollider2D>().radius = 1.5f;
                    // Only the field enemies get their own Rigidbody2D.
                    Add<Rigidbody2D>(go);
                }
                list.Add(enemy);
            }

            // The screen width is split into nine slots. A width of 9 gives slot 1, pieces at x -4
            // to 4 and a radius of 0.5.
            float slot = ui.screenWidth / 9;
            list = level.dodgeStage.enemyPatterns.enemies = new List<EnemyBase>();
            for (int gap = 0; gap < 3; gap++)
            {
                DodgeEnemy dodge = Add<DodgeEnemy>("DodgeEnemy" + gap, holder);
                dodge.type = EnemyType.DODGE_OBSTACLE;
                for (int p = 0; p < 9; p++)
                {
                    // Template gap k turns off the three adjacent pieces where p / 3 equals k: gap
                    // 0 leaves pieces 0 to 2 off and 3 to 8 on.
                    dodge.pieces.Add(Piece("Piece" + p, dodge.transform, new Vector3((p - 4) * slot, 0, 0), slot / 2, p / 3 != gap));
                }
                list.Add(dodge);
            }

            // Mirror templates: one pair of pieces each, at the halves' closest, middle or widest distance.
            list = level.mirrorStage.enemyPatterns.enemies = new List<EnemyBase>();
            for (int pair = 0; pair < 3; pair++)
            {
                MirrorEnemy mirror = Add<MirrorEnemy>("MirrorEnemy" + pair, holder);
                mirror.type = EnemyType.MIRROR_OBSTACLE;
                for (int p = 0; p < 6; p++)
                {
                    // Integer p / 2 picks a distance 0, 1 or 2. With a maxDistance of 2.2, x is
                    // 0.2, 1.2 or 2.2. Even p goes left and odd p goes right; template pair 1
                    // keeps only pieces 2 and 3 active.
                    float x = 0.2f + p / 2 * (config.mirrorConfig.maxDistance - 0.2f) / 2;
                    mirror.pieces.Add(Piece("Piece" + p, mirror.transform, new Vector3(p % 2 == 0 ? -x : x, 0, 0), 0.5f, p / 2 == pair));
                }
                list.Add(mirror);
            }

            list = level.circleStage.enemyPatterns.enemies = new List<EnemyBase>();
            // Each array lists the piece indices left inactive: template 0 lacks piece 0, template
            // 1 lacks pieces 0 and 1, and template 2 lacks every odd piece.
            int[][] gaps = { new[] { 0 }, new[] { 0, 1 }, new[] { 1, 3, 5, 7 } };
            for (int k = 0; k < gaps.Length; k++)
            {
                CircleEnemy circle = Add<CircleEnemy>("CircleEnemy" + k, holder);
                circle.type = EnemyType.CIRCLE_OBSTACLE;
                circle.divisions = 8;
                for (int p = 0; p < 8; p++)
                {
                    // All pieces sit at the origin, with a radius of at least 0.5: a circle radius
                    // of 2 gives 0.8, and 1 gives 0.5.
                    circle.pieces.Add(Piece("Piece" + p, circle.transform, new Vector3(0, 0, 0), Math.Max(0.5f, config.circleConfig.radius * 0.4f), Array.IndexOf(gaps[k], p) < 0));
                }
                list.Add(circle);
            }
        }

        /// <summary>
        /// A hittable piece: an EnemyPiece with its sprite and a trigger tagged "Enemy".
        /// </summary>
        static EnemyPiece Piece(string name, Transform parent, Vector3 position, float radius, bool active)
        {
            EnemyPiece piece = Add<EnemyPiece>(name, parent, active);
            piece.tag = "Enemy";
            piece.transform.localPosition = position;
            // The sprite name joins the parent and piece names, for example "DodgeEnemy0Piece3".
            Add<SpriteRenderer>(piece.gameObject).sprite = Sprite.Create(parent.name + name);
            Add<CircleCollider2D>(piece.gameObject).radius = radius;
            return piece;
        }

        /// <summary>
        /// What a player sees now: the stage, the ship, the enemies, props and hostile bullets, the HUD values,
        /// then each panel that shows something with its visible texts ("...") and images ([sprite], and the fill
        /// when not full).
        /// </summary>
        public static List<string> Show()
        {
            List<string> lines = new List<string>();
            LevelLogic level = LevelLogic.instance;
            MatchData m = level.matchData;
            StageBase s = level.currentStage;
            // The stage and HUD lines appear only while match data and a current stage both exist;
            // the panel lines follow in any case.
            if (m != null && s != null)
            {
                MainBullet[] bullets = Object.FindObjectsOfType<MainBullet>();
                // Hostile bullets are those not friendly. Their positions are concatenated, and an
                // empty result leaves out the hostile part.
                string hostile = string.Concat(bullets.Where(b => !b.IsFriendlyBullet()).Select(Where));
                // Levels are shown 1-based: match_level 0 with subLevel 2 prints "1-3".
                lines.Add(FormattableString.Invariant($"stage {s.stageType} {m.match_level + 1}-{m.match_subLevel + 1}{(s.stageData.stageStarted ? " started" : "")}{(StateManager.instance.paused ? " paused" : "")} ship{Where(s.ship)} enemies {s.stageData.activeEnemies.Count}{string.Concat(s.stageData.activeEnemies.Select(Where))} props {s.stageData.activeProps.Count}{string.Concat(s.stageData.activeProps.Select(Where))} bullets {bullets.Length}{(hostile == "" ? "" : " hostile" + hostile)}"));
                HUDPanel hud = UILogic.instance.hudPanel;
                lines.Add(FormattableString.Invariant($"hud health {hud.shipHealthBar.fillAmount:0.00} ({m.ship_health}/{m.ship_maxHealth}) ammo {hud.shipAmmoBar.fillAmount:0.00} shield {hud.shipShieldBar.fillAmount:0.00} coins {hud.coinCounter.count}"));
            }
            Transform wrapper = UILogic.instance.wrapper;
            Dictionary<Transform, string> items = new Dictionary<Transform, string>();
            foreach (Graphic g in Object.FindObjectsOfType<Graphic>())
            {
                Transform panel = g.transform;
                // Climbs to the ancestor just below the wrapper. For a Graphic outside the
                // wrapper, the climb ends at a root with no parent, and the check below drops it.
                while (panel.parent != null && panel.parent != wrapper)
                {
                    panel = panel.parent;
                }
                string item = null;
                if (g is Text text && text.text != "")
                {
                    // Empty texts are skipped, and line breaks become spaces so each panel stays
                    // on one line.
                    item = " \"" + text.text.Replace("\n", " ") + "\"";
                }
                else if (g is Image image && (image.sprite != null || image.fillAmount < 1))
                {
                    // Uses the sprite name, or the object's own name when only the fill qualifies.
                    // The fill is appended below 1, so a half health bar shows " [ShipHealthBar
                    // 0.50]".
                    item = " [" + (image.sprite != null ? image.sprite.name : g.name) + (image.fillAmount < 1 ? FormattableString.Invariant($" {image.fillAmount:0.00}") : "") + "]";
                }
                if (panel.parent == wrapper && g.enabled && item != null)
                {
                    // Items of one panel are appended in the order FindObjectsOfType returns them,
                    // and only enabled graphics count.
                    items[panel] = (items.TryGetValue(panel, out string before) ? before : "") + item;
                }
            }
            // Panels are listed in UILogic's field order. A field may hold a component or a
            // GameObject. Inactive panels, and panels with nothing to show, add no line.
            foreach (FieldInfo f in typeof(UILogic).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                GameObject panel = f.GetValue(UILogic.instance) is Component c ? c.gameObject : f.GetValue(UILogic.instance) as GameObject;
                if (panel != null && panel.activeInHierarchy && items.TryGetValue(panel.transform, out string line))
                {
                    lines.Add(panel.name + ":" + line);
                }
            }
            return lines;
        }

        static string Where(Component c)
        {
            // Formats a position with one decimal and a leading space, using invariant culture: "
            // (1.5, -2.0)".
            return FormattableString.Invariant($" ({c.transform.position.x:0.0}, {c.transform.position.y:0.0})");
        }

        static T Read<T>(string json, string name) where T : ScriptableObject
        {
            // FromJsonOverwrite sets only the fields present in the JSON, so absent ones keep
            // their defaults. The asset takes the given name.
            T asset = ScriptableObject.CreateInstance<T>();
            JsonUtility.FromJsonOverwrite(json, asset);
            asset.name = name;
            return asset;
        }

        /// <summary>
        /// Fills what the data leaves empty, as the inspector would: every empty Sprite field gets a blank
        /// placeholder named after the field, every TextTranslation field the text of that name, through the
        /// game's nested settings classes and lists.
        /// </summary>
        static void Fill(object o)
        {
            // Only public instance fields are visited. Hand-set values are kept, because each
            // branch acts only on null values or recurses into existing ones.
            foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = f.GetValue(o);
                if (f.FieldType == typeof(Sprite) && value == null)
                {
                    f.SetValue(o, Sprite.Create(f.Name));
                }
                else if (f.FieldType == typeof(TextTranslation) && value == null)
                {
                    // A missing key is logged, and the out value is null, so the field stays
                    // empty.
                    if (!texts.TryGetValue(f.Name, out TextTranslation text))
                    {
                        Console.WriteLine("Texts.json has no " + f.Name);
                    }
                    f.SetValue(o, text);
                }
                else if (value != null && !(value is Object) && f.FieldType.Namespace == "Game" && f.FieldType.IsClass)
                {
                    Fill(value);
                }
                else if (value is IList list && f.FieldType.IsGenericType && f.FieldType.GetGenericArguments()[0].Namespace == "Game")
                {
                    foreach (object item in list)
                    {
                        // Only non-null list items that are not Unity Objects are filled, and only
                        // when the list's element type is in the Game namespace.
                        if (item != null && !(item is Object))
                        {
                            Fill(item);
                        }
                    }
                }
            }
        }

        static GameObject Go(string name, Transform parent, bool active = true)
        {
            GameObject go = new GameObject(name);
            // SetParent with false keeps the new object's local values, so it sits at its parent's
            // origin. The active flag is set after parenting.
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        static T Add<T>(string name, Transform parent, bool active = true) where T : Component
        {
            return Add<T>(Go(name, parent, active));
        }

        /// <summary>
        /// Every component made in this class goes through here, which is what lets Build Fill them
        /// all.
        /// </summary>
        static T Add<T>(GameObject go) where T : Component
        {
            T c = go.AddComponent<T>();
            made.Add(c);
            return c;
        }

        /// <summary>
        /// An Image showing a blank sprite of its name.
        /// </summary>
        static Image Img(string name, Transform parent)
        {
            Image image = Add<Image>(name, parent);
            image.sprite = Sprite.Create(name);
            return image;
        }

        /// <summary>
        /// A SpriteRenderer drawing a blank sprite of its name.
        /// </summary>
        static SpriteRenderer Drawn(string name, Transform parent, bool active = true)
        {
            SpriteRenderer r = Add<SpriteRenderer>(name, parent, active);
            r.sprite = Sprite.Create(name);
            return r;
        }

        static ParticleSystem Particles(string name, Transform parent, bool loop)
        {
            // In Unity, MainModule is a struct that writes through to its system, so setting loop
            // and duration on this copy changes the particle system itself.
            ParticleSystem p = Add<ParticleSystem>(name, parent);
            ParticleSystem.MainModule main = p.main;
            main.loop = loop;
            main.duration = 0.5f;
            return p;
        }

        /// <summary>
        /// A Text; with a key of Texts.json, a TextLabel keeps it translated.
        /// </summary>
        static Text Label(string name, Transform parent, string key = null)
        {
            // There are three outcomes. No key leaves the text empty. A known key adds a TextLabel
            // holding the translation. An unknown key shows the key itself, so missing texts stand
            // out in Show.
            Text text = Add<Text>(name, parent);
            if (key != null && texts.TryGetValue(key, out TextTranslation translation))
            {
                Add<TextLabel>(text.gameObject).textTranslation = translation;
            }
            else if (key != null)
            {
                text.text = key;
            }
            return text;
        }

        static GameObject Button(string label, Transform parent)
        {
            // Button("Back") makes a Text named "BackButton" keyed to "Label_Back" and returns its
            // GameObject.
            return Label(label + "Button", parent, "Label_" + label).gameObject;
        }
    }
}
