/*
 * Drives the single game scene: it boots the subsystems in a fixed order, owns the profile and the
 * current run, and decides which of the four stages is active. Start hides the stage backgrounds
 * and launches InitCoroutine, which loads GlobalData and initializes particles, enemies and
 * bullets with short waits between them, then calls Init to build a run. Init creates MatchData,
 * resets every stage and enters the main stage; after that, NextMainStage and NextOtherStage move
 * between stages through SwitchStage. Update forwards key presses to the current stage,
 * FixedUpdate advances run timers, and ManageDevelopInput provides debug keys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Base;
using System.IO;

namespace Game
{
    public class LevelLogic : BaseSceneLogic
    {
        /// <summary>
        /// When set, enables the debug keys of ManageDevelopInput outside the editor; in the editor
        /// they are on regardless.
        /// </summary>
        [Header("Develop")]
        public bool developEnabled;

        [Header("Stages")]
        public Camera mainCamera;
        /// <summary>
        /// Shared tuning data; GlobalData and MatchData read it through the static instance.
        /// </summary>
        public ConfigLevel config;
        public MainStage mainStage;
        public DodgeStage dodgeStage;
        public MirrorStage mirrorStage;
        public CircleStage circleStage;
        public StageBackgroundOut mainBackgroundOut;
        /// <summary>
        /// Set by SwitchStage; Init clears it briefly before switching to the main stage.
        /// </summary>
        [HideInInspector]
        public StageBase currentStage;

        [HideInInspector]
        public MatchData matchData;
        [HideInInspector]
        public GlobalData globalData;
        /// <summary>
        /// False until InitCoroutine finishes; stage input, debug keys and run timers do nothing
        /// until then.
        /// </summary>
        [HideInInspector]
        public bool gameInitialized;
        [HideInInspector]
        public bool invincible;
        /// <summary>
        /// Toggled by the M and Comma debug keys, each toggle followed by UILogic.InitWrapperSize.
        /// </summary>
        [HideInInspector]
        public bool force_9x16;
        [HideInInspector]
        public bool force_1x2_17;
        /// <summary>
        /// Set by LoadGlobalData when the system language has no translation; Init then shows the
        /// language panel instead of starting a run.
        /// </summary>
        [HideInInspector]
        public bool pickInitialLanguage;
        /// <summary>
        /// Round-robin source for the non-main stages, recreated with 3 choices by each Init.
        /// </summary>
        private BaseRandomer randomer;

        // My Methods -------------

        public static LevelLogic instance = null;

        private UILogic UiLogic
        {
            get { return UILogic.instance; } // Singleton
        }

        /// <summary>
        /// Publishes the singleton in Awake, so GlobalData's config lookups and other objects can
        /// reach it before any Start runs.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            instance = this;
        }

        /// <summary>
        /// The backgrounds stay hidden until InitCoroutine has initialized the pools, and it
        /// re-enables them. The coroutine is started by name, so renaming the method also requires
        /// renaming the string.
        /// </summary>
        void Start()
        {
            invincible = false;
            force_9x16 = false;

            mainCamera.gameObject.SetActive(true);

            mainBackgroundOut.gameObject.SetActive(false);
            mainStage.background.gameObject.SetActive(false);
            circleStage.background.gameObject.SetActive(false);
            dodgeStage.background.gameObject.SetActive(false);
            mirrorStage.background.gameObject.SetActive(false);

            UiLogic.Init();
            gameInitialized = false;
            
            StartCoroutine("InitCoroutine");
        }

        /// <summary>
        /// Spreads startup over several frames with short scaled waits. The profile loads first
        /// because Init later reads its tutorial flags and selected ship; particles, enemies and
        /// bullets follow, and the backgrounds come last.
        /// </summary>
        IEnumerator InitCoroutine()
        {
            yield return new WaitForSeconds(0.05f);

            globalData = new GlobalData();
            globalData.LoadGlobalData();

            yield return new WaitForSeconds(0.05f);

            ParticlesLogic.instance.Init();
            yield return new WaitForSeconds(0.05f);

            EnemiesLogic.instance.Init();
            yield return new WaitForSeconds(0.05f);

            BulletsLogic.instance.Init();
            yield return new WaitForSeconds(0.05f);

            mainBackgroundOut.gameObject.SetActive(true);
            mainStage.background.gameObject.SetActive(true);
            circleStage.background.gameObject.SetActive(true);
            dodgeStage.background.gameObject.SetActive(true);
            mirrorStage.background.gameObject.SetActive(true);

            yield return new WaitForSeconds(0.1f);

            // A profile that has not completed the main bars tutorial step is treated as a first
            // game, and the tutorial starts immediately.
            Init(false, !globalData.tutorialData.stageMainBarsCompleted);

            gameInitialized = true;
            UiLogic.fadePanel.TransitionOut();

            // Authenticate Game Center
            yield return new WaitForSeconds(2f);
            // Game Center sign-in runs only on iPhone, two seconds after the fade begins.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                SocialManager.instance.Authenticate(null);
        }

        /// <summary>
        /// Keys reach the stage only after init, while unpaused, and once the stage has started.
        /// Left (arrow or A) stays locked until the shoot tutorial step is done, and right (arrow
        /// or D) until the hold step is done; press and release are gated by the same flag.
        /// </summary>
        void Update()
        {
            ManageDevelopInput();

            if (gameInitialized == true && StateManager.instance.paused == false)
            {
                if (currentStage != null)
                {
                    if (currentStage.stageData.stageStarted == true)
                    {
                        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
                        {
                            if (matchData.tutorialData.stageMainShootCompleted == true)
                                currentStage.PressLeft();
                        }
                        if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
                        {
                            if (matchData.tutorialData.stageMainHoldCompleted == true)
                                currentStage.PressRight();
                        }
                        if (Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.A))
                        {
                            if (matchData.tutorialData.stageMainShootCompleted == true)
                                currentStage.ReleaseLeft();
                        }
                        if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.D))
                        {
                            if (matchData.tutorialData.stageMainHoldCompleted == true)
                                currentStage.ReleaseRight();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Debug keys, active in the editor or with developEnabled, and only once a stage exists.
        /// </summary>
        void ManageDevelopInput()
        {
            if (developEnabled == true || Application.isEditor)
            {
                if (gameInitialized == true)
                {
                    if (currentStage != null)
                    {
                        if (Input.GetKeyUp(KeyCode.End))
                        {
                            // Wiping all PlayerPrefs makes the reload take the defaults branch,
                            // which writes a fresh profile.
                            PlayerPrefs.DeleteAll();
                            globalData.LoadGlobalData();
                        }
                        if (Input.GetKeyUp(KeyCode.M))
                        {
                            force_9x16 = !force_9x16;
                            UiLogic.InitWrapperSize();
                        }
                        if (Input.GetKeyUp(KeyCode.Comma))
                        {
                            force_1x2_17 = !force_1x2_17;
                            UiLogic.InitWrapperSize();
                        }  
                        if (Input.GetKeyUp(KeyCode.Alpha1))
                        {
                            UILogic.instance.ShowGameOverPanel(true);
                        }
                        if (Input.GetKeyUp(KeyCode.Alpha2))
                        {
                            UILogic.instance.ShowGameOverPanel(false);
                        }
                        if (Input.GetKeyDown(KeyCode.KeypadPlus))
                        {
                            matchData.GainCoins(100);
                        }
                        if (Input.GetKeyDown(KeyCode.KeypadMinus))
                        {
                            matchData.GainCoins(-100);
                        }
                        if (Input.GetKeyDown(KeyCode.K))
                        {
                            invincible = !invincible;
                        }
                        if (Input.GetKeyDown(KeyCode.H))
                        {
                            mainStage.TakeDamage(-1);
                        }
                        if (Input.GetKeyDown(KeyCode.J))
                        {
                            mainStage.TakeDamage(1);
                        }
                        if (Input.GetKeyDown(KeyCode.X))
                        {
                            currentStage.ForceEndStage(false);
                        }
                        if (Input.GetKeyDown(KeyCode.N))
                        {
                            // Cycles through languages in the enum's numeric order, wrapping from
                            // CH back to EN.
                            if (globalData.currentLanguage == TextLanguage.CH)
                                globalData.ChangeLanguage(TextLanguage.EN);
                                else
                                globalData.ChangeLanguage(globalData.currentLanguage + 1);
                        }
                        if (Input.GetKeyDown(KeyCode.F1))
                        {
                            globalData.selectedShip = 0;
                            UpdateShipSprites();
                        }
                        if (Input.GetKeyDown(KeyCode.F2))
                        {
                            globalData.selectedShip = 1;
    						UpdateShipSprites();
                        }
                        if (Input.GetKeyDown(KeyCode.F3))
                        {
                            globalData.selectedShip = 2;
    						UpdateShipSprites();
                        }
                        if (Input.GetKeyDown(KeyCode.F4))
                        {
                            globalData.selectedShip = 3;
    						UpdateShipSprites();
                        }
                        if (Input.GetKeyDown(KeyCode.F5))
                        {
                            globalData.selectedShip = 4;
    						UpdateShipSprites();
                        }
                         if (Input.GetKeyDown(KeyCode.Keypad1))
                        {
                            // The file name replaces the slashes, colons and spaces in the current
                            // date-time text with underscores. Keys 2 to 4 below pass their number
                            // as the supersize factor.
                            ScreenCapture.CaptureScreenshot(Path.Combine(Application.persistentDataPath, "Screenshot_" + System.DateTime.Now.ToString().Replace('/', '_').Replace(":", "_").Replace(" ", "_") +  "x1.png"));
                        }
                        if (Input.GetKeyDown(KeyCode.Keypad2))
                        {
                            ScreenCapture.CaptureScreenshot(Path.Combine(Application.persistentDataPath, "Screenshot_" + System.DateTime.Now.ToString().Replace('/', '_').Replace(":", "_").Replace(" ", "_") +  "x2.png"), 2);
                        }
                        if (Input.GetKeyDown(KeyCode.Keypad3))
                        {
                            ScreenCapture.CaptureScreenshot(Path.Combine(Application.persistentDataPath, "Screenshot_" + System.DateTime.Now.ToString().Replace('/', '_').Replace(":", "_").Replace(" ", "_") +  "x3.png"), 3);
                        }
                        if (Input.GetKeyDown(KeyCode.Keypad4))
                        {
                            ScreenCapture.CaptureScreenshot(Path.Combine(Application.persistentDataPath, "Screenshot_" + System.DateTime.Now.ToString().Replace('/', '_').Replace(":", "_").Replace(" ", "_") +  "x4.png"), 4);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Run timers advance only while initialized, unpaused and in a stage; inside FixedUpdate,
        /// Time.deltaTime reports the fixed step. Invincibility counts down faster as the speed
        /// factor rises and is not clamped, so it goes negative once it expires.
        /// </summary>
        void FixedUpdate()
        {
            if (gameInitialized == true)
            {
                if (StateManager.instance.paused == false)
                {
                    if (currentStage != null)
                    {
                        UiLogic.hudPanel.UpdateHUD();
                        matchData.match_gameTime += Time.deltaTime;
                        matchData.match_invincibleTime -= Time.deltaTime * matchData.match_speedFactor;
                    }
                }
            }
        }

        /// <summary>
        /// Starts a new run or returns to the menu. The background SetData call happens before
        /// matchData is replaced, while the finished run's main stage, past level 0, is still
        /// current. The old MatchData is kept so that a restart can carry over its style and
        /// tutorial progress.
        /// </summary>
        public void Init(bool restart, bool firstGame)
        {
            if (currentStage != null)
            {
                if (currentStage.stageType == StageType.MAIN)
                {
                    if (matchData != null)
                    {
                        if (matchData.match_level > 0)
                        {
                            mainBackgroundOut.SetData();
                        }
                    }
                }
            }

            MatchData _lastMatchData = matchData;

            InitMatchData();

            currentStage = null;
            ResetStages();
            UiLogic.hudPanel.damageAlert.ResetDamage();

            // A new randomer restarts the round-robin order of the side stages for each run.
            randomer = new BaseRandomer(3);

            SwitchStage(StageType.MAIN);

            // A pending language choice takes priority over firstGame, and firstGame over restart;
            // otherwise the main menu shows. Both play branches mark the main stage as started, so
            // Update accepts input.
            if (pickInitialLanguage == true)
            {
                UILogic.instance.ShowLanguagePanel();
            }
            else if (firstGame == true)
            {
                matchData.match_style = StyleType.STANDARD;
                // The first game gets blank tutorial flags instead of the profile copy made in
                // InitMatchData.
                matchData.isTutorial = true;
                matchData.tutorialData = new TutorialData();
                UiLogic.ShowLevel();
                currentStage.stageData.stageStarted = true;
                AnalyticsManager.StartGame(matchData.match_style);
            }
            else if (restart == true)
            {
                matchData.match_style = _lastMatchData.match_style;
                matchData.tutorialData = _lastMatchData.tutorialData;
                UiLogic.ShowLevel();
                currentStage.stageData.stageStarted = true;
                AnalyticsManager.StartGame(matchData.match_style);
            }
            else
            {
                UiLogic.ShowMainMenuPanel();
            }
            
            // Every branch unpauses, including the menu and language panel cases.
            StateManager.instance.Pause(false);
        }

        void ResetStages()
        {
            mainStage.ResetStage();
            circleStage.ResetStage();
            mirrorStage.ResetStage();
            dodgeStage.ResetStage();
        }

        /// <summary>
        /// Builds run data from the selected ship's start values. UpdateShipData must run before
        /// health, ammo and shield are filled, because it derives the maxima they are filled to.
        /// The tutorial flags are copied so that the run can change them without touching the
        /// profile.
        /// </summary>
        public void InitMatchData()
        {
            matchData = new MatchData();

            matchData.upgrade_maxHealth = config.shipConfigs[globalData.selectedShip].startHealth;
            matchData.upgrade_maxAmmo = config.shipConfigs[globalData.selectedShip].startAmmo;
            matchData.upgrade_maxShield = config.shipConfigs[globalData.selectedShip].startShield;

            UpdateShipData();

            UiLogic.hudPanel.coinCounter.count = 0;
            UiLogic.shopPanel.coinCounter.count = 0;

            matchData.ship_health = matchData.ship_maxHealth;
            matchData.ship_ammo = matchData.ship_maxAmmo;
            matchData.ship_shield = matchData.ship_maxShield;

            matchData.tutorialData = globalData.CopyTutorialData();
            matchData.match_speedFactor = config.game_startSpeedFactor;

            UpdateShipSprites();
        }

		/// <summary>
		/// Derives caps from upgrade levels: health uses the level as it is, ammo and shield scale
		/// by a configured percent, and recharge rates are fractions of the cap. Example:
		/// upgrade_maxAmmo 3 with maxAmmo_percent 10 gives 30 ammo, and an ammoRechargeRate of 0.2
		/// then gives 6.
		/// </summary>
		public void UpdateShipData()
		{
			matchData.ship_maxHealth = matchData.upgrade_maxHealth;
			matchData.ship_maxAmmo = matchData.upgrade_maxAmmo * config.upgradeConfig.maxAmmo_percent;
			matchData.ship_maxShield = matchData.upgrade_maxShield * config.upgradeConfig.maxShield_percent;
			matchData.ship_ammoRechargeRate = config.mainConfig.ammoRechargeRate * matchData.ship_maxAmmo;
			matchData.ship_shieldRechargeRate = config.mainConfig.shieldRechargeRate * matchData.ship_maxShield;
		}

		/// <summary>
		/// Copies the selected ship's three damage-state sprites onto the ship in each stage and
		/// refreshes the display, so a ship change shows in every stage.
		/// </summary>
		public void UpdateShipSprites()
		{
			mainStage.ship.healthySprite = config.shipConfigs[globalData.selectedShip].healthySprite;
			mainStage.ship.damagedSprite = config.shipConfigs[globalData.selectedShip].damagedSprite;
			mainStage.ship.veryDamagedSprite = config.shipConfigs[globalData.selectedShip].veryDamagedSprite;
			mainStage.ship.UpdateSprite();
			dodgeStage.ship.healthySprite = config.shipConfigs[globalData.selectedShip].healthySprite;
			dodgeStage.ship.damagedSprite = config.shipConfigs[globalData.selectedShip].damagedSprite;
			dodgeStage.ship.veryDamagedSprite = config.shipConfigs[globalData.selectedShip].veryDamagedSprite;
			dodgeStage.ship.UpdateSprite();
			mirrorStage.part1.healthySprite = config.shipConfigs[globalData.selectedShip].healthySprite;
			mirrorStage.part1.damagedSprite = config.shipConfigs[globalData.selectedShip].damagedSprite;
			mirrorStage.part1.veryDamagedSprite = config.shipConfigs[globalData.selectedShip].veryDamagedSprite;
			mirrorStage.part2.healthySprite = config.shipConfigs[globalData.selectedShip].healthySprite;
			mirrorStage.part2.damagedSprite = config.shipConfigs[globalData.selectedShip].damagedSprite;
			mirrorStage.part2.veryDamagedSprite = config.shipConfigs[globalData.selectedShip].veryDamagedSprite;
			mirrorStage.ship.UpdateSprite();
			circleStage.ship.healthySprite = config.shipConfigs[globalData.selectedShip].healthySprite;
			circleStage.ship.damagedSprite = config.shipConfigs[globalData.selectedShip].damagedSprite;
			circleStage.ship.veryDamagedSprite = config.shipConfigs[globalData.selectedShip].veryDamagedSprite;
			circleStage.ship.UpdateSprite();
		}

        /// <summary>
        /// Refills ammo and shield but not health, then advances the sublevel. With 4 sublevels per
        /// level, sublevel 3 becomes 4, exceeds 3, and wraps to sublevel 0 of the next level; only
        /// then are the used enemy groups cleared and first-level completion recorded.
        /// </summary>
        public void NextMainStage()
        {
            matchData.ship_ammo = matchData.ship_maxAmmo;
            matchData.ship_shield = matchData.ship_maxShield;

            matchData.match_subLevel++;
            if (matchData.match_subLevel > config.game_subLevelsPerLevel - 1)
            {
                matchData.match_subLevel = 0;
                matchData.match_level ++;
                ResetPatternTemplateCount();

                matchData.tutorialData.firstLevelCompleted = true;

                // Save First Level Complete
                if (globalData.tutorialData.firstLevelCompleted == false)
                {
                    globalData.tutorialData.firstLevelCompleted = true;
                    globalData.SaveGlobalData();
                }
            } 
            SwitchStage(StageType.MAIN);
        }
        
        /// <summary>
        /// In tutorial level 0, the first three sublevels show the side stages in a fixed order:
        /// circle, dodge, then mirror. Any other case takes the next round-robin value and maps 0,
        /// 1 and 2 to dodge, mirror and circle; any other value switches nothing.
        /// </summary>
        public void NextOtherStage()
        {
            if (matchData.isTutorial == true)
            {
                if (matchData.match_level == 0)
                {
                    switch (matchData.match_subLevel)
                    {
                        case 0:
                            SwitchStage(StageType.CIRCLE);
                            return;
                        case 1:
                            SwitchStage(StageType.DODGE);
                            return;
                        case 2:
                            SwitchStage(StageType.MIRROR);
                            return;
                    }   
                }
            }

            switch (randomer.GetRoundRobin())
                {
                    case 0:
                        SwitchStage(StageType.DODGE);
                        break;
                    case 1:
                        SwitchStage(StageType.MIRROR);
                        break;
                    case 2:
                        SwitchStage(StageType.CIRCLE);
                        break;
                }
        }

        /// <summary>
        /// An unlisted stage type leaves currentStage unchanged, and that stage is initialized
        /// again.
        /// </summary>
        public void SwitchStage(StageType stageType)
        {
            switch (stageType)
            {
                case StageType.MAIN:
                    currentStage = mainStage;
                    break;
                case StageType.DODGE:
                    currentStage = dodgeStage;
                    break;
                case StageType.MIRROR:
                    currentStage = mirrorStage;
                    break;
                case StageType.CIRCLE:
                    currentStage = circleStage;
                    break;
            }
            currentStage.InitStage();
            UiLogic.hudPanel.HideElements();
        }

        /// <summary>
        /// Clearing each stage's used enemy groups at a level change lets those groups be picked
        /// again.
        /// </summary>
        void ResetPatternTemplateCount()
        {
            mainStage.stageData.usedEnemyGroups.Clear();
            circleStage.stageData.usedEnemyGroups.Clear();
            dodgeStage.stageData.usedEnemyGroups.Clear();
            mirrorStage.stageData.usedEnemyGroups.Clear();
        }

        /// <summary>
        /// WaitForSecondsRealtime counts unscaled time, so the one-second delay holds whatever the
        /// time scale is.
        /// </summary>
        public void WaitToUnpause()
        {
            StartCoroutine("WaitToUnpauseCoroutine");
        }

        private IEnumerator WaitToUnpauseCoroutine()
        {
            yield return new WaitForSecondsRealtime(1);
            StateManager.instance.Pause(false);
        }

        /// <summary>
        /// Stops this object's pending coroutines and invokes, then fades the screen and quits
        /// after two half-second scaled waits.
        /// </summary>
        public void ExitGame()
        {
            StopAllCoroutines();
            CancelInvoke();
            StartCoroutine("WaitToExitGame");
        }

        private IEnumerator WaitToExitGame()
        {
            yield return new WaitForSeconds(0.5f);
            UiLogic.fadePanel.TransitionIn();
            yield return new WaitForSeconds(0.5f);
            Application.Quit();
        }
    }
} // Game
