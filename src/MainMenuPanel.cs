/*
 * Main menu buttons: all except settings play the press sound, and each one hands off to the UI
 * logic, the social service or the level logic.
 */
using UnityEngine;
using Base;

namespace Game
{
    public class MainMenuPanel: LevelMonoBehaviour
    {
        public void Show(bool show)
        {
            if(show)
            {
                gameObject.TransitionIn();            
            }
            else
            {
                gameObject.TransitionOut();
            }
        }

        public void ShowSettings()
        {
            // Reached through UILogic.instance, and plays no button sound, unlike the other
            // handlers.
            UILogic.instance.ShowSettingsPanel();
        }
        public void ShowAchievement()
        {
            BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.buttonPress);
            BaseSingleton<SocialManager>.instance.ShowAchivements();
        }

        public void ShowLeaderboard()
        {
            BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.buttonPress);
            BaseSingleton<SocialManager>.instance.ShowLeaderBoards();
        }

        public void Play()
        {
            BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.buttonPress);
            uiLogic.ShowStylePanel();
        }

        public void ChangeShips()
        {
            BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.buttonPress);
            uiLogic.ShowShipPanel();
        }

        public void QuitGame()
        {
            BaseSingleton<SoundManager>.instance.PlaySound(audioLogic.buttonPress);
            // The menu is transitioned out before levelLogic.ExitGame is called.
            Show(false);
            levelLogic.ExitGame();
        }
    }
}
