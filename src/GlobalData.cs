/*
 * Holds the saved player profile and the state of one run. GlobalData is serialized with
 * JsonUtility into a single PlayerPrefs string, and the methods that change settings write it back
 * at once. Loading falls back to fresh defaults, picked partly from the system language, whenever
 * the key is missing or cannot be parsed. The experience helpers walk the ordered thresholds in
 * LevelLogic.instance.config, so that singleton must be set before they are called. MatchData is
 * created fresh for each run and derives difficulty, speed and resource percentages from its
 * counters.
 */
using UnityEngine;
using Base;

namespace Game
{
    /// <summary>
    /// Serializable so that JsonUtility, in SaveGlobalData and LoadGlobalData, can round-trip its
    /// public fields.
    /// </summary>
    [System.Serializable]
    public class GlobalData
    {
        /// <summary>
        /// Total experience earned so far, not the progress within the current level; the Get
        /// methods below split it into level and remainder.
        /// </summary>
        public int exp;
        public int selectedShip;
        public TextLanguage currentLanguage;
        /// <summary>
        /// Defaults to true so that a newly constructed instance has sound on before anything is
        /// loaded.
        /// </summary>
        public bool soundOn = true;
        public bool gameFinished;
        public TutorialData tutorialData;

        public int standardHighscore;
        public int laserHighscore;
        public int oneDimensionHighscore;
        public int patientHighscore;
        public int infiniteHighscore;

        public GlobalData()
        {
        }

        /// <summary>
        /// Subtracts each threshold in game_expLevels from a copy of exp while it still fits,
        /// counting how many were paid. With thresholds [100, 200, 300] and exp 350: 350-100=250,
        /// then 250-200=50, and 300 does not fit, so the level is 2. Once every threshold is paid,
        /// the loop stops at the list length and the clamp pulls the result back to the last index,
        /// so exp 650 gives 3, clamped to 2.
        /// </summary>
        public int GetCurrentExpLevel()
        {
            int _exp = exp;

            int _level = 0;
            while (_level < LevelLogic.instance.config.game_expLevels.Count && LevelLogic.instance.config.game_expLevels[_level] <= _exp)
            {
                _exp -= LevelLogic.instance.config.game_expLevels[_level];
                _level ++;
            }
            _level = Mathf.Clamp(_level, 0, LevelLogic.instance.config.game_expLevels.Count - 1);
            return _level;
        }

        /// <summary>
        /// Runs the same subtraction loop as GetCurrentExpLevel but returns the leftover, which is
        /// the progress inside the current level: 50 for [100, 200, 300] and exp 350. It does not
        /// clamp, so once all thresholds are paid (exp 650) it returns the 50 left after the final
        /// one.
        /// </summary>
        public int GetCurrentExp()
        {
            int _exp = exp;

            int _level = 0;
            while (_level < LevelLogic.instance.config.game_expLevels.Count && LevelLogic.instance.config.game_expLevels[_level] <= _exp)
            {
                _exp -= LevelLogic.instance.config.game_expLevels[_level];
                _level ++;
            }
            return _exp;
        }

        /// <summary>
        /// Threshold of the current level, the amount GetCurrentExp counts up to; 300 in the
        /// example above.
        /// </summary>
        public int GetCurrentExpTotal()
        {
            return LevelLogic.instance.config.game_expLevels[GetCurrentExpLevel()];
        }

        /// <summary>
        /// Writes the whole object as JSON under the GlobalData key and flushes PlayerPrefs to disk
        /// right away.
        /// </summary>
        public void SaveGlobalData()
        {
            PlayerPrefs.SetString("GlobalData", JsonUtility.ToJson(this));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Fills this instance field by field instead of replacing it, so existing references to it
        /// stay valid. A parse exception counts as having no save: the defaults branch then runs
        /// and writes the defaults back, replacing the unreadable data. Both branches end by
        /// applying the chosen language.
        /// </summary>
        public void LoadGlobalData()
        {
            GlobalData loadGlobalData;

            try
            {
                if (PlayerPrefs.HasKey("GlobalData"))
                {
                    loadGlobalData = JsonUtility.FromJson<GlobalData>(PlayerPrefs.GetString("GlobalData"));
                }
                else
                {
                    loadGlobalData = null;
                }
            }
            catch
            {
                loadGlobalData = null;
            }

            if (loadGlobalData != null)
            {
                exp = loadGlobalData.exp;
                selectedShip = loadGlobalData.selectedShip;
                currentLanguage = loadGlobalData.currentLanguage;
                soundOn = loadGlobalData.soundOn;
                gameFinished = loadGlobalData.gameFinished;
                
                tutorialData = loadGlobalData.tutorialData;

                standardHighscore = loadGlobalData.standardHighscore;
                laserHighscore = loadGlobalData.laserHighscore;
                oneDimensionHighscore = loadGlobalData.oneDimensionHighscore;
                patientHighscore = loadGlobalData.patientHighscore;
                infiniteHighscore = loadGlobalData.infiniteHighscore;

                // Sound
                if (soundOn == false)
                {
                    // Only a saved mute is pushed to the sound manager here.
                    SoundManager.instance.MuteMaster(true, true);
                }
            }
            else
            {
                exp = 0;
                selectedShip = 0;

                // A system language without a translation falls back to English and raises
                // pickInitialLanguage, which makes LevelLogic.Init show the language panel instead
                // of starting play.
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.English:
                        currentLanguage =  TextLanguage.EN;
                        break;
                    case SystemLanguage.Spanish:
                        currentLanguage = TextLanguage.ES;
                        break;
                    case SystemLanguage.Portuguese:
                        currentLanguage = TextLanguage.PT;
                        break;
                    case SystemLanguage.Russian:
                        currentLanguage = TextLanguage.RU;
                        break;
                    case SystemLanguage.Japanese:
                        currentLanguage = TextLanguage.JA;
                        break;
                    case SystemLanguage.ChineseSimplified:
                        currentLanguage = TextLanguage.CH;
                        break;
                    default:
                        currentLanguage = TextLanguage.EN;
                        LevelLogic.instance.pickInitialLanguage = true;
                        break;
                }                
                soundOn = true;
                gameFinished = false;

                tutorialData = new TutorialData();

                // Persists the defaults at once, so the next load takes the loaded branch.
                SaveGlobalData();
            }

            TextLogic.instance.ChangeLanguage(currentLanguage);
        }

        /// <summary>
        /// Applies the new text language and saves straight away, so the choice persists without
        /// waiting for another save.
        /// </summary>
        public void ChangeLanguage(TextLanguage language)
        {
            currentLanguage = language;
            TextLogic.instance.ChangeLanguage(currentLanguage);
            SaveGlobalData();
        }

        /// <summary>
        /// Flips the flag, mutes the master volume when sound is now off, and saves.
        /// </summary>
        public void ChangeSound()
        {
            soundOn = !soundOn;
            SoundManager.instance.MuteMaster(!soundOn, false);
            SaveGlobalData();
        }

        /// <summary>
        /// Builds a separate TutorialData with the nine flags copied, so a run can mark steps
        /// complete in its own copy without touching the saved profile. Only the flags listed here
        /// are carried over.
        /// </summary>
        public TutorialData CopyTutorialData()
        {
            TutorialData _copyData = new TutorialData();
            _copyData.stageMainHoldCompleted = tutorialData.stageMainHoldCompleted;
            _copyData.stageMainShootCompleted = tutorialData.stageMainShootCompleted;
            _copyData.stageMainShieldCompleted = tutorialData.stageMainShieldCompleted;
            _copyData.stageMainBarsCompleted = tutorialData.stageMainBarsCompleted;
            _copyData.stageMainChargeCompleted = tutorialData.stageMainChargeCompleted;
            _copyData.stageDodgeCompleted = tutorialData.stageDodgeCompleted;
            _copyData.stageMirrorCompleted = tutorialData.stageMirrorCompleted;
            _copyData.stageCircleCompleted = tutorialData.stageCircleCompleted;
            _copyData.firstLevelCompleted = tutorialData.firstLevelCompleted;
            return _copyData;
        }
    }

    /// <summary>
    /// Per-run state, recreated by LevelLogic.InitMatchData for each new game.
    /// </summary>
    public class MatchData
    {
        public int match_intensity;
        public int match_level;
        public int match_subLevel;

        public float match_invincibleTime;

        public float match_coinsCollected;
        public int match_enemiesKilled;
        public float match_gameTime;

        public StyleType match_style;

        public bool isTutorial = false;
        public TutorialData tutorialData;

        /// <summary>
        /// Multiplier applied to timers such as the invincibility countdown; UpdateIntensity
        /// recomputes it from intensity.
        /// </summary>
        public float match_speedFactor = 1;

        public int ship_health;
        public int ship_maxHealth;

        public float ship_ammo;
        public float ship_maxAmmo;
        public float ship_ammoRechargeRate;

        public float ship_shield;
        public float ship_maxShield;
        public float ship_shieldRechargeRate;

        public float ship_coins;

        public bool rune_doubleReflect;
        public bool rune_doubleHit;
        public bool rune_absorbAmmo;
        public bool rune_enemiesExplode;
        public bool rune_halfChargeTime;
        public bool rune_heal;
        public bool rune_maxHealth;
        public bool rune_spawnBullets;
        public bool rune_extraShield;
        public bool rune_maxAmmoShield;

        public int upgrade_maxHealth;
        public int upgrade_maxAmmo;
        public int upgrade_maxShield;

        /// <summary>
        /// Turns level and sublevel into an intensity score and a speed factor. Any run whose
        /// tutorial data lacks first-level completion is forced into tutorial mode here. The
        /// sublevel share is (subLevel+1), clamped to 1..(subLevelsPerLevel-1), divided by that
        /// same maximum: with 4 sublevels per level, sublevel 0 gives 1/3, and sublevels 2 and 3
        /// both give 1.
        /// </summary>
        public void UpdateIntensity()
        {
            if (tutorialData.firstLevelCompleted == false)
                isTutorial = true;

            // Level
            ConfigLevel _config = LevelLogic.instance.config;

            float _calcLevel = 0;

            int _subLevelAmount = _config.game_subLevelsPerLevel-1;
            int _calcSubLevel = Mathf.Clamp(match_subLevel + 1, 1, _subLevelAmount);

            float _calcSubLevelPercent = (float)_calcSubLevel / (float)_subLevelAmount;

            // Tutorial levels 0 and 1 span 0..1 and 1..3. Level 2 in the else branch is 3 plus the
            // share, so it continues where the tutorial stops. Outside the tutorial, level 0
            // starts at 1.
            if (match_level <= 1 && isTutorial == true)
            {
                // Level 0 = independent -> no Bars
                // Level 1 = transition -> Bars + Bullets
                if (match_level == 0)
                    _calcLevel = _calcSubLevelPercent;
                else
                    _calcLevel = 1 + (_calcSubLevelPercent * 2);
            }
            else
            {
                // Level 2 determines intensity started from 3
                _calcLevel = match_level+1 + _calcSubLevelPercent;
            }

            // Example: with start 10, 5 per level, and level 2 with share 1/3, calcLevel is 3.33
            // and floor(16.67) is 16, giving intensity 26 before it is clamped to the configured
            // range.
            match_intensity = _config.game_startIntensity + Mathf.FloorToInt(_calcLevel * _config.game_intensityPerLevel);
            match_intensity = Mathf.Clamp(match_intensity, _config.game_minIntensity, _config.game_maxIntensity);

            // Normalizes intensity to 0..1 across the min..max range and interpolates the speed
            // factor between the start and end values; minimum intensity gives the start factor.
            float _t = (float)(match_intensity-(LevelLogic.instance.config.game_minIntensity)) / (float)(LevelLogic.instance.config.game_maxIntensity - LevelLogic.instance.config.game_minIntensity);
            match_speedFactor = Mathf.Lerp(LevelLogic.instance.config.game_startSpeedFactor, LevelLogic.instance.config.game_endSpeedFactor, _t);
        }

        /// <summary>
        /// Positive amounts add to the run's collected total. Negative amounts, such as spending,
        /// only lower the balance, which is kept between 0 and 10000.
        /// </summary>
        public void GainCoins(float coins)
        {
            if (coins > 0)
                match_coinsCollected += coins;
            ship_coins += coins;
            ship_coins = Mathf.Clamp(ship_coins, 0f, 10000);
        }

        public int GetCoins()
        {
            return Mathf.RoundToInt(ship_coins);
        }

        /// <summary>
        /// Clamps the stored health into 0..max as a side effect before dividing, so with a
        /// positive max the result stays within 0..1.
        /// </summary>
        public float GetHealthPercent()
        {
            ship_health = Mathf.Clamp(ship_health, 0, ship_maxHealth);
            return (float)ship_health / (float)ship_maxHealth;
        }

        /// <summary>
        /// Same in-place clamp as for health, applied to the float shield value.
        /// </summary>
        public float GetShieldPercent()
        {
            ship_shield = Mathf.Clamp(ship_shield, 0, ship_maxShield);
            return ship_shield / ship_maxShield;
        }

        public float GetAmmoPercent()
        {
            ship_ammo = Mathf.Clamp(ship_ammo, 0, ship_maxAmmo);
            return ship_ammo / ship_maxAmmo;
        }
    }

    
} // Game
