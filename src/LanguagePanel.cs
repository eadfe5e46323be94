/*
 * Language picker reached either on first launch or from settings; a choice applies the language
 * and then either starts the game or goes back to settings.
 */
using UnityEngine;
using Base;

namespace Game
{
    public class LanguagePanel: LevelMonoBehaviour
    {
        public GameObject backButton;

        public void Show(bool show)
        {
            if(show)
            {
                // On the first pick the back button is hidden, so a language has to be chosen.
                if(levelLogic.pickInitialLanguage)
                {
                    backButton.SetActive(false);
                }
                else
                {
                    backButton.SetActive(true);
                }

                gameObject.TransitionIn();       
            }
            else
            {
                gameObject.TransitionOut();  
            }
        }

        public void SetLanguage(int n)
        {
            // Button indices 0 to 5 map to the six languages; any other index changes nothing but
            // still goes on below.
            switch(n)
            {
                case 0:
                    globalData.ChangeLanguage(TextLanguage.EN);
                    break;
                case 1:
                    globalData.ChangeLanguage(TextLanguage.ES);
                    break;
                case 2:
                    globalData.ChangeLanguage(TextLanguage.PT);
                    break;
                case 3:
                    globalData.ChangeLanguage(TextLanguage.RU);
                    break;
                case 4:
                    globalData.ChangeLanguage(TextLanguage.JA);
                    break;
                case 5:
                    globalData.ChangeLanguage(TextLanguage.CH);
                    break;
            }

            if(levelLogic.pickInitialLanguage)
            {
                levelLogic.pickInitialLanguage = false;
                // The flag is cleared before Init; the second argument is true while the bars
                // tutorial step is not completed.
                levelLogic.Init(false, !globalData.tutorialData.stageMainBarsCompleted);
            }
            else
            {
                uiLogic.ShowSettingsPanel();
            }
        }

        public void ShowSettingsPanel()
        {
            uiLogic.ShowSettingsPanel();
        }
    }
}
