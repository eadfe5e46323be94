/*
 * Pause menu with continue, restart and quit, plus a sound toggle whose label follows
 * globalData.soundOn.
 */
using UnityEngine;
using UnityEngine.UI;
using Base;

namespace Game
{
    public class PausePanel: LevelMonoBehaviour
    {
        public Text soundButtonText;

        public void Show(bool show)
        {
            if(show)
            {
                // The label is refreshed before showing so it matches the current sound setting.
                UpdateSoundText();

                gameObject.TransitionIn();           
            }
            else
            {
                gameObject.TransitionOut();
            }
        }

        public void ContinueGame()
        {
            BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.buttonPress);
            uiLogic.ShowLevel();
            // The level UI is shown first, and levelLogic.WaitToUnpause is left to end the pause.
            levelLogic.WaitToUnpause();
        }

        public void RestartGame()
        {
            BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.buttonPress);
            // Analytics get the coin total rounded to the nearest whole number before Init starts
            // the match again.
            AnalyticsManager.RestartGame(matchData.match_style, matchData.match_level, matchData.match_subLevel, Mathf.RoundToInt(matchData.match_coinsCollected));
            levelLogic.Init(true, false);
        }

        public void QuitGame()
        {
            BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.buttonPress);
            AnalyticsManager.QuitGame(matchData.match_style, matchData.match_level, matchData.match_subLevel, Mathf.RoundToInt(matchData.match_coinsCollected));
            levelLogic.Init(false, false);
        }

        public void ChangeSound()
        {
            globalData.ChangeSound();
            // Relabels right after toggling so the button shows the new state.
            UpdateSoundText();
        }

        public void UpdateSoundText()
        {
            if(globalData.soundOn)
            {
                soundButtonText.text = textLogic.Settings_SoundOn_Label.GetText();
            }
            else
            {
                soundButtonText.text = textLogic.Settings_SoundOff_Label.GetText();
            }
        }
    }
}
