/*
 * Controls the in-match HUD (health, ammo and shield bars, coin counter, pause button and level
 * label) and forwards touch presses to the current stage. Which parts appear depends on whether
 * the stage has started, on its type and on the tutorial steps completed. HideElements works this
 * out again on each Show(true) call. UpdateHUD pulls values from matchData into the bars and into
 * both the HUD and shop coin counters. Input goes through only while a stage has started and the
 * game is not paused, and the two presses also wait on tutorial steps.
 */
using UnityEngine;
using UnityEngine.UI;
using Base;

namespace Game
{
    public class HUDPanel: LevelMonoBehaviour
    {
        public Image shipHealthBar;
        public Image shipAmmoBar;
        public Image shipShieldBar;
        public BaseCounterLabelUI coinCounter;

        public GameObject shipHealthPanel;
        public GameObject shipAmmoPanel;
        public GameObject shipShieldPanel;
        public GameObject coinCounterPanel;
        public GameObject pauseButton;
        public GameObject leftButton;
        public GameObject rightButton;
        public Text levelText;

        public ShipHealthSeparators shipHealthSeparators;
        public DamageAlert damageAlert;

        public void Show(bool show)
        {
            if(show)
            {
                // Only on first activation are the parts switched off, so HideElements can bring
                // each one in with a transition; later calls keep the current state.
                if(!gameObject.activeSelf)
                {
                    gameObject.SetActive(true);
                    shipHealthPanel.SetActive(false);
                    shipAmmoPanel.SetActive(false);
                    shipShieldPanel.SetActive(false);
                    pauseButton.SetActive(false);
                    coinCounterPanel.SetActive(false);
                    levelText.gameObject.SetActive(false);
                }
                
                HideElements();
            }
            else
            {
                // Hiding transitions the parts out but leaves the root object active.
                if(gameObject.activeSelf)
                {
                    shipHealthPanel.TransitionOut();
                    shipAmmoPanel.TransitionOut();
                    shipShieldPanel.TransitionOut();
                    pauseButton.TransitionOut();
                    coinCounterPanel.TransitionOut();
                    levelText.gameObject.TransitionOut();
                }
            }
        }


        // ==== AUXILIARES ====

        public void Init()
        {
            damageAlert.gameObject.SetActive(false);
            levelText.gameObject.SetActive(false);
            // Show(false) transitions the parts out only if the root object is already active.
            Show(false);
        }

        public void UpdateHUD()
        {
            UpdateCoins(matchData.GetCoins());
            UpdateHealth(matchData.GetHealthPercent());
            UpdateEnergy(matchData.GetShieldPercent());
            UpdateAmmo(matchData.GetAmmoPercent());
        }

        void UpdateHealth(float percent)
        {
            uiLogic.hudPanel.shipHealthBar.fillAmount = percent;

            //Actualizamos los separators
            uiLogic.hudPanel.shipHealthSeparators.UpdateSeparators();
        }

        void UpdateCoins(int coins)
        {
            uiLogic.hudPanel.coinCounter.count = coins;
            // Coins go to both the HUD and shop counters, so the shop shows the same total.
            uiLogic.shopPanel.coinCounter.count = coins;
        }

        void UpdateEnergy(float percent)
        {
            uiLogic.hudPanel.shipShieldBar.fillAmount = percent;
        }

        public void UpdateAmmo(float percent)
        {
            uiLogic.hudPanel.shipAmmoBar.fillAmount = percent;
        }

        public void HideElements()
        {
            // Besides hiding, this also brings parts in. Once a stage has started it shows
            // whatever tutorial progress allows; otherwise it takes out the bars, pause button and
            // coin counter. levelText is not touched here.
            if(levelLogic.currentStage != null && levelLogic.currentStage.stageData.stageStarted)
            {
                if(levelLogic.currentStage.stageType == StageType.MAIN)
                {
                    if(matchData.tutorialData.stageMainShieldCompleted)
                    {
                        // The activeSelf and IsOnTransitionOut check skips parts already shown or
                        // coming in, while still reversing one that is on its way out.
                        if(!shipHealthPanel.activeSelf || shipHealthPanel.IsOnTransitionOut())
                        {
                            shipHealthPanel.TransitionIn();
                        }
                    }
                    
                    if(matchData.tutorialData.stageMainHoldCompleted)
                    {
                        if(!shipAmmoPanel.activeSelf || shipAmmoPanel.IsOnTransitionOut())
                        {
                            shipAmmoPanel.TransitionIn();
                        }
                    }
                    
                    if(matchData.tutorialData.stageMainShootCompleted)
                    {
                        if(!shipShieldPanel.activeSelf || shipShieldPanel.IsOnTransitionOut())
                        {
                            shipShieldPanel.TransitionIn();
                        }
                    }
                }
                else
                {
                    // Stages other than MAIN hide the three bars but still show the pause button
                    // and, once the shield step is done, the coins.
                    shipHealthPanel.TransitionOut();
                    shipAmmoPanel.TransitionOut();
                    shipShieldPanel.TransitionOut();
                }
                
                if(!pauseButton.activeSelf || pauseButton.IsOnTransitionOut())
                {
                    pauseButton.TransitionIn();
                }
                
                if(matchData.tutorialData.stageMainShieldCompleted)
                {
                    if(!coinCounterPanel.activeSelf || coinCounterPanel.IsOnTransitionOut())
                    {
                        coinCounterPanel.TransitionIn();
                    }
                }   
            }
            else
            {
                shipHealthPanel.TransitionOut();
                shipAmmoPanel.TransitionOut();
                shipShieldPanel.TransitionOut();
                pauseButton.TransitionOut();
                coinCounterPanel.TransitionOut();
            }
        }

        public void ShowLevelText()
        {
            levelText.text = textLogic.Level_Label.GetText();
            // $1 becomes the one-based level and sublevel; level 0, sublevel 1 gives "1-2".
            levelText.text = levelText.text.Replace("$1", (matchData.match_level + 1).ToString() + "-" + (matchData.match_subLevel + 1).ToString());
            levelText.gameObject.TransitionIn();  
        }

        public void HideLevelText()
        {
            levelText.gameObject.TransitionOut();
        }

        public void PauseGame()
        {
            if(levelLogic.currentStage != null && !paused && levelLogic.currentStage.stageData.stageStarted)
            {
                BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.buttonPress);
                BaseSingleton<StateManager>.instance.Pause(true);
                uiLogic.ShowPausePanel();
            }   
        }
        
        public void PressLeft()
        {
            // Left presses wait for the shoot tutorial step and right presses for the hold step;
            // releases below have no tutorial check.
            if(levelLogic.currentStage != null &&  !paused && levelLogic.currentStage.stageData.stageStarted &&  matchData.tutorialData.stageMainShootCompleted)
            {
                levelLogic.currentStage.PressLeft();
            }
        }

        public void PressRight()
        {
            if(levelLogic.currentStage != null &&  !paused && levelLogic.currentStage.stageData.stageStarted &&  matchData.tutorialData.stageMainHoldCompleted)
            {
                levelLogic.currentStage.PressRight();
            }
        }

        public void ReleaseLeft()
        {
            if(levelLogic.currentStage != null && !paused && levelLogic.currentStage.stageData.stageStarted)
            {
                levelLogic.currentStage.ReleaseLeft();
            }
        }

        public void ReleaseRight()
        {
            if(levelLogic.currentStage != null && !paused && levelLogic.currentStage.stageData.stageStarted)
            {
                levelLogic.currentStage.ReleaseRight();
            }
        }
    }
}
