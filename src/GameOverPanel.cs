/*
 * Runs the end-of-match screen as one coroutine that uses realtime waits while the game is paused.
 * Show(true) pauses play, hides every sub-panel and starts ControlSequence. On victory that
 * sequence first waits for the medal panel, then sends achievements and runs UpdateExp to fill in
 * stats, store the high score and turn collected coins into experience. It then shows one unlock
 * panel for each experience level gained. Each wait polls a panel's activeSelf every 0.1 s, so the
 * button-wired Close and Try methods are what let the sequence go on; TryShip and TryStyle set
 * playAgain, which restarts the match instead of offering the quit and play-again buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Base;

namespace Game
{  
    public class GameOverPanel: LevelMonoBehaviour
    {
        public Text titleText;
        public Image titleImage;
        public Sprite victorySprite;
        public Sprite defeatSprite;
        public Text gameTimeText;
        public Text enemiesKilledText;
        public Text levelReachedText;
        public Text currentExpLevelText;
        public Text highScoreText;
        public BaseFillBar2D expBar;
        public GameObject quitButton;
        public GameObject playAgainButton;
        public Text scoreText;
        public GameObject shipPanel;
        public Image shipVisual;
        public Image shipBackImage;
        public GameObject healthStatBar;
        public GameObject shieldStatBar;
        public GameObject ammoStatBar;
        public GameObject stylePanel;
        public Image styleVisual;
        public Text descriptionText;
        public GameObject medalPanel;
        public GameObject scorePanel;

        /// <summary>
        /// Experience level read in Show before UpdateExp adds any experience; ControlSequence
        /// compares it with the level afterwards to find which levels were gained.
        /// </summary>
        private int currentLevel;
        private bool victory;
        /// <summary>
        /// Set only by TryShip or TryStyle while an unlock panel is open, and read at the end of
        /// ControlSequence to restart straight away.
        /// </summary>
        private bool playAgain;
        /// <summary>
        /// Ship index and style last shown in an unlock panel, kept so the Try buttons know what to
        /// select.
        /// </summary>
        private int unlockedShip;
        /// <summary>
        /// Collected coins rounded down, set in UpdateExp before UpdateHighscore reads it.
        /// </summary>
        private int obtainedScore;
        private StyleType unlockedStyle;


        public void Show(bool show, bool victory = false)
        {
            if(show)
            {
                // Pause comes first; every wait in the sequence uses WaitForSecondsRealtime, so it
                // still advances while the game is paused.
                BaseSingleton<StateManager>.instance.Pause(true);

                //Iniciamos ya que hay que hacer aun mas cosas
                this.victory = victory;
                // Stopping any earlier run keeps two sequences from driving the same panels if
                // Show(true) is called again.
                StopAllCoroutines();
                BaseSingleton<SoundManager>.instance.StopAllSounds();
                // Everything starts hidden so each part can be brought in later with TransitionIn,
                // in sequence order.
                quitButton.SetActive(false);
                playAgainButton.SetActive(false);
                scorePanel.SetActive(false);
                stylePanel.SetActive(false);
                shipPanel.SetActive(false);
                medalPanel.SetActive(false);

                gameObject.SetActive(true);
                currentLevel = globalData.GetCurrentExpLevel();
                playAgain = false;
                // Started by name on this component, so StopAllCoroutines here and in the hide
                // branch ends it.
                StartCoroutine("ControlSequence");
            }
            else
            {
                // Hiding stops the sequence wherever it is and transitions out only the four
                // sub-panels; the buttons and this object are left as they are.
                StopAllCoroutines();
                scorePanel.TransitionOut();
                stylePanel.TransitionOut();
                shipPanel.TransitionOut();
                medalPanel.TransitionOut();
            }
        }



        // --- AUXILIARES ---

        IEnumerator ControlSequence()
        {
            if(victory)
            {
                // Short delay before the medal panel appears; the loop below holds the sequence
                // until CloseMedalPanel has taken the panel out.
                yield return new WaitForSecondsRealtime(0.5f);
                medalPanel.TransitionIn();
                BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.victory);
                // Analytics get the coins rounded to the nearest whole number, while the shown
                // score uses FloorToInt; with 12.6 coins the event gets 13 and the score shows 12.
                AnalyticsManager.WinGame(matchData.match_style, matchData.match_level, matchData.match_subLevel, Mathf.RoundToInt(matchData.match_coinsCollected));
                while(medalPanel.activeSelf)
                {
                    yield return new WaitForSecondsRealtime(0.1f);
                } 
            }
            else
            {
                BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.gameOver);
                AnalyticsManager.LostGame(matchData.match_style, matchData.match_level, matchData.match_subLevel, Mathf.RoundToInt(matchData.match_coinsCollected));
            }

            // Achievements go out before the experience count-up; UpdateAchievement returns at
            // once because it only passes its calls to Authenticate.
            UpdateAchievement();

            // Yielding the nested coroutine holds the sequence until the whole count-up has
            // finished, before any unlock panel shows.
            yield return StartCoroutine("UpdateExp");

            //Mostramos cosas que ha desbloquado realmente
            if(currentLevel != globalData.GetCurrentExpLevel())
            {
                // One panel per gained level, in ascending order; going from level 2 to 4 shows
                // levels 3 and 4. If ShowUnlocked finds nothing for a level, no panel is active
                // and the wait loop ends at once.
                for(int i = currentLevel + 1; i <= globalData.GetCurrentExpLevel(); i++)
                {
                    yield return new WaitForSecondsRealtime(0.5f);
                    ShowUnlocked(i);
                    while(shipPanel.activeSelf || stylePanel.activeSelf)
                    {
                        yield return new WaitForSecondsRealtime(0.1f);
                    } 
                }
            }

            //Finalizacion del juego
            if(victory && !globalData.gameFinished)
            {
                // The flag is saved before the panel shows, so the infinite style is revealed only
                // after the first victory.
                globalData.gameFinished = true;
                globalData.SaveGlobalData();
                yield return new WaitForSecondsRealtime(0.5f);
                ShowStylePanel(StyleType.INFINITE);
                while(shipPanel.activeSelf || stylePanel.activeSelf)
                {
                    yield return new WaitForSecondsRealtime(0.1f);
                }   
            }

            // playAgain can only have been set by a Try button in an unlock panel above, so the
            // next match starts with the chosen ship or style.
            if(playAgain)
            {
                Restart();
            }
            else
            {
                yield return new WaitForSecondsRealtime(0.5f);
                quitButton.TransitionIn();
                playAgainButton.TransitionIn();
            }
        }

        IEnumerator UpdateExp()
        {
            //VITORIA O DERROTA
            if(victory)
            {
                titleText.text = textLogic.GameOver_Victory_Title_Label.GetText();
                titleImage.sprite = victorySprite;
            }
            else
            {
                titleText.text = textLogic.GameOver_Defeat_Title_Label.GetText();
                titleImage.sprite = defeatSprite;
            }

            //CALCULO DE DATOS
            obtainedScore = Mathf.FloorToInt(matchData.match_coinsCollected);

            gameTimeText.text = BaseQuick.SecondsToTimeString(matchData.match_gameTime, false, false, true, false);
            enemiesKilledText.text = matchData.match_enemiesKilled.ToString();
            // Level and sublevel are stored zero-based; level 1, sublevel 2 shows as "2-3".
            levelReachedText.text = (matchData.match_level + 1).ToString() + "-" + (matchData.match_subLevel + 1).ToString();
            // Shows progress within the current experience level before any coins are added.
            expBar.percent = (float)globalData.GetCurrentExp() / (float)globalData.GetCurrentExpTotal();
            // Must run after obtainedScore is set above, because UpdateHighscore compares and
            // submits it.
            int highscore = UpdateHighscore();
            highScoreText.text = textLogic.GameOver_StyleHighscore_Label.GetText() + " " + highscore.ToString();

            scoreText.text = textLogic.GameOver_Score_Label.GetText() + ": " + obtainedScore.ToString();

            // Index Count - 1 is the last configured experience level; past that no experience is
            // added, so the bar is shown full.
            if(globalData.GetCurrentExpLevel() >= config.game_expLevels.Count - 1)
            {
                expBar.percent = 1f;
                currentExpLevelText.text = textLogic.GameOver_MaxLevelReached_Label.GetText();
            }
            else
            {
                currentExpLevelText.text = textLogic.GameOver_ToNextReward_Label.GetText();
                // $1 and $2 in the localized label become current and needed experience.
                currentExpLevelText.text = currentExpLevelText.text.Replace("$1", globalData.GetCurrentExp().ToString());
                currentExpLevelText.text = currentExpLevelText.text.Replace("$2", globalData.GetCurrentExpTotal().ToString());
            }
               

            scorePanel.TransitionIn();

            // Gives time to read the score panel before the count-up starts.
            yield return new WaitForSecondsRealtime(1.5f);

            //AUMENTO XP
            if(globalData.GetCurrentExpLevel() < config.game_expLevels.Count - 1)
            {
                // On each 0.05 s tick the count-up moves round(coins / 60) into experience, but at
                // least 1. Large totals therefore take about 60 ticks (3 s); 300 coins move 5 per
                // tick. Small totals move 1 per tick, so 20 coins take 20 ticks.
                float coins = matchData.match_coinsCollected;
                float step = coins / 3f;
                float stepTime = 0.05f;
                while(coins > 0)
                {
                    yield return new WaitForSecondsRealtime(stepTime);
                    int amount = Mathf.RoundToInt(step * stepTime);
                    if(amount <= 0) amount = 1;

                    if(coins >= amount)
                    {
                        coins -= amount;
                        globalData.exp += amount;
                    }
                    else if(coins > 0)
                    {
                        globalData.exp += Mathf.RoundToInt(coins);
                        coins = 0;
                    }

                    // The level is read again after every increment; reaching the last level stops
                    // the count-up early, and leftover coins give no experience.
                    if(globalData.GetCurrentExpLevel() >= config.game_expLevels.Count - 1)
                    {
                        expBar.percent = 1f;
                        currentExpLevelText.text = textLogic.GameOver_MaxLevelReached_Label.GetText();
                        break;
                    }

                    expBar.percent = (float)globalData.GetCurrentExp() / (float)globalData.GetCurrentExpTotal();
                    currentExpLevelText.text = textLogic.GameOver_ToNextReward_Label.GetText();
                    currentExpLevelText.text = currentExpLevelText.text.Replace("$1", globalData.GetCurrentExp().ToString());
                    currentExpLevelText.text = currentExpLevelText.text.Replace("$2", globalData.GetCurrentExpTotal().ToString());
                }

                // Experience is saved once, after the loop ends or breaks.
                globalData.SaveGlobalData();
            }
        }

        /// <summary>
        /// Returns the best score for the match style, storing and saving obtainedScore when it
        /// beats the stored one. With 500 stored, 620 returns 620 and saves, while 400 returns 500
        /// and changes nothing. A style with no case here returns 0.
        /// </summary>
        int UpdateHighscore()
        {
            int value = 0;

            switch(matchData.match_style)
            {
                case StyleType.STANDARD:
                    if(obtainedScore > globalData.standardHighscore)
                    {
                        value = obtainedScore;
                        globalData.standardHighscore = obtainedScore;
                        globalData.SaveGlobalData();
                    }
                    else
                    {
                        value = globalData.standardHighscore;
                    }
                    // The match score goes to that style's leaderboard inside the Authenticate
                    // callback, whether or not it beat the local best.
                    BaseSingleton<SocialManager>.instance.Authenticate(delegate() {
                        BaseSingleton<SocialManager>.instance.AddToLeaderBoard(SocialManager.LeaderBoardsName.normal, obtainedScore);
                    });
                    break;
                case StyleType.LASER:
                    if(obtainedScore > globalData.laserHighscore)
                    {
                        value = obtainedScore;
                        globalData.laserHighscore = obtainedScore;
                        globalData.SaveGlobalData();
                    }
                    else
                    {
                        value = globalData.laserHighscore;
                    }
                    BaseSingleton<SocialManager>.instance.Authenticate(delegate() {
                        BaseSingleton<SocialManager>.instance.AddToLeaderBoard(SocialManager.LeaderBoardsName.laser, obtainedScore);
                    });
                    break;
                case StyleType.ONEDIMENSION:
                    if(obtainedScore > globalData.oneDimensionHighscore)
                    {
                        value = obtainedScore;
                        globalData.oneDimensionHighscore = obtainedScore;
                        globalData.SaveGlobalData();
                    }
                    else
                    {
                        value = globalData.oneDimensionHighscore;
                    }
                    BaseSingleton<SocialManager>.instance.Authenticate(delegate() {
                        BaseSingleton<SocialManager>.instance.AddToLeaderBoard(SocialManager.LeaderBoardsName.one_dimension, obtainedScore);
                    });
                    break;
                case StyleType.PATIENT:
                    if(obtainedScore > globalData.patientHighscore)
                    {
                        value = obtainedScore;
                        globalData.patientHighscore = obtainedScore;
                        globalData.SaveGlobalData();
                    }
                    else
                    {
                        value = globalData.patientHighscore;
                    }
                    BaseSingleton<SocialManager>.instance.Authenticate(delegate() {
                        BaseSingleton<SocialManager>.instance.AddToLeaderBoard(SocialManager.LeaderBoardsName.patient, obtainedScore);
                    });
                    break;
                case StyleType.INFINITE:
                    if(obtainedScore > globalData.infiniteHighscore)
                    {
                        value = obtainedScore;
                        globalData.infiniteHighscore = obtainedScore;
                        globalData.SaveGlobalData();
                    }
                    else
                    {
                        value = globalData.infiniteHighscore;
                    }
                    BaseSingleton<SocialManager>.instance.Authenticate(delegate() {
                        BaseSingleton<SocialManager>.instance.AddToLeaderBoard(SocialManager.LeaderBoardsName.infinite, obtainedScore);
                    });
                    break;
            }

            return value;
        }

        /// <summary>
        /// A victory sends the completion achievement for the style; INFINITE has no case there and
        /// gets achievements by level reached instead.
        /// </summary>
        void UpdateAchievement()
        {
            if(victory)
            {
                BaseSingleton<SocialManager>.instance.Authenticate(delegate() {
                    switch(matchData.match_style)
                    {
                        case StyleType.STANDARD:
                            BaseSingleton<SocialManager>.instance.CompleteAchievement(SocialManager.AchievementsName.normal_completed);
                            break;
                        case StyleType.LASER:
                            BaseSingleton<SocialManager>.instance.CompleteAchievement(SocialManager.AchievementsName.laser_completed);
                            break;
                        case StyleType.ONEDIMENSION:
                            BaseSingleton<SocialManager>.instance.CompleteAchievement(SocialManager.AchievementsName.one_dimension_completed);
                            break;
                        case StyleType.PATIENT:
                            BaseSingleton<SocialManager>.instance.CompleteAchievement(SocialManager.AchievementsName.patient_completed);
                            break;
                    }
                });
            }

            if(matchData.match_style == StyleType.INFINITE)
            {
                // match_level is zero-based, so 2 is the third level and 4 the fifth; reaching the
                // fifth sends both achievements.
                if(matchData.match_level >= 2)
                {
                    BaseSingleton<SocialManager>.instance.Authenticate(delegate() {
                        BaseSingleton<SocialManager>.instance.CompleteAchievement(SocialManager.AchievementsName.infinite_reached_3);
                    });
                }
                if(matchData.match_level >= 4)
                {
                    BaseSingleton<SocialManager>.instance.Authenticate(delegate() {
                        BaseSingleton<SocialManager>.instance.CompleteAchievement(SocialManager.AchievementsName.infinite_reached_5);
                    });
                }
            }
        }


        // ***** PANEL UNLOCKED *****
        void ShowUnlocked(int level)
        {
            // Styles are checked first and in this order; only the first style matching the level
            // is shown, and ships at that level are then not shown.
            if(config.styleConfig.laser_expLevelNeeded == level)
            {
                ShowStylePanel(StyleType.LASER);
            }
            else if(config.styleConfig.oneDimension_expLevelNeeded == level)
            {
                ShowStylePanel(StyleType.ONEDIMENSION);
            }
            else if(config.styleConfig.patient_expLevelNeeded == level)
            {
                ShowStylePanel(StyleType.PATIENT);
            }
            else
            {
                // Each ship with this level calls ShowShipPanel in turn, so with more than one,
                // the last index is the one left in unlockedShip and on screen.
                for(int i = 0; i < config.shipConfigs.Count; i++)
                {
                    ShipsConfig ship = config.shipConfigs[i];
                    if(ship.expLevelNeeded == level)
                    {
                        ShowShipPanel(i);
                    }
                }
            }
        }

        // ***** PANEL SHIP *****
        void ShowShipPanel(int shipIndex)
        {
            unlockedShip = shipIndex;
            shipVisual.sprite = config.shipConfigs[shipIndex].icon;
            shipBackImage.color = config.shipConfigs[shipIndex].backColor;
            
            // Each stat bar is scaled on x by the ship's starting value over the upgrade limit,
            // keeping y and z; startHealth 3 with maxHealth_limit 6 gives x 0.5.
            Vector3 auxScale = healthStatBar.GetComponent<RectTransform>().localScale;
            healthStatBar.GetComponent<RectTransform>().localScale = new Vector3((float)config.shipConfigs[shipIndex].startHealth / (float)config.upgradeConfig.maxHealth_limit, auxScale.y, auxScale.z);
            auxScale = shieldStatBar.GetComponent<RectTransform>().localScale;
            shieldStatBar.GetComponent<RectTransform>().localScale =  new Vector3((float)config.shipConfigs[shipIndex].startShield / (float)config.upgradeConfig.maxShield_limit, auxScale.y, auxScale.z);
            auxScale = ammoStatBar.GetComponent<RectTransform>().localScale;
            ammoStatBar.GetComponent<RectTransform>().localScale =  new Vector3((float)config.shipConfigs[shipIndex].startAmmo / (float)config.upgradeConfig.maxAmmo_limit, auxScale.y, auxScale.z);
        
            shipPanel.TransitionIn();
        }

        /// <summary>
        /// Selects the unlocked ship and sets playAgain; closing the panel lets ControlSequence
        /// move on and then restart.
        /// </summary>
        public void TryShip()
        {
            BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.buttonPress);
            globalData.selectedShip = unlockedShip;
            playAgain = true;
            CloseShipPanel();
        }

        public void CloseShipPanel()
        {
            // Unlike CloseStylePanel, this plays no button sound.
            shipPanel.TransitionOut();
        }


        // ***** PANEL STYLE *****
        void ShowStylePanel(StyleType styleType)
        {
            unlockedStyle = styleType;

            switch(styleType)
            {
                case(StyleType.LASER):
                    styleVisual.sprite = config.styleConfig.laser_icon;
                    descriptionText.text = config.styleConfig.laser_description.GetText();
                break;
                case(StyleType.ONEDIMENSION):
                    styleVisual.sprite = config.styleConfig.oneDimension_icon;
                    descriptionText.text = config.styleConfig.oneDimension_description.GetText();
                break;
                case(StyleType.PATIENT):
                    styleVisual.sprite = config.styleConfig.patient_icon;
                    descriptionText.text = config.styleConfig.patient_description.GetText();
                break;
                case(StyleType.INFINITE):
                    styleVisual.sprite = config.styleConfig.infinite_icon;
                    descriptionText.text = config.styleConfig.infinite_description.GetText();
                break;
            }
            
            stylePanel.TransitionIn();
        }


        public void TryStyle()
        {
            BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.buttonPress);
            // Changes the style of the next match, which ControlSequence starts through Restart at
            // its end.
            matchData.match_style = unlockedStyle;
            playAgain = true;
            CloseStylePanel();
        }

        public void CloseStylePanel()
        {
            BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.buttonPress);
            stylePanel.TransitionOut();
        }


        // ***** PANEL MEDAL *****

        public void CloseMedalPanel()
        {
            BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.buttonPress);
            // Taking the medal panel out ends the victory wait loop at the start of
            // ControlSequence.
            medalPanel.TransitionOut();
        }


        // **** BOTONES ****

        public void Restart()
        {
            BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.buttonPress);
            // Restart and Quit differ only in the first flag passed to levelLogic.Init, the same
            // pair of calls PausePanel makes.
            levelLogic.Init(true, false);
        }

        public void Quit()
        {
            BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.buttonPress);
            levelLogic.Init(false, false);
        }
    }
}
